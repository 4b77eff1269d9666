using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ns1
{
	/// <summary>
	/// Three floats passed by value to the native engine: a position, angles, a direction or a
	/// picked point.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ValueRange
	{
		public float X;
		public float Y;
		public float Z;

		public ValueRange(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>
	/// An RGBA colour, each channel 0 to 1, passed by value to the native engine (005 calls it
	/// ColorRampEntry: the colour of a ramp stop, a colour map or a background).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ClearValue
	{
		public float R;
		public float G;
		public float B;
		public float A;

		public ClearValue(float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public ClearValue(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public ClearValue(Color color) : this(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f)
		{
		}

		/// <summary>From 0xAARRGGBB, the form ToPackedColor gives.</summary>
		public ClearValue(uint argb) : this(Color.FromArgb((int)argb))
		{
		}

		/// <summary>From an HTML colour such as "#918063".</summary>
		public ClearValue(string html) : this(ColorTranslator.FromHtml(html))
		{
		}

		/// <summary>0xAARRGGBB, as saved.</summary>
		public uint ToPackedColor() => (uint)(Byte(A) << 24 | Byte(R) << 16 | Byte(G) << 8 | Byte(B));

		/// <summary>The bytes R, G, B, A in memory order, as the engine's colour ramps take them.</summary>
		public uint ToNativeColor() => (uint)(Byte(A) << 24 | Byte(B) << 16 | Byte(G) << 8 | Byte(R));

		public static bool smethod_1(ClearValue a, ClearValue b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;

		private static int Byte(float channel) => (int)(Math.Max(0f, Math.Min(1f, channel)) * 255f + 0.5f);
	}

	/// <summary>
	/// A pick ray given by the clicked position in the viewport.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Ray
	{
		public float X;
		public float Y;
	}
}
