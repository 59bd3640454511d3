/*
 * Declares Win32 entry points for natural string ordering, shortening a path to a character limit,
 * releasing a GDI object and reading the cursor position.
 */
using System.Runtime.InteropServices;
using System.Text;

[System.Security.SuppressUnmanagedCodeSecurity]
internal static class NativeMethods
{
    /// <summary>
    /// GetCursorPos fills this through ref as two ints in order, X then Y.
    /// </summary>
    public struct CursorPoint
    {
        public int X { get; set; }

        public int Y { get; set; }
    }

    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
    #region External Interop
    public static extern int StrCmpLogicalW(string param1, string param2);
    #endregion External Interop

    [DllImport("shlwapi.dll")]
    public static extern bool PathCompactPathEx(StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);

    [DllImport("gdi32")]
    public static extern int DeleteObject(System.IntPtr o);

    [DllImport("user32")]
    public static extern int GetCursorPos(ref CursorPoint lpPoint);
}
