using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ns5
{
	/// <summary>
	/// Rounded-rectangle drawing for the canvas renderers. The corner radius is cut down to half
	/// the shorter side, so a small rectangle becomes a pill rather than a knot of arcs.
	/// </summary>
	public static class DrawHelper
	{
		/// <summary>
		/// The corners of a rectangle, as flags.
		/// </summary>
		[Flags]
		public enum Edge
		{
			None = 0,
			LeftTop = 1,
			RightTop = 2,
			LeftBottom = 4,
			RightBottom = 8
		}

		private const Edge AllCorners = Edge.LeftTop | Edge.RightTop | Edge.LeftBottom | Edge.RightBottom;

		/// <summary>
		/// Strokes the outline of a rounded rectangle.
		/// </summary>
		public static void smethod_5(Graphics graphics, Pen pen, Rectangle rect, int radius)
		{
			smethod_7(graphics, pen, rect, radius);
		}

		/// <summary>
		/// Strokes the outline of a rounded rectangle.
		/// </summary>
		public static void smethod_7(Graphics graphics, Pen pen, RectangleF rect, int radius)
		{
			using (GraphicsPath path = CreatePath(rect, radius, AllCorners))
			{
				graphics.DrawPath(pen, path);
			}
		}

		/// <summary>
		/// Strokes the rounded arc of one corner only, an accent mark on that corner.
		/// </summary>
		public static void smethod_8(Graphics graphics, Pen pen, RectangleF rect, int radius, Edge corner)
		{
			float r = ClampRadius(rect, radius);
			if (r <= 0f)
			{
				return;
			}
			float d = 2f * r;
			switch (corner)
			{
			case Edge.LeftTop:
				graphics.DrawArc(pen, rect.Left, rect.Top, d, d, 180f, 90f);
				break;
			case Edge.RightTop:
				graphics.DrawArc(pen, rect.Right - d, rect.Top, d, d, 270f, 90f);
				break;
			case Edge.RightBottom:
				graphics.DrawArc(pen, rect.Right - d, rect.Bottom - d, d, d, 0f, 90f);
				break;
			case Edge.LeftBottom:
				graphics.DrawArc(pen, rect.Left, rect.Bottom - d, d, d, 90f, 90f);
				break;
			}
		}

		/// <summary>
		/// Fills a rounded rectangle.
		/// </summary>
		public static void smethod_10(Graphics graphics, Brush brush, float x, float y, float width, float height, float radius)
		{
			using (GraphicsPath path = CreatePath(new RectangleF(x, y, width, height), radius, AllCorners))
			{
				graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Fills a rectangle whose given corners are rounded and the others square.
		/// </summary>
		public static void smethod_14(Graphics graphics, Brush brush, RectangleF rect, int radius, Edge corners)
		{
			using (GraphicsPath path = CreatePath(rect, radius, corners))
			{
				graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Fills a rounded rectangle.
		/// </summary>
		public static void smethod_15(Graphics graphics, Brush brush, RectangleF rect, int radius)
		{
			smethod_14(graphics, brush, rect, radius, AllCorners);
		}

		private static float ClampRadius(RectangleF rect, float radius)
		{
			return Math.Min(radius, Math.Min(rect.Width, rect.Height) / 2f);
		}

		/// <summary>
		/// The outline clockwise from the top-left corner; a square corner is a zero-length line,
		/// so the figure still runs through it.
		/// </summary>
		private static GraphicsPath CreatePath(RectangleF rect, float radius, Edge corners)
		{
			GraphicsPath path = new GraphicsPath();
			float r = ClampRadius(rect, radius);
			if (r <= 0f)
			{
				path.AddRectangle(rect);
				return path;
			}
			float d = 2f * r;
			AddCorner(path, corners, Edge.LeftTop, rect.Left, rect.Top, rect.Left, rect.Top, d, 180f);
			AddCorner(path, corners, Edge.RightTop, rect.Right, rect.Top, rect.Right - d, rect.Top, d, 270f);
			AddCorner(path, corners, Edge.RightBottom, rect.Right, rect.Bottom, rect.Right - d, rect.Bottom - d, d, 0f);
			AddCorner(path, corners, Edge.LeftBottom, rect.Left, rect.Bottom, rect.Left, rect.Bottom - d, d, 90f);
			path.CloseFigure();
			return path;
		}

		private static void AddCorner(GraphicsPath path, Edge corners, Edge corner, float cornerX, float cornerY, float arcX, float arcY, float diameter, float startAngle)
		{
			if ((corners & corner) != Edge.None)
			{
				path.AddArc(arcX, arcY, diameter, diameter, startAngle, 90f);
			}
			else
			{
				path.AddLine(cornerX, cornerY, cornerX, cornerY);
			}
		}
	}
}
