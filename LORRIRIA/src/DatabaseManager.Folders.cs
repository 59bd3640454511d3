using System;
using System.Collections.Generic;
using LORRIRIA.Database;
using Dataset = LORRIRIA.Database.Dataset;
using Directory = LORRIRIA.Database.Directory;
using Report = LORRIRIA.Database.Report;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        /// <summary>
        /// Moves each dataset back to the folder it was moved to the bin from, its OldDirectory
        /// path, made again where it was deleted since. A dataset with no OldDirectory goes to the
        /// root.
        /// </summary>
        public static void RestoreDeletedDatasets(IEnumerable<Dataset> datasets)
        {
            foreach (var set in datasets)
            {
                MoveDataset(set, GetDatasetFolder(set.OldDirectory));
            }
        }

        public static void RestoreDeletedReports(IEnumerable<Report> reports)
        {
            foreach (var report in reports)
            {
                MoveReport(report, GetFolder<RPTDirectory>(RPTRoot, report.OldDirectory));
            }
        }

        /// <summary>
        /// The dataset folder at a path such as "Site\Run1\", as GetWholeDirectoryString writes it.
        /// </summary>
        internal static DSDirectory GetDatasetFolder(String path)
        {
            return GetFolder<DSDirectory>(DSRoot, path);
        }

        /// <summary>
        /// Walks the path down from the hidden root; folders missing on the way are made, with
        /// CheckCreateDirectory, and saved. An empty path gives the root.
        /// </summary>
        private static T GetFolder<T>(T root, String path) where T : Directory, new()
        {
            lock (dbLock)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(root);

                    var folder = root;
                    foreach (var name in (path ?? String.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!folder.Children.IsLoaded)
                            folder.Children.Load();

                        folder = CheckCreateDirectory(folder, name);
                    }

                    tempDB.SaveChanges();
                    return folder;
                }
            }
        }
    }
}
