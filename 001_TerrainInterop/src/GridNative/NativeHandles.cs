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

		/// <summary>No grid.</summary>
		public static GridHandle Empty => default(GridHandle);
		public static GridHandle None => default(GridHandle);
		public static GridHandle Null => default(GridHandle);
		public static GridHandle GStruct0_0 => default(GridHandle);

		public bool IsValid => Handle != IntPtr.Zero;

		/// <summary>Whether both name the same grid.</summary>
		public static bool smethod_0(GridHandle a, GridHandle b) => a.Handle == b.Handle;

		/// <summary>Whether the two name different grids.</summary>
		public static bool smethod_1(GridHandle a, GridHandle b) => a.Handle != b.Handle;
		public static bool NotEqual(GridHandle a, GridHandle b) => smethod_1(a, b);
		public static bool NotEquals(GridHandle a, GridHandle b) => smethod_1(a, b);
		public static bool AreDifferent(GridHandle a, GridHandle b) => smethod_1(a, b);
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

	/// <summary>
	/// The view a subpart to update is computed for (001 calls it CameraHandle).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GridRequest : INativeHandle
	{
		public IntPtr Handle { get; set; }
	}

	/// <summary>
	/// Tests on native handles of any kind.
	/// </summary>
	public static class HandleValidity
	{
		public static bool IsValid(INativeHandle handle) => handle.Handle != IntPtr.Zero;
		public static bool smethod_0(INativeHandle handle) => IsValid(handle);

		/// <summary>Whether both name the same native object.</summary>
		public static bool AreSame(INativeHandle a, INativeHandle b) => a.Handle == b.Handle;
		public static bool smethod_1(INativeHandle a, INativeHandle b) => AreSame(a, b);
	}
}
