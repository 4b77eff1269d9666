using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using LightingControls;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Controls
{
	public class ControlTests
	{
		private static void Raise(Control control, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
		}

		[Fact]
		public void LightPadDragSetsDirectionAndDoubleClickResets()
		{
			LightDirectionControl pad = new LightDirectionControl();
			pad.Size = new System.Drawing.Size(200, 200);
			List<Point2> dragged = new List<Point2>();
			List<Point2> changed = new List<Point2>();
			pad.DirectionDragged += v => dragged.Add(v);
			pad.DirectionChanged += v => changed.Add(v);
			Raise(pad, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
			Raise(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 150, 100, 0));
			Raise(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 400, 100, 0));
			Raise(pad, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 400, 100, 0));
			Assert.Equal(new Point2(0.5f, 0f), dragged[0]);
			Assert.Equal(new Point2(1f, 0f), dragged[1]);
			Assert.Single(changed);
			Assert.Equal(new Point2(1f, 0f), pad.Direction);
			Raise(pad, "OnDoubleClick", EventArgs.Empty);
			Assert.Equal(default(Point2), pad.Direction);
			Assert.Equal(2, changed.Count);
		}

		[Theory]
		[InlineData(ValueScale.Linear, 50, 50)]
		[InlineData(ValueScale.Logarithmic, 10, 50)]
		[InlineData(ValueScale.Exponential, 24, 50)]
		public void SynchroniserMapsTheNumberOntoTheTrackBar(ValueScale scale, int value, int position)
		{
			TrackBar trackBar = new TrackBar { Minimum = 0, Maximum = 100 };
			NumericUpDown numeric = new NumericUpDown { Minimum = scale == ValueScale.Logarithmic ? 1 : 0, Maximum = 100 };
			int notified = 0;
			using (new ValueSynchronizer((s, e) => notified++, trackBar, numeric, scale))
			{
				numeric.Value = value;
				Assert.InRange(trackBar.Value, position - 1, position);
				trackBar.Value = 100;
				Assert.Equal(100m, numeric.Value);
				Assert.Equal(2, notified);
			}
		}

		[Fact]
		public void LinkedPairKeepsItsMinimumGap()
		{
			TrackBar minBar = new TrackBar { Maximum = 10 };
			TrackBar maxBar = new TrackBar { Maximum = 10 };
			NumericUpDown minBox = new NumericUpDown { Maximum = 10 };
			NumericUpDown maxBox = new NumericUpDown { Maximum = 10, Value = 5 };
			List<ValueSynchronizer.SyncBinding> bindings = new List<ValueSynchronizer.SyncBinding>
			{
				new ValueSynchronizer.SyncBinding(minBar, minBox),
				new ValueSynchronizer.SyncBinding(maxBar, maxBox)
			};
			using (ValueSynchronizer synchronizer = new ValueSynchronizer((s, e) => { }, bindings))
			{
				synchronizer.AddLink(minBar, maxBar, 2f);
				minBox.Value = 9;
				Assert.Equal(8m, minBox.Value);
				Assert.Equal(10m, maxBox.Value);
				Assert.Equal(10, maxBar.Value);
				maxBox.Value = 1;
				Assert.Equal(0m, minBox.Value);
				Assert.Equal(2m, maxBox.Value);
			}
		}

		[Fact]
		public void AdaptiveStepDoublesWithEachThreshold()
		{
			AdaptiveNumericUpDown box = new AdaptiveNumericUpDown { Maximum = 1000 };
			box.Value = 15;
			Assert.Equal(1m, box.Increment);
			box.Value = 16;
			Assert.Equal(2m, box.Increment);
			box.Value = 40;
			Assert.Equal(4m, box.Increment);
		}
	}
}
