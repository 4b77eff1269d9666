using System;
using System.Drawing;
using System.Windows.Forms;
using LightingControls;

namespace ControlsExample
{
	/// <summary>
	/// Shows the controls of 002 that the editor itself does not host: the light-direction pad, a
	/// TrackBar and NumericUpDown kept in step, and the adaptive number box.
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
			form.Controls.AddRange(new Control[] { pad, direction, trackBar, number, adaptive });
			form.FormClosed += (s, e) => synchronizer.Dispose();
			Application.Run(form);
		}
	}
}
