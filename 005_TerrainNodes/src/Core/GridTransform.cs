using System.Runtime.InteropServices;

namespace Core
{
	/// <summary>
	/// The 2D affine transform that places an input grid over an output grid. It is handed to the
	/// native engine by reference after each input grid (001 calls it GridLayer); null means none.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class GridTransform
	{
		public float M11 = 1f;
		public float M12;
		public float M21;
		public float M22 = 1f;
		public float M31;
		public float M32;
	}
}
