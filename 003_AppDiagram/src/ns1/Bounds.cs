using System;

namespace ns1
{
	/// <summary>
	/// An axis-aligned rectangle of the diagram: a position (top-left) and a size (004 calls it
	/// RectF). Single_0..3 are left, right, top and bottom; Single_6/7 width and height.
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

		public Point2 Location { get => Position; set => Position = value; }

		public float Width => Size.X;

		public float Height => Size.Y;

		public float Left => Position.X;

		public float Right => Position.X + Size.X;

		public float Top => Position.Y;

		public float Bottom => Position.Y + Size.Y;

		public float Single_0 => Left;

		public float Single_1 => Right;

		public float Single_2 => Top;

		public float Single_3 => Bottom;

		public float Single_6 => Width;

		public float Single_7 => Height;

		public bool Contains(Point2 point) => point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;

		public bool Intersects(Bounds other) => other.Left <= Right && other.Right >= Left && other.Top <= Bottom && other.Bottom >= Top;

		/// <summary>
		/// Grows every side by the amount, as RectangleF.Inflate does.
		/// </summary>
		public Bounds Inflate(Point2 amount) => new Bounds(Position - amount, Size + amount * 2f);

		public static Bounds Union(Bounds a, Bounds b)
		{
			float left = Math.Min(a.Left, b.Left);
			float top = Math.Min(a.Top, b.Top);
			return new Bounds(left, top, Math.Max(a.Right, b.Right) - left, Math.Max(a.Bottom, b.Bottom) - top);
		}
	}
}
