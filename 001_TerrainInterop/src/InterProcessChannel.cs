/*
 * Binds the native inter-process channel API: a channel is created from two wide-string names and
 * a size, then passed as an opaque IntPtr to every other call. Data moves either as raw byte
 * blocks or as typed values written and read one at a time, with calls that wait for, or test
 * whether, the channel can be written or read. The pointer is not wrapped in a SafeHandle, so
 * releasing it is left to an explicit DeleteInterProcessCommunication call.
 */
using System;
using System.Runtime.InteropServices;

namespace TerrainInterop
{
	public static class InterProcessChannel
	{
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInterProcessCommunication")]
		public static extern IntPtr CreateInterProcessCommunication([MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string peerName, int size);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteInterProcessCommunication")]
		public static extern void DeleteInterProcessCommunication(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "WaitUntilWriteIsPossible")]
		public static extern void WaitUntilWriteIsPossible(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "WaitUntilReadIsPossible")]
		public static extern void WaitUntilReadIsPossible(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "CanWrite")]
		public static extern bool CanWrite(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "CanRead")]
		public static extern bool CanRead(IntPtr channel);

		/// <summary>
		/// The byte array is pinned and passed as a pointer to its first element for the duration
		/// of the call; count is sent separately and is not compared with bytes.Length here.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "WriteBytes")]
		public static extern void WriteBytes(IntPtr channel, byte[] bytes, int count);

		/// <summary>
		/// The result is a raw pointer with its length in count, so the managed side gets no array
		/// and has to copy the bytes out itself, for example with Marshal.Copy.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "ReadBytes")]
		public static extern IntPtr ReadBytes(IntPtr channel, out int count);

		[DllImport("TerrainDll.dll", EntryPoint = "GetTimeout")]
		public static extern float GetTimeout(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "SetTimeout")]
		public static extern void SetTimeout(IntPtr channel, float timeout);

		[DllImport("TerrainDll.dll", EntryPoint = "StartWritingObjects")]
		public static extern void StartWritingObjects(IntPtr channel, int count);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteString")]
		public static extern void WriteString(IntPtr channel, [MarshalAs(UnmanagedType.LPWStr)] string value);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteBool")]
		public static extern void WriteBool(IntPtr channel, bool value);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteInt")]
		public static extern void WriteInt(IntPtr channel, int value);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteUint")]
		public static extern void WriteUint(IntPtr channel, uint value);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteLong")]
		public static extern void WriteLong(IntPtr channel, long value);

		[DllImport("TerrainDll.dll", EntryPoint = "WriteFloat")]
		public static extern void WriteFloat(IntPtr channel, float value);

		[DllImport("TerrainDll.dll", EntryPoint = "StopWritingObjects")]
		public static extern void StopWritingObjects(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadObjects")]
		public static extern int ReadObjects(IntPtr channel);

		/// <summary>
		/// The default marshaller copies the returned text into a managed string and then frees the
		/// native buffer with CoTaskMemFree, so the native side has to allocate it with
		/// CoTaskMemAlloc.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "ReadString")]
		[return: MarshalAs(UnmanagedType.LPWStr)]
		public static extern string ReadString(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadBool")]
		public static extern bool ReadBool(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadInt")]
		public static extern int ReadInt(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadUint")]
		public static extern uint ReadUint(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadLong")]
		public static extern long ReadLong(IntPtr channel);

		[DllImport("TerrainDll.dll", EntryPoint = "ReadFloat")]
		public static extern float ReadFloat(IntPtr channel);

		private const string DllName = "TerrainDll.dll";
	}
}
