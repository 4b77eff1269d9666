using System;
using System.Runtime.InteropServices;
using TerrainInterop;

namespace GridNative
{
	/// <summary>
	/// A grid of the native engine: terrain, mask, colour map or vector map.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GridHandle : INativeHandle
	{
		public IntPtr Handle { get; set; }
	}

	/// <summary>
	/// A set of tiles of a grid to compute (001 calls it SubpartHandle).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GridSubpart : INativeHandle
	{
		public IntPtr Handle { get; set; }
	}

	/// <summary>
	/// An asynchronous task of the native engine (001 calls it TerrainTask).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GridTask : INativeHandle
	{
		public IntPtr Handle { get; set; }
	}

	/// <summary>
	/// A colour ramp of the native engine (001 calls it ColorRampHandle).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ColorRampResult : INativeHandle
	{
		public IntPtr Handle { get; set; }
	}
}
