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
	/// An RGBA colour passed by value to the native engine.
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
	}

	/// <summary>
	/// A pick ray given by the clicked position in the viewport.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Ray
	{
		public float X;
		public float Y;

		public Ray(float x, float y)
		{
			X = x;
			Y = y;
		}
	}
}
