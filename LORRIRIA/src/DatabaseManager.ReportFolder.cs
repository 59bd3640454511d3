using System;
using LORRIRIA.Database;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        /// <summary>
        /// The report folder at a path such as "Site\Run1\", as GetWholeDirectoryString writes it.
        /// </summary>
        internal static RPTDirectory GetReportFolder(String path)
        {
            return GetFolder<RPTDirectory>(RPTRoot, path);
        }
    }
}
