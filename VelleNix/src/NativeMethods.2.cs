using System;
using System.Runtime.InteropServices;
using System.IO;

namespace VelleNix
{
    internal static class NativeMethods
    {
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string dllPath);

        internal static bool LoadDll(string name)
        {
            string architecture;

            // Get path to current assembly.  We know results will be used in Assembly directory (bin)
            string currentDirectory = Path.GetDirectoryName(new Uri(typeof(NativeMethods).Assembly.CodeBase).LocalPath);

            // The helper DLL is taken from an "x64" or "x86" subfolder matching the process
            // bitness, since a process cannot load a native library of the other width.
            architecture = Environment.Is64BitProcess ? "x64" : "x86";

            // Returns false, without throwing, when the library cannot be loaded; the cause is
            // left in the last Win32 error.
            return LoadLibrary(Path.Combine(currentDirectory, architecture, name)) != IntPtr.Zero;
        }

        internal const int BitsPerByte = 8;
    }
}
