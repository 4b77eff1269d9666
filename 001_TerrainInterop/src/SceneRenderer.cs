/*
 * Binds scene rendering: persistent renderer data is allocated natively, passed into each
 * RenderScene call, and handed back to ReleaseSceneRendererPersistentData.
 */
using System.Runtime.InteropServices;

namespace TerrainInterop
{
	public static class SceneRenderer
	{
		[DllImport("TerrainDll.dll", EntryPoint = "AllocateSceneRendererPersistentData")]
		public static extern RendererPersistentData AllocateSceneRendererPersistentData();

		[DllImport("TerrainDll.dll", EntryPoint = "ReleaseSceneRendererPersistentData")]
		public static extern void ReleaseSceneRendererPersistentData(RendererPersistentData persistentData);

		/// <summary>
		/// Each of the five option flags crosses as a 4-byte BOOL, and their positional order has
		/// to match the native signature.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "RenderScene")]
		public static extern void RenderScene(SceneData scene, RendererPersistentData persistentData, ContextHandle context, RenderTargetHandle renderTarget, ColorRampHandle colorRamp, bool option1, bool option2, bool option3, bool option4, bool option5);

		private const string DllName = "TerrainDll.dll";
	}
}
