/*
 * Declares native profiler, worker thread and single-int allocation calls; the allocated int sits
 * behind a raw IntPtr that is read through GetIntValue and released through FreeInt.
 */
using System;
using System.Runtime.InteropServices;

namespace TerrainInterop
{
	public static class ProfilerNative
	{
		/// <summary>
		/// The marshaller copies the returned string and frees the native buffer with
		/// CoTaskMemFree; the name passed to ProfilerStart goes out as ANSI by default.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetProfilerData")]
		public static extern string GetProfilerData(ulong id);

		private const string DllName = "TerrainDll.dll";

		[DllImport("TerrainDll.dll", EntryPoint = "ProfilerStart")]
		public static extern void ProfilerStart(string name);

		[DllImport("TerrainDll.dll", EntryPoint = "ProfilerStop")]
		public static extern void ProfilerStop();

		[DllImport("TerrainDll.dll", EntryPoint = "GetWorkerThreadCount")]
		public static extern int GetWorkerThreadCount();

		[DllImport("TerrainDll.dll", EntryPoint = "WorkerThreadStart")]
		public static extern void WorkerThreadStart(int threadIndex);

		[DllImport("TerrainDll.dll", EntryPoint = "AllocateInt")]
		public static extern IntPtr AllocateInt();

		[DllImport("TerrainDll.dll", EntryPoint = "GetIntValue")]
		public static extern int GetIntValue(IntPtr pointer);

		[DllImport("TerrainDll.dll", EntryPoint = "FreeInt")]
		public static extern void FreeInt(IntPtr pointer);
	}
}
