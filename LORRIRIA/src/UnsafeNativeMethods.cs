/*
 * Wraps the Windows shell routine that splits a command line into arguments under the system's
 * quoting rules. It copies each result into a managed string and frees the native array
 * afterwards. It also declares a delegate shape for window message handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
static class UnsafeNativeMethods
{
    [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
    static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern IntPtr LocalFree(IntPtr hMem);

    /// <summary>
    ///     Convert a string of command line arguments
    ///     into an array of arguments (similar to Environment.GetCommandLineArgs).
    /// </summary>
    /// <param name="commandLine">Command line to split.</param>
    /// <returns>Arguments</returns>
    public static string[] CommandLineToArgvW(string commandLine)
    {
        IntPtr argv = IntPtr.Zero;

        try
        {
            int numberOfArgs;
            argv = CommandLineToArgvW(commandLine, out numberOfArgs);

            // A null pointer means the split failed, and it is turned into a Win32Exception.
            if (argv == IntPtr.Zero)
                throw new Win32Exception();

            string[] args = new string[numberOfArgs];
            for (int i = 0; i < numberOfArgs; i++)
            {
                // The native result is an array of pointers, so entry i sits at i times the
                // pointer size: 8 bytes apart in a 64-bit process, 4 in a 32-bit one.
                IntPtr pstr = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                args[i] = Marshal.PtrToStringUni(pstr);
            }

            return args;
        }
        finally
        {
            // The shell allocates the array as one block that LocalFree releases, so the strings
            // must be copied out before this runs.
            LocalFree(argv);
        }
    }

    public delegate IntPtr MessageHandler(Microsoft.Shell.WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
}
