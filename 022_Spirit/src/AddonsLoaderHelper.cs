/*
 * Declares kernel32 entry points so managed code can load a native library, look up an exported
 * function by name, release the library, and ask whether a process runs under WOW64.
 */
using System;
using System.Runtime.InteropServices;

namespace Spirit
{
    internal static class AddonsLoaderHelper
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoadPath);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        public static extern bool IsWow64Process(IntPtr hProcess, out bool lpSystemInfo);
    }
}
