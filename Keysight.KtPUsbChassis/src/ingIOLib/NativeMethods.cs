/*
 * Declares Windows kernel32 bindings for loading a native library at run time, resolving an
 * exported function's address, and unloading it. LoadLibrary returns the module handle that
 * GetProcAddress and FreeLibrary take.
 */
using System;
using System.Runtime.InteropServices;

namespace ingIOLib
{
    internal static class NativeMethods
    {

        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);


        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);


        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
