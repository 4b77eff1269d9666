using System;
using System.Drawing;

namespace ns1
{
	/// <summary>
	/// An axis-aligned rectangle of the diagram: a position (top-left) and a size (004 calls it
	/// RectF).
	/// </summary>
	public struct Bounds
	{
		public Point2 Position;

		public Point2 Size;

		public Bounds(Point2 position, Point2 size)
		{
			Position = position;
			Size = size;
		}

		public Bounds(float x, float y, float width, float height) : this(new Point2(x, y), new Point2(width, height))
		{
		}

		public Bounds(RectangleF rect) : this(rect.X, rect.Y, rect.Width, rect.Height)
		{
		}

		public Bounds(Bounds other) : this(other.Position, other.Size)
		{
		}

		public Point2 Location { get => Position; set => Position = value; }

		public Point2 Center => Position + Size / 2f;

		/// <summary>
		/// Corners and edge midpoints: bottom-left, bottom-right, right-middle, left-middle.
		/// </summary>
		public Point2 BottomLeft => new Point2(Left, Bottom);

		public Point2 BottomRight => new Point2(Right, Bottom);

		public Point2 RightMiddle => new Point2(Right, Top + Height / 2f);

		public Point2 LeftMiddle => new Point2(Left, Top + Height / 2f);

		public float Width => Size.X;

		public float Height => Size.Y;

		public float Left => Position.X;

		public float Right => Position.X + Size.X;

		public float Top => Position.Y;

		public float Bottom => Position.Y + Size.Y;

		public bool Contains(Point2 point) => point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;

		public bool Contains(Bounds other) => Contains(other.Position) && Contains(other.Position + other.Size);

		public bool Intersects(Bounds other) => other.Left <= Right && other.Right >= Left && other.Top <= Bottom && other.Bottom >= Top;

		/// <summary>
		/// Grows every side by the amount, as RectangleF.Inflate does.
		/// </summary>
		public Bounds Inflate(Point2 amount) => new Bounds(Position - amount, Size + amount * 2f);

		/// <summary>
		/// Grows the size by the amount, half on each side, so the centre stays; the canvas fits
		/// its view with it (500x300 grown by 150x90 is 650x390).
		/// </summary>
		public Bounds Grow(Point2 amount) => Inflate(amount / 2f);

		public Rectangle ToRectangle() => Rectangle.Round(ToRectangleF());

		public RectangleF ToRectangleF() => new RectangleF(Position.X, Position.Y, Size.X, Size.Y);

		/// <summary>
		/// The part given in fractions of this rectangle, e.g. (0, 0.5, 1, 0.5) is its lower half.
		/// </summary>
		public Bounds GetSubRect(Bounds fraction) => new Bounds(Position + Point2.Multiply(Size, fraction.Position), Point2.Multiply(Size, fraction.Size));

		/// <summary>
		/// Cuts the given width and height off the anchored side; a null amount cuts nothing.
		/// </summary>
		public Bounds CutOff(float? width, float? height, Anchor anchor)
		{
			float dx = width ?? 0f;
			float dy = height ?? 0f;
			switch (anchor)
			{
			case Anchor.Top:
				return new Bounds(Left, Top + dy, Width, Height - dy);
			case Anchor.Bottom:
				return new Bounds(Left, Top, Width, Height - dy);
			case Anchor.Left:
				return new Bounds(Left + dx, Top, Width - dx, Height);
			default:
				return new Bounds(Left, Top, Width - dx, Height);
			}
		}

		public enum Anchor
		{
			Top,
			Bottom,
			Left,
			Right
		}

		public static Bounds Union(Bounds a, Bounds b)
		{
			float left = Math.Min(a.Left, b.Left);
			float top = Math.Min(a.Top, b.Top);
			return new Bounds(left, top, Math.Max(a.Right, b.Right) - left, Math.Max(a.Bottom, b.Bottom) - top);
		}
	}
}
