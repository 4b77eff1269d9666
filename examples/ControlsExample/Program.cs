using System;
using System.Drawing;
using System.Windows.Forms;
using App.Diagram;
using LightingControls;

namespace ControlsExample
{
	/// <summary>
	/// Shows the controls of 002 that the editor itself does not host: the light-direction pad, a
	/// TrackBar and NumericUpDown kept in step, and the adaptive number box; and the developer's
	/// GUID dialog of the canvas, on a GUID of its own.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Form form = new Form { Text = "Controls example", ClientSize = new Size(420, 300) };
			Label direction = new Label { Location = new Point(220, 20), AutoSize = true, Text = "Direction: (0, 0)" };
			LightDirectionControl pad = new LightDirectionControl { Location = new Point(10, 10), Size = new Size(200, 200) };
			pad.DirectionDragged += v => direction.Text = "Direction: " + v;
			pad.DirectionChanged += v => direction.Text = "Direction: " + v;
			TrackBar trackBar = new TrackBar { Location = new Point(220, 60), Width = 190, Maximum = 100 };
			NumericUpDown number = new NumericUpDown { Location = new Point(220, 110), Minimum = 1, Maximum = 1000, Value = 1 };
			ValueSynchronizer synchronizer = new ValueSynchronizer((s, e) => { }, trackBar, number, ValueScale.Logarithmic);
			AdaptiveNumericUpDown adaptive = new AdaptiveNumericUpDown { Location = new Point(220, 150), Maximum = 10000 };
			GuidHolder guid = new GuidHolder(Guid.NewGuid());
			Label guidText = new Label { Location = new Point(10, 250), AutoSize = true, Text = guid.Guid.ToString() };
			Button editGuid = new Button { Location = new Point(300, 245), Width = 110, Text = "Edit GUID..." };
			editGuid.Click += delegate
			{
				using (DevEditGUIDForm dialog = new DevEditGUIDForm(guid))
				{
					dialog.ShowDialog(form);
				}
				guidText.Text = guid.Guid.ToString();
			};
			form.Controls.AddRange(new Control[] { pad, direction, trackBar, number, adaptive, guidText, editGuid });
			form.FormClosed += (s, e) => synchronizer.Dispose();
			Application.Run(form);
		}
	}
}
