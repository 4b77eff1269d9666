using System;
using System.Runtime.InteropServices;
using ns1;

namespace Core
{
	/// <summary>
	/// The 2D affine transform that places an input grid over an output grid. It is handed to the
	/// native engine by reference after each input grid (001 calls it GridLayer); null means none.
	/// (x, y) maps to (M11 x + M12 y + M31, M21 x + M22 y + M32); a * b applies b first, then a,
	/// so T * M * T.Inverse() applies M about the point T moves the origin to.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public partial class GridTransform
	{
		public float M11 = 1f;
		public float M12;
		public float M21;
		public float M22 = 1f;
		public float M31;
		public float M32;

		public static GridTransform CreateScale(float x, float y) => new GridTransform { M11 = x, M22 = y };

		public static GridTransform CreateTranslation(Point2 offset) => new GridTransform { M31 = offset.X, M32 = offset.Y };

		public static GridTransform CreateRotation(float radians)
		{
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			return new GridTransform { M11 = cos, M12 = -sin, M21 = sin, M22 = cos };
		}

		public static GridTransform operator *(GridTransform a, GridTransform b) => new GridTransform
		{
			M11 = a.M11 * b.M11 + a.M12 * b.M21,
			M12 = a.M11 * b.M12 + a.M12 * b.M22,
			M21 = a.M21 * b.M11 + a.M22 * b.M21,
			M22 = a.M21 * b.M12 + a.M22 * b.M22,
			M31 = a.M11 * b.M31 + a.M12 * b.M32 + a.M31,
			M32 = a.M21 * b.M31 + a.M22 * b.M32 + a.M32
		};

		/// <summary>
		/// The transform that undoes this one.
		/// </summary>
		public GridTransform Inverse()
		{
			float det = M11 * M22 - M12 * M21;
			return new GridTransform
			{
				M11 = M22 / det,
				M12 = -M12 / det,
				M21 = -M21 / det,
				M22 = M11 / det,
				M31 = (M12 * M32 - M22 * M31) / det,
				M32 = (M21 * M31 - M11 * M32) / det
			};
		}

		/// <summary>
		/// Scales what this transform gives, in place.
		/// </summary>
		public void ApplyScale(float x, float y)
		{
			GridTransform scaled = CreateScale(x, y) * this;
			M11 = scaled.M11;
			M12 = scaled.M12;
			M21 = scaled.M21;
			M22 = scaled.M22;
			M31 = scaled.M31;
			M32 = scaled.M32;
		}

		public GridTransform Invert() => Inverse();

		public static GridTransform smethod_8(GridTransform a, GridTransform b) => a * b;
	}
}
