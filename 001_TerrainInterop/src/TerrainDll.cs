/*
 * Binds native color and version calls from one DLL through P/Invoke, alongside an option enum and
 * a settable native-handle interface.
 */
using System;
using System.Runtime.InteropServices;

namespace TerrainInterop
{
    public enum TerrainOption
    {
        OptionOne = 1,
        OptionTwo = 2,
        OptionThree = 3
    }

    public interface INativeHandle
    {
        IntPtr Handle { get; set; }
    }

    public static class TerrainNative3
    {
        const string DLL_NAME = "TerrainDll.dll";

        [DllImport(DLL_NAME, EntryPoint = "VersionType")]
        public static extern int VersionType();

        [DllImport(DLL_NAME, EntryPoint = "SetForegroundColor")]
        public static extern void SetForegroundColor(int color);

        /// <summary>
        /// C# long is 64-bit, so this passes a 64-bit integer, while SetForegroundColor passes a
        /// 32-bit int.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "SetBackgroundColor")]
        public static extern void SetBackgroundColor(long color);
    }
}
