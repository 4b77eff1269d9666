/*
 * Holds the native library file name as a shared constant.
 */
namespace TerrainInterop
{
	public static class DllNames
	{
		public const string DllName = "TerrainDll.dll";
	}
}
