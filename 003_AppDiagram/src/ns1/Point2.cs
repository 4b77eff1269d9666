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

		public static Point2 Add(Point2 a, Point2 b) => new Point2(a.X + b.X, a.Y + b.Y);

		public static Point2 Subtract(Point2 a, Point2 b) => new Point2(a.X - b.X, a.Y - b.Y);

		public static Point2 Negate(Point2 a) => new Point2(-a.X, -a.Y);

		public static Point2 Multiply(Point2 a, float factor) => new Point2(a.X * factor, a.Y * factor);

		public static Point2 Divide(Point2 a, float divisor) => new Point2(a.X / divisor, a.Y / divisor);

		public static Point2 Multiply(Point2 a, Point2 b) => new Point2(a.X * b.X, a.Y * b.Y);

		public static float Distance(Point2 a, Point2 b) => (a - b).Length();

		public static Point2 Min(Point2 a, Point2 b) => new Point2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));

		public static Point2 Abs(Point2 a) => new Point2(Math.Abs(a.X), Math.Abs(a.Y));

		public static bool AreEqual(Point2 a, Point2 b) => a.X == b.X && a.Y == b.Y;

		public static Point2 smethod_3(Point2 a, Point2 b) => Multiply(a, b);

		public static bool smethod_9(Point2 a, Point2 b) => !AreEqual(a, b);

		public static Point2 smethod_14(Point2 a, Point2 b) => Min(a, b);

		public static Point2 smethod_17(Point2 a) => Abs(a);

		public static float smethod_19(Point2 a, Point2 b) => Distance(a, b);

		public static bool operator ==(Point2 a, Point2 b) => AreEqual(a, b);

		public static bool operator !=(Point2 a, Point2 b) => !AreEqual(a, b);

		public override bool Equals(object obj) => obj is Point2 other && AreEqual(this, other);

		public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();

		public static Point2 smethod_0(Point2 a, Point2 b) => Add(a, b);

		public static Point2 smethod_1(Point2 a, Point2 b) => Subtract(a, b);

		public static Point2 smethod_2(Point2 a) => Negate(a);

		public static Point2 smethod_5(Point2 a, float factor) => Multiply(a, factor);

		public static Point2 smethod_7(Point2 a, float divisor) => Divide(a, divisor);

		public static Point2 operator +(Point2 a, Point2 b) => Add(a, b);

		public static Point2 operator -(Point2 a, Point2 b) => Subtract(a, b);

		public static Point2 operator -(Point2 a) => Negate(a);

		public static Point2 operator *(Point2 a, float factor) => Multiply(a, factor);

		public static Point2 operator /(Point2 a, float divisor) => Divide(a, divisor);

		public override string ToString() => "(" + X + ", " + Y + ")";
	}
}
