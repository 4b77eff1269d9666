using System;
using System.Runtime.InteropServices;

namespace TerrainInterop
{
	// The handles of the native engine that only these P/Invoke tables name: each is an opaque
	// pointer passed by value.

	[StructLayout(LayoutKind.Sequential)]
	public struct GridCacheHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct ComputeShaderHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct MeshHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct LightHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct HeightfieldHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct TextureHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct SceneData : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct Viewport : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct ContextHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct SwapChainHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct RenderTargetHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct DepthStencilHandle : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct RendererPersistentData : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct FlowSimulation : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct HydraulicErosionSimulation : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct MountainErosionSimulation : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct RockErosionSimulation : INativeHandle { public IntPtr Handle { get; set; } }

	[StructLayout(LayoutKind.Sequential)]
	public struct SedimentalSmoothingSimulation : INativeHandle { public IntPtr Handle { get; set; } }
}
