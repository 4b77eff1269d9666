using System;
using System.Drawing;

namespace ns5
{
	/// <summary>
	/// A colour with float channels (0..255), for blending between two colours.
	/// </summary>
	public struct ColorValue
	{
		private readonly float a;

		private readonly float r;

		private readonly float g;

		private readonly float b;

		public ColorValue(Color color)
		{
			a = color.A;
			r = color.R;
			g = color.G;
			b = color.B;
		}

		private ColorValue(float a, float r, float g, float b)
		{
			this.a = a;
			this.r = r;
			this.g = g;
			this.b = b;
		}

		/// <summary>
		/// Linear blend: fraction 0 gives from, 1 gives to.
		/// </summary>
		public static ColorValue smethod_0(ColorValue from, ColorValue to, float fraction)
		{
			return new ColorValue(from.a + (to.a - from.a) * fraction, from.r + (to.r - from.r) * fraction, from.g + (to.g - from.g) * fraction, from.b + (to.b - from.b) * fraction);
		}

		/// <summary>
		/// The GDI+ colour, each channel rounded and kept within 0..255.
		/// </summary>
		public Color method_0()
		{
			return Color.FromArgb(ToByte(a), ToByte(r), ToByte(g), ToByte(b));
		}

		private static int ToByte(float value)
		{
			return Math.Max(0, Math.Min(255, (int)Math.Round(value)));
		}
	}
}
