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

		public float Single_0 { get => X; set => X = value; }

		public float Single_1 { get => Y; set => Y = value; }

		public float Length() => (float)Math.Sqrt(X * X + Y * Y);

		public Point ToPoint() => new Point((int)X, (int)Y);

		public Size ToSize() => new Size((int)X, (int)Y);

		public PointF ToPointF() => new PointF(X, Y);

		public float method_1() => Length();

		/// <summary>
		/// The vector of length 1 in the same direction; the zero vector stays zero.
		/// </summary>
		public Point2 method_2()
		{
			float length = Length();
			return length > 0f ? new Point2(X / length, Y / length) : this;
		}

		public bool NearlyEquals(Point2 other, float tolerance) => Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance;

		public Point method_3() => ToPoint();

		public Size method_5() => ToSize();

		public PointF method_4() => ToPointF();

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

		public static Point2 smethod_0(Point2 a, Point2 b) => Add(a, b);

		public static Point2 smethod_1(Point2 a, Point2 b) => Subtract(a, b);

		public static Point2 smethod_2(Point2 a) => Negate(a);

		public static Point2 smethod_5(Point2 a, float factor) => Multiply(a, factor);

		public static Point2 smethod_7(Point2 a, float divisor) => Divide(a, divisor);

		/// <summary>
		/// Each component divided by the other's, as a position is made a fraction of a size.
		/// </summary>
		public static Point2 smethod_6(Point2 a, Point2 b) => new Point2(a.X / b.X, a.Y / b.Y);

		public static Point2 smethod_3(Point2 a, Point2 b) => Scale(a, b);

		public static bool smethod_9(Point2 a, Point2 b) => !AreEqual(a, b);

		public static Point2 smethod_14(Point2 a, Point2 b) => Min(a, b);

		public static Point2 smethod_17(Point2 a) => Abs(a);

		public static float smethod_19(Point2 a, Point2 b) => Distance(a, b);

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
