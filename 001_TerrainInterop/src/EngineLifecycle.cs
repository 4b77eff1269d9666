/*
 * Declares P/Invoke bindings to the native library's Init and Close entry points, mostly in
 * matching pairs. Each method is a direct native call with no managed state and no ordering
 * checks, so any startup and shutdown order the library needs is left to the callers.
 */
using System.Runtime.InteropServices;

namespace TerrainInterop
{
	public static class EngineLifecycle
	{
		/// <summary>
		/// The default of true is compiled into each call site, so changing it only affects callers
		/// that are rebuilt.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CoreInit")]
		public static extern void CoreInit(bool value = true);

		[DllImport("TerrainDll.dll", EntryPoint = "CoreClose")]
		public static extern bool CoreClose();

		[DllImport("TerrainDll.dll", EntryPoint = "GraphicsDriverInit")]
		public static extern void GraphicsDriverInit();

		/// <summary>
		/// Without MarshalAs, a bool return is read as a 4-byte Win32 BOOL where any nonzero value
		/// becomes true.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GraphicsDriverIsValid")]
		public static extern bool GraphicsDriverIsValid();

		[DllImport("TerrainDll.dll", EntryPoint = "GraphicsDriverClose")]
		public static extern void GraphicsDriverClose();

		[DllImport("TerrainDll.dll", EntryPoint = "AssetsInit")]
		public static extern void AssetsInit();

		[DllImport("TerrainDll.dll", EntryPoint = "AssetsClose")]
		public static extern void AssetsClose();

		[DllImport("TerrainDll.dll", EntryPoint = "RendererInit")]
		public static extern void RendererInit();

		[DllImport("TerrainDll.dll", EntryPoint = "RendererClose")]
		public static extern void RendererClose();

		[DllImport("TerrainDll.dll", EntryPoint = "PythonInit")]
		public static extern void PythonInit(bool value);

		[DllImport("TerrainDll.dll", EntryPoint = "PythonClose")]
		public static extern void PythonClose();

		[DllImport("TerrainDll.dll", EntryPoint = "AlgorithmsInit")]
		public static extern void AlgorithmsInit();

		[DllImport("TerrainDll.dll", EntryPoint = "AlgorithmsClose")]
		public static extern void AlgorithmsClose();

		[DllImport("TerrainDll.dll", EntryPoint = "DllInit")]
		public static extern void DllInit();

		[DllImport("TerrainDll.dll", EntryPoint = "DllClose")]
		public static extern void DllClose();

		private const string DllName = "TerrainDll.dll";
	}
}
