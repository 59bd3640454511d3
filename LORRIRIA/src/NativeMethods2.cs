/*
 * P/Invoke wrapper that splits a command line into arguments by Windows shell rules. It copies
 * each returned wide string into managed memory and frees the native array with LocalFree.
 */
namespace LORRIRIA
{
    using System;

    using System.Runtime.InteropServices;

    using Microsoft.Shell;

    using System.Security;

    using System.Runtime.CompilerServices;

    /// <summary>
    /// Skips the runtime's security stack walk on each call into these native methods.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods2
    {
        /// <summary>
        /// Signature for a window message handler. It returns the message result and sets handled
        /// to show whether the message was consumed.
        /// </summary>
        public delegate IntPtr MessageHandler(Microsoft.Shell.WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);

        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        private static extern IntPtr _CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr _LocalFree(IntPtr hMem);

        public static string[] CommandLineToArgvW(string cmdLine)
        {
            IntPtr argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    // Win32Exception with no arguments takes the last Win32 error code as its
                    // reason.
                    throw new System.ComponentModel.Win32Exception();
                }

                string[] result = new string[numArgs];
                for (int i = 0; i < numArgs; i += 1)
                {
                    // argv is an array of numArgs string pointers. On 64-bit the pointer size is
                    // 8, so argument 2 is read at byte offset 16.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, (i * Marshal.SizeOf(typeof(IntPtr))));

                    result[i] = Marshal.PtrToStringUni(currArg);
                }

                return result;
            }
            finally
            {
                // Runs even if copying throws, so the shell-allocated array is freed exactly once.
                _LocalFree(argv);
            }
        }
    }
}
