using System;
using System.Drawing;

namespace ns1
{
	/// <summary>
	/// The 2D float vector of the editor: a point, a size or a movement (002 calls it Vector2D,
	/// 004 Vector2).
	/// </summary>
	public struct Point2
	{
		public float X;

		public float Y;

		public Point2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public Point2(Point point) : this(point.X, point.Y)
		{
		}

		public Point2(Size size) : this(size.Width, size.Height)
		{
		}

		public float Length() => (float)Math.Sqrt(X * X + Y * Y);

		public Point ToPoint() => new Point((int)X, (int)Y);

		public Size ToSize() => new Size((int)X, (int)Y);

		public PointF ToPointF() => new PointF(X, Y);

		/// <summary>
		/// The vector of length 1 in the same direction; the zero vector stays zero.
		/// </summary>
		public Point2 Normalized()
		{
			float length = Length();
			return length > 0f ? new Point2(X / length, Y / length) : this;
		}

		public bool NearlyEquals(Point2 other, float tolerance) => Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance;

		public static Point2 Add(Point2 a, Point2 b) => new Point2(a.X + b.X, a.Y + b.Y);

		public static Point2 Subtract(Point2 a, Point2 b) => new Point2(a.X - b.X, a.Y - b.Y);

		public static Point2 Negate(Point2 a) => new Point2(-a.X, -a.Y);

		public static Point2 Multiply(Point2 a, float factor) => new Point2(a.X * factor, a.Y * factor);

		public static Point2 Divide(Point2 a, float divisor) => new Point2(a.X / divisor, a.Y / divisor);

		public static Point2 Multiply(float factor, Point2 a) => Multiply(a, factor);

		public static Point2 Multiply(Point2 a, Point2 b) => new Point2(a.X * b.X, a.Y * b.Y);

		/// <summary>
		/// Component-wise product, e.g. a size times a relative anchor (0..1 on each axis).
		/// </summary>
		public static Point2 Scale(Point2 a, Point2 b) => Multiply(a, b);

		/// <summary>
		/// Component-wise quotient, e.g. a point inside an area divided by the area's size.
		/// </summary>
		public static Point2 Divide(Point2 a, Point2 b) => new Point2(a.X / b.X, a.Y / b.Y);

		public static Point2 DivideComponents(Point2 a, Point2 b) => Divide(a, b);

		public static Point2 Min(Point2 a, Point2 b) => new Point2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));

		public static Point2 Abs(Point2 a) => new Point2(Math.Abs(a.X), Math.Abs(a.Y));

		public static Point2 Clamp(Point2 a, Point2 min, Point2 max) => new Point2(Math.Max(min.X, Math.Min(a.X, max.X)), Math.Max(min.Y, Math.Min(a.Y, max.Y)));

		public static float Distance(Point2 a, Point2 b) => Subtract(a, b).Length();

		/// <summary>
		/// Squared distance from point to the segment start..end: the point is projected onto the
		/// segment, clamped to its ends.
		/// </summary>
		public static float DistanceToSegmentSquared(Point2 point, Point2 start, Point2 end)
		{
			Point2 segment = Subtract(end, start);
			float lengthSquared = segment.X * segment.X + segment.Y * segment.Y;
			float t = lengthSquared > 0f ? ((point.X - start.X) * segment.X + (point.Y - start.Y) * segment.Y) / lengthSquared : 0f;
			t = Math.Max(0f, Math.Min(1f, t));
			Point2 offset = Subtract(point, Add(start, Multiply(segment, t)));
			return offset.X * offset.X + offset.Y * offset.Y;
		}

		public static bool AreEqual(Point2 a, Point2 b) => a.X == b.X && a.Y == b.Y;

		public static bool NotEqual(Point2 a, Point2 b) => !AreEqual(a, b);

		public static Point2 operator +(Point2 a, Point2 b) => Add(a, b);

		public static Point2 operator -(Point2 a, Point2 b) => Subtract(a, b);

		public static Point2 operator -(Point2 a) => Negate(a);

		public static Point2 operator *(Point2 a, float factor) => Multiply(a, factor);

		public static Point2 operator /(Point2 a, float divisor) => Divide(a, divisor);

		public static bool operator ==(Point2 a, Point2 b) => AreEqual(a, b);

		public static bool operator !=(Point2 a, Point2 b) => !AreEqual(a, b);

		public override bool Equals(object obj) => obj is Point2 other && AreEqual(this, other);

		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);

		public override string ToString() => "(" + X + ", " + Y + ")";
	}
}
