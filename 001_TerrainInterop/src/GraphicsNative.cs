/*
 * Exposes graphics functions of the native library as P/Invoke declarations covering swap chains,
 * render targets, depth-stencil buffers, viewports, contexts, GPU profiler calls and compute
 * shaders. Resources come back as handle structs returned by value and go back to the matching
 * Delete call. Nothing here tracks or frees them, so each Create result is owned by its caller.
 * Compute shaders are looked up and reference counted by a name string rather than by handle.
 */
using System;
using System.Runtime.InteropServices;
using ns1;

namespace TerrainInterop
{
	public static class GraphicsNative
	{
		/// <summary>
		/// windowHandle goes through as a raw pointer, and width and height are plain ints with no
		/// range check on this side.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateSwapChain")]
		public static extern SwapChainHandle CreateSwapChain(IntPtr windowHandle, int width, int height);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteSwapChain")]
		public static extern void DeleteSwapChain(SwapChainHandle swapChain);

		[DllImport("TerrainDll.dll", EntryPoint = "Present")]
		public static extern void Present(SwapChainHandle swapChain);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateRenderTarget")]
		public static extern RenderTargetHandle CreateRenderTarget(SwapChainHandle swapChain);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteRenderTarget")]
		public static extern void DeleteRenderTarget(RenderTargetHandle renderTarget);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateDepthStencilBuffer")]
		public static extern DepthStencilHandle CreateDepthStencilBuffer(int width, int height);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteDepthStencilBuffer")]
		public static extern void DeleteDepthStencilBuffer(DepthStencilHandle depthStencil);

		/// <summary>
		/// All six floats pass through unchanged; the managed side does not check that minDepth is
		/// below maxDepth or that the sizes are positive.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateViewport")]
		public static extern Viewport CreateViewport(float x, float y, float width, float height, float minDepth, float maxDepth);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteViewport")]
		public static extern void DeleteViewport(Viewport viewport);

		[DllImport("TerrainDll.dll", EntryPoint = "GetImmediateContext")]
		public static extern ContextHandle GetImmediateContext();

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteContext")]
		public static extern void DeleteContext(ContextHandle context);

		[DllImport("TerrainDll.dll", EntryPoint = "Clear")]
		public static extern void Clear(ContextHandle context, ClearValue clearValue, float depth);

		[DllImport("TerrainDll.dll", EntryPoint = "ClearDepthStencilBuffer")]
		public static extern void ClearDepthStencilBuffer(ContextHandle context, float depth);

		[DllImport("TerrainDll.dll", EntryPoint = "SetRenderTarget")]
		public static extern void SetRenderTarget(ContextHandle context, RenderTargetHandle renderTarget, DepthStencilHandle depthStencil);

		[DllImport("TerrainDll.dll", EntryPoint = "SetViewport")]
		public static extern void SetViewport(ContextHandle context, Viewport viewport);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteTexture")]
		public static extern void DeleteTexture(TextureHandle texture);

		/// <summary>
		/// These profiler calls take no arguments, so bracketing a frame between
		/// GpuProfilerStartFrame and GpuProfilerStopFrame depends entirely on callers making the
		/// calls in that order.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GpuProfilerSynchronizeClocks")]
		public static extern void GpuProfilerSynchronizeClocks();

		[DllImport("TerrainDll.dll", EntryPoint = "GpuProfilerStartFrame")]
		public static extern void GpuProfilerStartFrame();

		[DllImport("TerrainDll.dll", EntryPoint = "GpuProfilerStopFrame")]
		public static extern void GpuProfilerStopFrame();

		[DllImport("TerrainDll.dll", EntryPoint = "GpuProfilerRegisterAllEvents")]
		public static extern void GpuProfilerRegisterAllEvents();

		[DllImport("TerrainDll.dll", EntryPoint = "GpuProfilerClear")]
		public static extern void GpuProfilerClear();

		/// <summary>
		/// No CharSet is set, so name, path and entryPoint are marshalled as ANSI by default,
		/// unlike the explicit wide strings in InterProcessChannel; characters outside the ANSI
		/// code page may not survive.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComputeShader")]
		public static extern ComputeShaderHandle CreateComputeShader(string name, string path, string entryPoint);

		[DllImport("TerrainDll.dll", EntryPoint = "DoesComputeShaderExist")]
		public static extern bool DoesComputeShaderExist(string name);

		[DllImport("TerrainDll.dll", EntryPoint = "GetComputeShader")]
		public static extern ComputeShaderHandle GetComputeShader(string name);

		/// <summary>
		/// The count is keyed by the same name string given to CreateComputeShader, so increase and
		/// release calls only pair up when the spelling is identical.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "IncreaseComputeShaderRefCount")]
		public static extern void IncreaseComputeShaderRefCount(string name);

		[DllImport("TerrainDll.dll", EntryPoint = "ReleaseComputeShader")]
		public static extern void ReleaseComputeShader(string name);

		private const string DllName = "TerrainDll.dll";
	}
}
