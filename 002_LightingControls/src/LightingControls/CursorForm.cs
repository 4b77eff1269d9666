using System.Drawing;
using System.Windows.Forms;

namespace LightingControls
{
	/// <summary>
	/// A borderless window that shows a cursor bitmap in place of the hidden system cursor;
	/// Point_0 is the hot spot, the bitmap's point that sits over the pointer.
	/// </summary>
	public class CursorForm : Form
	{
		private Bitmap image;

		public CursorForm(Bitmap image)
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			BackColor = Color.Magenta;
			TransparencyKey = Color.Magenta;
			method_0(image);
		}

		public Point Point_0 { get; private set; }

		protected override bool ShowWithoutActivation => true;

		public void method_0(Bitmap bitmap)
		{
			image = bitmap;
			if (image != null)
			{
				ClientSize = image.Size;
				Point_0 = new Point(image.Width / 2, image.Height / 2);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (image != null)
			{
				e.Graphics.DrawImage(image, 0, 0, image.Width, image.Height);
			}
		}
	}
}
