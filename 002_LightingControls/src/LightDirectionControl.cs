/*
 * Lets the user pick a 2D direction by dragging a handle inside a circle drawn to fill the
 * control. Pointer positions are normalized so the control's width and height each span -1 to 1,
 * with Y growing downward, and vectors longer than 1 are scaled back onto the circle's edge.
 * During a left-button drag, every move raises DirectionDragged with the clamped vector. Releasing
 * the button stores that vector in Direction and raises DirectionChanged. Double-clicking resets
 * the direction to zero and raises DirectionChanged. Painting draws a radial shade, a centre
 * crosshair, and the handle at the dragged or stored direction.
 */
using ns1;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class LightDirectionControl : UserControl
	{
		public delegate void DirectionChangedHandler(Vector2D vector);

		public delegate void DirectionDraggedHandler(Vector2D vector);

		public event DirectionChangedHandler DirectionChanged;

		public event DirectionDraggedHandler DirectionDragged;

		/// <summary>
		/// True between a left-button press and its release.
		/// </summary>
		private bool isDragging;

		/// <summary>
		/// Becomes true once the dragged pointer has been inside the circle. Until then, moves are
		/// ignored and release commits nothing.
		/// </summary>
		private bool dragStartedInside;

		/// <summary>
		/// Normalized pointer position during a drag, shown instead of Direction while dragging.
		/// </summary>
		private Vector2D dragDirection;

		private Vector2D direction;

		private const float CrosshairSizePercent = 3f;

		private const float CrosshairWidthPercent = 0.5f;

		private const float HandleSizePercent = 6f;

		private const float BorderWidth = 1f;

		private System.ComponentModel.IContainer components;

		private readonly Color handleColor = Color.Black;

		private readonly Color crosshairColor = Color.Black;

		private readonly Color centerColor = Control.DefaultBackColor;

		private readonly Color edgeColor = Color.FromArgb(30, Color.Black);

		private readonly Color borderColor = Color.Black;

		public Vector2D Direction
		{
			get
			{
				return direction;
			}
			set
			{
				// Scales any vector longer than 1 onto the unit circle; for example, (3, 4) with
				// length 5 becomes (0.6, 0.8).
				if (!IsInsideCircle(value))
				{
					value = Vector2D.Divide(value, value.Length());
				}
				direction = value;
				Invalidate();
			}
		}

		public LightDirectionControl(Vector2D initialDirection = default(Vector2D))
		{
			InitializeComponent();
			Direction = initialDirection;
		}

		private void LightDirectionControl_DoubleClick(object sender, EventArgs e)
		{
			// Clears the drag vector as well, so a later paint or release cannot show or commit
			// the old drag.
			dragDirection = default(Vector2D);
			Direction = default(Vector2D);
			DirectionChanged?.Invoke(Direction);
		}

		private void LightDirectionControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			isDragging = true;
			dragDirection = ToNormalized(new Vector2D(e.Location));
			// A drag that starts outside the circle is not tracked until the pointer enters it.
			dragStartedInside = IsInsideCircle(dragDirection);
		}

		private void LightDirectionControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (isDragging)
			{
				dragDirection = ToNormalized(new Vector2D(e.Location));
				// The first move that enters the circle only sets the flag and returns, so no
				// DirectionDragged is raised for that move.
				if (!dragStartedInside)
				{
					dragStartedInside = IsInsideCircle(dragDirection);
					return;
				}
				if (!IsInsideCircle(dragDirection))
				{
					dragDirection = Vector2D.Divide(dragDirection, dragDirection.Length());
				}
				Invalidate();
				DirectionDragged?.Invoke(dragDirection);
			}
		}

		private void LightDirectionControl_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				isDragging = false;
				// Commits only if the pointer was inside the circle at some point during this
				// drag.
				if (dragStartedInside)
				{
					Direction = dragDirection;
					DirectionChanged?.Invoke(Direction);
				}
			}
		}

		private void LightDirectionControl_Paint(object sender, PaintEventArgs e)
		{
			// Skips painting while the control has no area.
			if (Width != 0 && Height != 0)
			{
				e.Graphics.Clear(BackColor);
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				DrawBackground(ClientRectangle, e.Graphics);
				DrawCrosshair(e.Graphics);
				DrawHandle(e.Graphics);
			}
		}

		/// <summary>
		/// Maps pixels so the control centre is (0, 0) and the edges are ±1. At 200×200, the point
		/// (150, 50) becomes (0.5, -0.5).
		/// </summary>
		private Vector2D ToNormalized(Vector2D location)
		{
			float halfWidth = (float)Width / 2f;
			float halfHeight = (float)Height / 2f;
			float x = (location.X - halfWidth) / halfWidth;
			float y = (location.Y - halfHeight) / halfHeight;
			return new Vector2D(x, y);
		}

		private bool IsInsideCircle(Vector2D vector)
		{
			float length = vector.Length();
			return length <= 1f;
		}

		private void DrawBackground(Rectangle bounds, Graphics graphics)
		{
			using (GraphicsPath graphicsPath = new GraphicsPath())
			{
				graphicsPath.AddEllipse(bounds);
				using (PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath))
				{
					// FocusScales of zero concentrates the centre colour at this single point,
					// fading to edgeColor at the ellipse outline.
					pathGradientBrush.CenterPoint = new PointF((float)bounds.Width / 2f, (float)bounds.Height / 2f);
					pathGradientBrush.CenterColor = centerColor;
					pathGradientBrush.SurroundColors = new Color[1] { edgeColor };
					pathGradientBrush.FocusScales = new PointF(0f, 0f);
					graphics.FillRectangle(pathGradientBrush, bounds);
				}
			}
			// Shrinks the rectangle by one pixel so the right and bottom edges of the border stay
			// inside the client area.
			Rectangle rect = new Rectangle(bounds.Location, new Size(bounds.Width - 1, bounds.Height - 1));
			graphics.DrawEllipse(new Pen(borderColor), rect);
		}

		private void DrawCrosshair(Graphics graphics)
		{
			// The horizontal arm's thickness is 0.5% of the height, and the vertical arm's is 0.5%
			// of the width.
			Pen pen = new Pen(crosshairColor, 0.5f * (float)Height / 100f);
			Pen pen2 = new Pen(crosshairColor, 0.5f * (float)Width / 100f);
			// Each arm extends 3% of the width (or height) on either side of the centre.
			PointF point = new PointF((float)Width / 2f - 3f * (float)Width / 100f, (float)Height / 2f);
			PointF point2 = new PointF((float)Width / 2f + 3f * (float)Width / 100f, (float)Height / 2f);
			PointF point3 = new PointF((float)Width / 2f, (float)Height / 2f - 3f * (float)Height / 100f);
			PointF point4 = new PointF((float)Width / 2f, (float)Height / 2f + 3f * (float)Height / 100f);
			graphics.DrawLine(pen, point, point2);
			graphics.DrawLine(pen2, point3, point4);
		}

		private void DrawHandle(Graphics graphics)
		{
			Vector2D shown = ((isDragging && dragStartedInside) ? dragDirection : Direction);
			Vector2D handleSize = new Vector2D(6f * (float)Width / 100f, 6f * (float)Height / 100f);
			// Top-left corner of the handle is the pixel offset plus half the control size, minus
			// half the handle size. At 200×200 with direction (1, 0): (100, 0) + (100, 100) − (6,
			// 6) = (194, 94), giving a 12×12 handle centred on the right edge.
			Vector2D topLeft = Vector2D.Subtract(Vector2D.Add(ToPixelOffset(shown), Vector2D.Divide(new Vector2D(Size), 2f)), Vector2D.Divide(handleSize, 2f));
			Rectangle rect = new Rectangle(topLeft.ToPoint(), handleSize.ToSize());
			graphics.FillEllipse(new SolidBrush(handleColor), rect);
		}

		private Vector2D ToPixelOffset(Vector2D vector)
		{
			// Inverse of ToNormalized without the centre shift: ±1 becomes ±half the width or
			// height.
			return new Vector2D(vector.X * ((float)Width / 2f), vector.Y * ((float)Height / 2f));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.DoubleBuffered = true;
			base.Name = "LightDirectionControl";
			base.Size = new System.Drawing.Size(200, 200);
			base.Paint += new System.Windows.Forms.PaintEventHandler(LightDirectionControl_Paint);
			base.DoubleClick += new System.EventHandler(LightDirectionControl_DoubleClick);
			base.MouseDown += new System.Windows.Forms.MouseEventHandler(LightDirectionControl_MouseDown);
			base.MouseMove += new System.Windows.Forms.MouseEventHandler(LightDirectionControl_MouseMove);
			base.MouseUp += new System.Windows.Forms.MouseEventHandler(LightDirectionControl_MouseUp);
			ResumeLayout(false);
		}
	}
}
