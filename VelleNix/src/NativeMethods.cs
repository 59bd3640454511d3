#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.IO;

#endregion

namespace VelleNix
{
    static class NativeMethods
    {
        #region Private Members
        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);
        #endregion

        #region Public Members
        /// <summary>
        /// Value for the number of bits in a byte
        /// </summary>
        internal const int BitsPerByte = 8;
        #endregion

        internal static bool LoadDll(string dllName)
        {
            // A process can only load native libraries of its own bitness, so the subfolder
            // follows Is64BitProcess.
            string path = Environment.Is64BitProcess ? Properties.Resources._64BitDll : Properties.Resources._32BitDlls;

            // Current Directory + path to 32 bit/64 bit dll
            string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(NativeMethods).Assembly.CodeBase).LocalPath), path, dllName);

            // LoadLibrary returns a null handle on failure; SetLastError keeps the Win32 error
            // code.
            return LoadLibrary(file) != IntPtr.Zero;
        }
    }
}
