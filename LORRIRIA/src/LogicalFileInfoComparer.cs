using System.Collections.Generic;
using System.IO;

/// <summary>Orders files by directory, then by full path, in logical (natural) order.</summary>
internal sealed class LogicalFileInfoComparer : IComparer<FileInfo>
{
    private static readonly LogicalFileInfoComparer _instance = new LogicalFileInfoComparer();

    public static LogicalFileInfoComparer Instance
    {
        get { return _instance; }
    }

    /// <summary>Compares files using the Win32 API method, StrCmpLogicalW.</summary>
    /// <param name="x">File A.</param>
    /// <param name="y">File B.</param>
    /// <returns>Differentiator.</returns>
    public int Compare(FileInfo x, FileInfo y)
    {
        // Comparing directories first keeps files from one folder together before full paths are
        // compared.
        if (x.DirectoryName != y.DirectoryName)
        {
            return NativeMethods.StrCmpLogicalW(x.DirectoryName, y.DirectoryName);
        }

        // StrCmpLogicalW treats digit runs as numbers, so "log2" sorts before "log10".
        return NativeMethods.StrCmpLogicalW(x.FullName, y.FullName);
    }
}
