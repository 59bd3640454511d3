/*
 * Holds DatabaseManager's shared state and manages the folder trees, recycle bins, realtime
 * buffering, reports and view states. Each operation opens its own MTDBEntities context through
 * GetNewDBEntity, built from connectionString and the stored password bytes. State that lasts
 * between calls lives in static fields, above all the two hidden roots and their recycle
 * directories set by InitDirectoryStructure, which many methods compare against. Writes to the
 * folder tree usually take dbLock and attach the caller's detached entities to the new context
 * before changing them. Moving to a recycle bin only re-parents rows and records OldDirectory,
 * while the permanent-delete and empty paths remove rows through DBDeleteDataset and
 * DBDeleteReport.
 */
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Annotation = LORRIRIA.Database.Annotation;
using Collection = LORRIRIA.Database.Collection;
using Dataset = LORRIRIA.Database.Dataset;
using DatasetViewState = LORRIRIA.Database.DatasetViewState;
using Directory = LORRIRIA.Database.Directory;
using Report = LORRIRIA.Database.Report;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        /// <summary>
        /// The single shared connection, used directly only by Dispose and Clean.
        /// </summary>
        private static SQLiteConnection connection;
        private static Object state;
        private static readonly Byte[] passwordBytes;
        private static String databaseName;
        private static String connectionString;
        /// <summary>
        /// A plain flag set by PopulateFolder, RefreshObjects and EmptyDeletedDatasets. RefreshDir
        /// returns at once while it is true.
        /// </summary>
        private static Boolean isBusy;
        /// <summary>
        /// The one lock that write paths in this class share.
        /// </summary>
        private static readonly Object dbLock = new Object();
        private static Int32 counter;
        private static Int32 lastID;
        private static DSHiddenRoot dsRoot;
        private static DSRecycleDirectory recycleDSDirectory;
        private static RPTHiddenRoot rptRoot;
        private static RPTRecycleDirectory recycleRPTDirectory;
        /// <summary>
        /// Raised through OnProgressChanged with a null sender.
        /// </summary>
        private static event ProgressChangedEventHandler ProgressChanged;

        public enum SpecialFolderType
        {
            None = 0,
            HiddenRoot = 1,
            RecycleBin = 2,
            Root = 3,
            LastSearch = 4,
        }

        private static void OnProgressChanged(ProgressChangedEventArgs e)
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave the
            // handler null.
            var handler = ProgressChanged;

            if (handler == null)
            {
                return;
            }

            handler(null, e);
        }

        /// <summary>
        /// Each call builds a fresh connection string with the password added from passwordBytes,
        /// and returns a new context that the caller must dispose.
        /// </summary>
        private static MTDBEntities GetNewDBEntity()
        {
            EntityConnectionStringBuilder entityBuilder = new EntityConnectionStringBuilder();
            SQLiteConnectionStringBuilder sqliteBuilder = new SQLiteConnectionStringBuilder(connectionString);

            sqliteBuilder.Password = StringExtensions.GetString(passwordBytes);
            entityBuilder.ProviderConnectionString = sqliteBuilder.ToString();
            entityBuilder.Provider = "System.Data.SQLite";
            // Points the Entity Framework at the model resources embedded in the assembly.
            entityBuilder.Metadata = @"res://*/MTDBModel.csdl|res://*/MTDBModel.ssdl|res://*/MTDBModel.msl";
            MTDBEntities entities = new MTDBEntities(entityBuilder.ToString());

            return entities;
        }

        private static void InitDBStuff()
        {
            InitDirectoryStructure();
        }

        internal static void Dispose()
        {
            // Closes only the shared connection. Contexts made by GetNewDBEntity are disposed by
            // their own callers.
            if (connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Set in InitDirectoryStructure and null until that has run.
        /// </summary>
        public static DSHiddenRoot DSRoot
        {
            get
            {
                return dsRoot;
            }
            private set
            {
                dsRoot = value;
            }
        }

        public static DSRecycleDirectory RecycleDSDirectory
        {
            get
            {
                return recycleDSDirectory;
            }
            private set
            {
                recycleDSDirectory = value;
            }
        }

        public static RPTHiddenRoot RPTRoot
        {
            get
            {
                return rptRoot;
            }
            private set
            {
                rptRoot = value;
            }
        }

        /// <summary>
        /// Unlike the other three root properties, this setter is public.
        /// </summary>
        public static RPTRecycleDirectory RecycleRPTDirectory
        {
            get
            {
                return recycleRPTDirectory;
            }
            set
            {
                recycleRPTDirectory = value;
            }
        }

        /// <summary>
        /// On first run, creates each hidden root together with its recycle bin. It then loads both
        /// whole trees and picks up the recycle directories. The First calls throw if no recycle
        /// directory of that type exists.
        /// </summary>
        private static void InitDirectoryStructure()
        {
            using (var tempDB = GetNewDBEntity())
            {
                DSRoot = tempDB.Directories.Include("Children").OfType<DSHiddenRoot>().FirstOrDefault();

                if (DSRoot == null)
                {
                    // The root is saved with ParentID -1 and marked read-only.
                    DSRoot = new DSHiddenRoot { Name = "DSRoot", ParentID = -1, IsReadOnly = true };
                    DSRoot.Children.Add(new DSRecycleDirectory { Name = "Recycle Bin", IsReadOnly = true });
                    tempDB.Directories.AddObject(DSRoot);
                    tempDB.SaveChanges();
                }
                // The whole tree is loaded while this context is still open, so later code can
                // walk it without a context.
                LoadChildren(DSRoot);

                RecycleDSDirectory = tempDB.Directories.OfType<DSRecycleDirectory>().First();

                RPTRoot = tempDB.Directories.Include("Children").OfType<RPTHiddenRoot>().FirstOrDefault();
                if (RPTRoot == null)
                {
                    RPTRoot = new RPTHiddenRoot { Name = "RPTRoot", ParentID = -1, IsReadOnly = true };
                    RPTRoot.Children.Add(new RPTRecycleDirectory { Name = "Recycle Bin", IsReadOnly = true });
                    tempDB.Directories.AddObject(RPTRoot);
                    tempDB.SaveChanges();
                }
                LoadChildren(RPTRoot);

                RecycleRPTDirectory = tempDB.Directories.OfType<RPTRecycleDirectory>().First();
            }
        }

        /// <summary>
        /// Attaches the folder and loads one level: its child folders plus its datasets or reports.
        /// </summary>
        internal static void PopulateFolder(Directory folder)
        {
            isBusy = true;

            lock (dbLock)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);
                    folder.Children.Load();
                    if (folder is DSDirectory)
                    {
                        (folder as DSDirectory).Datasets.Load();
                    }
                    else if (folder is RPTDirectory)
                    {
                        (folder as RPTDirectory).Reports.Load();
                    }
                }
            }

            isBusy = false;
        }

        private static void LoadChildren(Directory folder)
        {
            // Depth-first. The folder must be attached to a live context for Load to work.
            folder.Children.Load();

            foreach (var child in folder.Children)
            {
                LoadChildren(child);
            }
        }

        /// <summary>
        /// The new folder gets the same kind as its parent, so a dataset tree and a report tree
        /// never share a node. Any parent that is not a DSDirectory gets a report folder, or a
        /// report collection when <paramref name="collection"/> is set.
        /// </summary>
        public static void CreateFolder(Directory parent, String name, bool collection = false)
        {
            var lockObject = dbLock;

            var lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                using (var tempDB = GetNewDBEntity())
                {
                    // Attaching the parent links the new child to the existing row instead of
                    // inserting the parent again.
                    tempDB.Directories.Attach(parent);
                    //Handled for both DS and RPT instance
                    if (parent is DSDirectory)
                    {
                        parent.Children.Add(new DSDirectory { Name = name });
                    }
                    else
                    {
                        parent.Children.Add(collection ? new RPTCollectionDirectory { Name = name } : new RPTDirectory { Name = name });
                    }

                    tempDB.SaveChanges();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Shows a wait cursor, restored in finally. The folder rows and all their subfolders are
        /// deleted, and their datasets are moved into the recycle bin.
        /// </summary>
        public static void MoveDSFolderToRecycle(DSDirectory folder)
        {
            var previousCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var lockObject = dbLock;
                lock (lockObject)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(folder);
                        // The recycle directory is attached too, so datasets can be re-parented to
                        // it in this context.
                        tempDB.Directories.Attach(RecycleDSDirectory);

                        DeleteDatasetFolderInternal(folder, tempDB);
                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        public static void MoveReportFolderToRecycleBin(RPTDirectory folder)
        {
            var previousCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var lockObject = dbLock;
                lock (lockObject)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(folder);
                        tempDB.Directories.Attach(RecycleRPTDirectory);

                        DeleteReportFolderInternal(folder, tempDB);
                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        /// <summary>
        /// Re-parents a folder after checking that both folders belong to the same tree. The
        /// exception is thrown under the lock, and the finally block still releases it.
        /// </summary>
        public static void MoveFolder(Directory folder, Directory destination)
        {
            var lockObject = dbLock;

            var lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);
                    tempDB.Directories.Attach(destination);

                    if (DatabaseExtensions.GetBaseType(folder) != DatabaseExtensions.GetBaseType(destination))
                    {
                        throw new ArgumentException(ExceptionsRes.CannotMixDirectoryTypes);
                    }

                    // Only the parent link changes, and the folder's contents move along with it.
                    folder.Parent = destination;
                    tempDB.SaveChanges();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        public static void MoveDataset(Dataset dataset, DSDirectory destination)
        {
            MoveDatasets(new[] { dataset }, destination);
        }

        public static void MoveDatasets(IEnumerable<Dataset> datasets, DSDirectory destination)
        {
            using (var tempDB = GetNewDBEntity())
            {
                tempDB.Directories.Attach(destination);
                // Only the copies tracked by this context change, and they are committed by the
                // save that follows.
                MoveDatasetsInternal(datasets, destination, tempDB);
                tempDB.SaveChanges();
            }
        }

        /// <summary>
        /// Depth-first: subfolders are handled before this folder's own datasets are sent to the
        /// recycle bin and its row is deleted. Every child is cast to DSDirectory, so a child of
        /// any other type throws.
        /// </summary>
        private static void DeleteDatasetFolderInternal(DSDirectory folder, MTDBEntities tempDB)
        {
            if (!folder.Children.IsLoaded)
                folder.Children.Load();

            if (!folder.Datasets.IsLoaded)
                folder.Datasets.Load();

            // Copied to an array because the recursion deletes child rows while this loop runs.
            foreach (var child in folder.Children.ToArray())
            {
                DeleteDatasetFolderInternal((DSDirectory)child, tempDB);
            }

            MoveDatasetsInternal(folder.Datasets.ToArray(), RecycleDSDirectory, tempDB);
            tempDB.Directories.DeleteObject(folder);
        }

        /// <summary>
        /// Changes only the copies tracked by tempDB (OldDirectory too, so the restore finds the
        /// folder); the caller's objects get only OldDirectory set. The caller decides when to save.
        /// </summary>
        private static void MoveDatasetsInternal(IEnumerable<Dataset> datasets, DSDirectory destination, MTDBEntities tempDB)
        {
            DSDirectory fromFolder = null;
            foreach (var set in datasets)
            {
                // Taken from the caller's object before the tracked copy is moved.
                fromFolder = set.Directory;

                //First get the Dataset instance from the temporary MTDBEntities to modify it
                var tempSet = tempDB.Datasets.FirstOrDefault(rse => rse.DatasetID == set.DatasetID);

                //If the dataset isn't in the temp database, just skip this dataset
                if (tempSet == null)
                {
                    continue;
                }

                // Records a path such as "A\B\" from the caller's current folder so the dataset
                // can be restored there later.
                set.OldDirectory = GetWholeDirectoryString(set.Directory);
                tempSet.OldDirectory = set.OldDirectory;

                tempSet.Directory = destination;
                // Leaving the bin for any other folder writes a restore entry. Entering the bin
                // writes a trash entry and takes realtime datasets off the in-memory list. A move
                // between ordinary folders writes no audit entry.
                if (fromFolder != null && fromFolder == RecycleDSDirectory
                        && destination != RecycleDSDirectory)
                {
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.RestoredDatasetFormat, DatabaseExtensions.GetFullString(set)));
                }
                else if (destination == RecycleDSDirectory)
                {
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.MovedDatasetToTrashFormat, DatabaseExtensions.GetFullString(set)));
                    //Remove from autosave list
                    if (set.IsRealtime)
                    {
                        var rts = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(rse => ((IHaveDatabaseKey)rse.Dataset).DatabaseKey == set.DatasetID);
                        if (rts != null)
                        {
                            RealtimeAlarming.RealtimeDatasets.Remove(rts);
                        }
                    }
                }
            }
        }

        public static void MoveReport(Report report, RPTDirectory destination)
        {
            MoveReports(new[] { report }, destination);
        }

        public static void MoveReports(IEnumerable<Report> reports, RPTDirectory destination)
        {
            var lockObject = dbLock;

            var lockTaken = false;

            try
            {
                // Unlike MoveDatasets, report moves run under dbLock.
                Monitor.Enter(lockObject, ref lockTaken);

                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(destination);
                    MoveReportsInternal(reports, destination, tempDB);
                    tempDB.SaveChanges();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Mirrors DeleteDatasetFolderInternal for reports: subfolders first, then the reports go
        /// to the report bin, then the folder row is deleted.
        /// </summary>
        private static void DeleteReportFolderInternal(RPTDirectory folder, MTDBEntities tempDB)
        {
            if (!folder.Children.IsLoaded)
                folder.Children.Load();
            if (!folder.Reports.IsLoaded)
                folder.Reports.Load();

            foreach (var child in folder.Children.ToArray())
            {
                DeleteReportFolderInternal((RPTDirectory)child, tempDB);
            }

            MoveReportsInternal(folder.Reports.ToArray(), RecycleRPTDirectory, tempDB);
            tempDB.Directories.DeleteObject(folder);
        }

        private static void MoveReportsInternal(IEnumerable<Report> reports, RPTDirectory destination, MTDBEntities tempDB)
        {
            RPTDirectory fromFolder = null;
            foreach (var report in reports)
            {
                // Taken from the caller's object before the tracked copy is moved.
                fromFolder = report.Directory;

                //First get the Report instance from the temporary MTDBEntities to modify it
                var tempReport = tempDB.Reports.FirstOrDefault(rse => rse.ReportID == report.ReportID);

                //If the report isn't in the temp database, just skip this report
                if (tempReport == null)
                {
                    continue;
                }

                // Records the report's current folder path so a later restore can find it.
                report.OldDirectory = GetWholeDirectoryString(report.Directory);
                tempReport.OldDirectory = report.OldDirectory;

                tempReport.Directory = destination;
                // A restore entry is written whenever the report came from the bin, whatever the
                // destination. A trash entry is written when it goes into the bin.
                if (fromFolder != null && fromFolder == RecycleRPTDirectory)
                {
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.RestoredReportFormat, report.Title));
                }
                else if (destination == RecycleRPTDirectory)
                {
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.MovedReportToTrashFormat, report.Title));
                }
            }
        }

        public static void RenameFolder(Directory folder, String name)
        {
            var lockObject = dbLock;

            var lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);
                    folder.Name = name;
                    tempDB.SaveChanges();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Builds the folder path under the hidden root, with each name followed by a backslash.
        /// For root &gt; A &gt; B it returns "A\B\", and a hidden root gives an empty string.
        /// </summary>
        private static String GetWholeDirectoryString(Directory folder)
        {
            var path = String.Empty;
            if (folder is RPTHiddenRoot || folder is DSHiddenRoot)
            {
                return path;
            }
            if (folder.Parent != null)
            {
                path = GetWholeDirectoryString(folder.Parent);
            }
            return path + folder.Name + @"\";
        }

        /// <summary>
        /// True if this folder or any folder below it is read-only. The checks use whatever
        /// children are loaded.
        /// </summary>
        private static Boolean IsWriteProtected(Directory folder)
        {
            if (folder.IsReadOnly)
            {
                return true;
            }

            foreach (var child in folder.Children)
            {
                if (IsWriteProtected(child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the child of type T with the given name, or a new one parented to it when none
        /// exists.
        /// </summary>
        private static T CheckCreateDirectory<T>(T parent, String name) where T : Directory, new()
        {
            var directoryName = name;
            var directory = parent.Children.OfType<T>().FirstOrDefault(m => m.Name == directoryName);
            if (directory == null)
            {
                directory = new T();
                directory.Name = directoryName;
                directory.Parent = parent;
            }
            parent.Children.Add(directory);

            return directory;
        }

        public static void RestoreDeletedDatasets()
        {
            // A snapshot array is passed, so the overload can move items without changing the
            // collection it walks.
            RestoreDeletedDatasets(RecycleDSDirectory.Datasets.ToArray().AsEnumerable());
        }

        public static void RestoreDeletedReports()
        {
            RestoreDeletedReports(RecycleRPTDirectory.Reports.ToArray().AsEnumerable());
        }

        public static void EmptyDeletedDatasets()
        {
            isBusy = true;
            var previousCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                lock (dbLock)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(RecycleDSDirectory);

                        // Removes every dataset in the bin for good. Subfolders of the bin are not
                        // touched here.
                        PermDeleteDatasets(RecycleDSDirectory.Datasets.ToArray(), tempDB);

                        tempDB.SaveChanges();
                    }
                }
            }
            catch (OptimisticConcurrencyException)
            {
                // A concurrency conflict stops in the debugger when one is attached and is
                // otherwise discarded. The finally block still restores the cursor and isBusy.
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
                isBusy = false;
            }
        }

        public static void DeleteDatasetFolder(DSDirectory folder)
        {
            var previousCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var lockObject = dbLock;
                lock (lockObject)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(folder);

                        // Permanently removes the folder, its subfolders and their datasets,
                        // without going through the recycle bin.
                        PermDeleteDSFolder(folder, tempDB);

                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        private static void PermDeleteDSFolder(DSDirectory folder, MTDBEntities tempDB)
        {
            if (!folder.Children.IsLoaded)
                folder.Children.Load();
            if (!folder.Datasets.IsLoaded)
                folder.Datasets.Load();

            //Delete teh children
            foreach (var subDir in folder.Children.ToArray())
            {
                // Subfolders are deleted first, then this folder's datasets, then its own row.
                PermDeleteDSFolder((DSDirectory)subDir, tempDB);
            }

            //Delete the datasets in this directory
            PermDeleteDatasets(folder.Datasets, tempDB);

            //Delete the directory
            tempDB.DeleteObject(folder);
        }

        private static void PermDeleteDatasets(IEnumerable<Dataset> datasets, MTDBEntities tempDB)
        {
            // Copied to an array because each delete removes the dataset from the folder's
            // collection.
            foreach (var set in datasets.ToArray())
            {
                DBDeleteDataset(set, tempDB);
            }
        }

        public static void DeleteReportFolder(RPTDirectory folder)
        {
            var previousCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var lockObject = dbLock;
                lock (lockObject)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(folder);

                        // Permanently removes the report folder tree, with its reports and any
                        // collections no longer shared.
                        PermanentDeleteRptFolder(folder, tempDB);

                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        public static void EmptyDeletedReports()
        {
            var previousCursor = Mouse.OverrideCursor;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var lockObject = DatabaseManager.dbLock;
                lock (lockObject)
                {
                    using (var tempDB = GetNewDBEntity())
                    {
                        tempDB.Directories.Attach(RecycleRPTDirectory);

                        var reports = RecycleRPTDirectory.Reports.ToArray();

                        // Deletes the reports directly in the bin, then each subfolder tree. The
                        // bin itself is kept.
                        PermanentDeleteReports(RecycleRPTDirectory, tempDB);

                        foreach (var child in RecycleRPTDirectory.Children.ToArray())
                        {
                            PermanentDeleteRptFolder((RPTDirectory)child, tempDB);
                        }

                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = previousCursor;
            }
        }

        /// <summary>
        /// Depth-first: subfolders first, then the reports stored in this folder, then the folder
        /// row.
        /// </summary>
        private static void PermanentDeleteRptFolder(RPTDirectory folder, MTDBEntities tempDB)
        {
            if (!folder.Children.IsLoaded)
                folder.Children.Load();
            if (!folder.Reports.IsLoaded)
                folder.Reports.Load();

            //Delete report collections and their datasetviewstates,
            //and reports and these directories children
            foreach (var subDir in folder.Children.ToArray())
            {
                PermanentDeleteRptFolder((RPTDirectory)subDir, tempDB);
            }

            PermanentDeleteReports(folder, tempDB);
            tempDB.DeleteObject(folder);
        }

        private static void PermanentDeleteReports(RPTDirectory folder, MTDBEntities tempDB)
        {
            var id = folder.DirectoryID;
            // Reports are found by directory ID with a query, not through the folder's loaded
            // Reports collection.
            var query = tempDB.Reports.Where(n => n.Directory.DirectoryID == id);
            var reports = query.ToArray();
            for (int i = 0; i < reports.Length; i++)
            {
                DBDeleteReport(reports[i], tempDB);
            }
        }

        internal static void Reset()
        {
            SetCounter(0);

            SetLastID(0);
        }

        internal static void Clean()
        {
            connection.Open();
            var command = connection.CreateCommand();

            // SQLite's VACUUM rebuilds the database file to reclaim free space.
            command.CommandText = @"VACUUM";
            command.ExecuteNonQuery();
            connection.Close();
        }

        internal static VelleNix.Dataset GetRealtimeDataset(Device device)
        {
            VelleNix.Dataset dataset = null;
            Dataset[] queryForDataset;

            using (var mtdbe = GetNewDBEntity())
            {
                // Candidates are the realtime rows with the device's serial.
                queryForDataset = (from ds in mtdbe.Datasets
                                   where ds.IsRealtime && ds.Serial.Equals(device.SerialNumber)
                                   select ds).ToArray();
            }

            foreach (var set in queryForDataset)
            {
                // Each candidate is fully loaded through GetDatasetByID, which also merges and
                // clears its buffered points.
                dataset = GetDatasetByID(set.DatasetID);

                if (dataset != null && dataset.Device.Equals(device))
                {
                    //Have to make sure it's not another device with a bad serial number
                    if (device is MiWiDevice && dataset.Device.StartDate != device.StartDate)
                    {
                        // For a MiWiDevice, an equal device with a different start date is
                        // skipped.
                        continue;
                    }
                    ((IHaveDatabaseKey)dataset).DatabaseKey = set.DatasetID;
                    return dataset;
                }
            }
            return null;
        }

        internal static void ImportRealTimeReadings(IList<Device.ReadingValue> readings, VelleNix.Dataset dataset)
        {
            using (var tempDB = GetNewDBEntity())
            {
                var dbKey = ((IHaveDatabaseKey)dataset).DatabaseKey;
                var preQuery = tempDB.RealTimePoints.Where(point => point.DatasetID == dbKey);
                var arrayPreQueried = preQuery.ToArray();

                //a check to see if a realtime collection has reached 100 points already
                if (arrayPreQueried.Length >= 100)
                {
                    // Once 100 or more points are buffered, this call flushes instead of
                    // buffering. DBImportDataset updates the row from the in-memory dataset, the
                    // buffered points are deleted, and the readings passed in are not stored as
                    // points. For example, with 99 buffered, 5 new points make 104. The next call
                    // sees 104 and flushes.
                    var start = DateTime.Now;
                    DBImportDataset(dataset, tempDB);

                    foreach (var rtp in arrayPreQueried)
                    {
                        tempDB.DeleteObject(rtp);
                    }
                    tempDB.SaveChanges();
                    DebugOut.WriteLine("RealTimePointTiming", string.Format("The remove and save took {0} milliseconds!", (DateTime.Now - start).TotalMilliseconds));
                    return;
                }
                foreach (var reading in readings)
                {
                    var serializedObject = SerializerHelper.SerializeToDB(reading);
                    // The reading's UTC binary timestamp becomes the point's ID.
                    var newPoint = new RealTimePoint
                    {
                        Data = serializedObject,
                        PointID = reading.TimeStamp.ToUTCBinary(),
                        DatasetID = dbKey
                    };
                    tempDB.RealTimePoints.AddObject(newPoint);
                }
                tempDB.SaveChanges();

                // The points are saved first, then the row's count and times are updated in a
                // second save.
                var dbDataset = tempDB.Datasets.FirstOrDefault(liu => liu.DatasetID == dbKey);
                if (dbDataset != null)
                {
                    // The count grows by the number of readings passed in, and the start and
                    // download times come from the dataset.
                    dbDataset.Readings += readings.Count;
                    dbDataset.StartTime = dataset.StartTime.ToUTCBinary();
                    dbDataset.DownloadTime = dataset.DownloadTime.ToUTCBinary();
                    tempDB.SaveChanges();
                }
            }
        }

        internal static void ImportRealTimeReading(Device.ReadingValue reading, VelleNix.Dataset dataset)
        {
            using (var tempDB = GetNewDBEntity())
            {
                var dbKey = ((IHaveDatabaseKey)dataset).DatabaseKey;
                var preQuery = tempDB.RealTimePoints.Where(n => n.DatasetID == dbKey);
                var arrayPreQueried = preQuery.ToArray();

                //a check to see if a realtime collection has reached 100 points already
                if (arrayPreQueried.Length >= 100)
                {
                    // Same flush rule as ImportRealTimeReadings, applied to the points buffered
                    // before this reading.
                    var start = DateTime.Now;
                    DBImportDataset(dataset, tempDB);

                    foreach (var rtp in arrayPreQueried)
                    {
                        tempDB.DeleteObject(rtp);
                    }
                    tempDB.SaveChanges();
                    DebugOut.WriteLine("RealTimePointTiming", string.Format("The remove and save took {0} milliseconds!", (DateTime.Now - start).TotalMilliseconds));
                    return;
                }
                var serializedObject = SerializerHelper.SerializeToDB(reading);
                var newPoint = new RealTimePoint
                {
                    Data = serializedObject,
                    PointID = reading.TimeStamp.ToUTCBinary(),
                    DatasetID = dbKey
                };
                tempDB.RealTimePoints.AddObject(newPoint);
                tempDB.SaveChanges();

                var dbDataset = tempDB.Datasets.FirstOrDefault(liu => liu.DatasetID == dbKey);
                if (dbDataset != null)
                {
                    // Adds one to the count and updates the download time. StartTime is left as it
                    // is here.
                    dbDataset.Readings++;
                    dbDataset.DownloadTime = dataset.DownloadTime.ToUTCBinary();
                    tempDB.SaveChanges();
                }
            }
        }

        internal static MTReport GetReport(long reportID)
        {
            using (var tempDB = GetNewDBEntity())
            {
                var query = tempDB.Reports.Include("Collection").Include("Data");
                var report = query.FirstOrDefault(rse => rse.ReportID == reportID);

                if (report == null)
                {
                    return null;
                }
                // The report comes from its blob, not from the row's columns.
                var mtReport = (MTReport)SerializerHelper.DeserializeFromDB(report.Data.Data);

                mtReport.DatabaseKey = reportID;
                // Marks the report as loaded from the database, so it is saved back there.
                mtReport.LastSaveDestination = SaveDestination.Database;
                return mtReport;
            }
        }

        internal static IEnumerable<Report> GetReportsFromDirectory(RPTDirectory folder)
        {
            var lockObject = DatabaseManager.dbLock;

            lock (lockObject)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);

                    var dirID = folder.DirectoryID;

                    // Materialized with Data and Collection included before the context is
                    // disposed.
                    var reports = tempDB.Reports.Include("Data").Include("Collection")
                        .Where(rse => rse.DirectoryID == dirID)
                        .ToArray();

                    return reports;
                }
            }
        }

        internal static void LoadDatasetViewStates(Report report)
        {
            var lockObject = DatabaseManager.dbLock;

            lock (lockObject)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Reports.Attach(report);

                    // When no collection is loaded yet, the reference is loaded and the method
                    // returns without loading view states.
                    if (report.Collection == null)
                    {
                        tempDB.LoadProperty(report, "Collection");
                        return;
                    }

                    // Reloads the view states and overwrites any local changes with the stored
                    // values.
                    report.Collection.DatasetViewStates.Load(MergeOption.OverwriteChanges);
                    tempDB.Refresh(RefreshMode.StoreWins, report.Collection.DatasetViewStates);
                }
            }
        }

        internal static IEnumerable<ReportDBPreviewViewModel> GetReportModelsFromDirectory(RPTDirectory folder, bool recursive = false)
        {
            var lockObject = DatabaseManager.dbLock;

            var list = new List<ReportDBPreviewViewModel>();

            lock (lockObject)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);

                    var id = folder.DirectoryID;

                    if (!folder.Reports.IsLoaded)
                        folder.Reports.Load();

                    if (recursive)
                    {
                        // The recursive call enters dbLock again. Monitor locks are re-entrant on
                        // the same thread.
                        foreach (RPTDirectory childDir in tempDB.Directories.Where(rse => rse.ParentID == id))
                        {
                            list.AddRange(GetReportModelsFromDirectory(childDir, recursive));
                        }
                    }
                }
            }
            return list;
        }

        public static void DeleteReport(Report report)
        {
            var lockObject = DatabaseManager.dbLock;

            var lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Reports.Attach(report);
                    DBDeleteReport(report, tempDB);
                    tempDB.SaveChanges();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        private static void DBDeleteReport(Report report, MTDBEntities tempDB)
        {
            var collection = report.Collection;
            if (collection != null)
            {
                // The collection goes only when no other report uses it.
                if (!collection.Reports.Any(rse => rse.ReportID != report.ReportID))
                {
                    // Each view state goes only when this collection is its only collection. For
                    // example, a view also linked to collection 7 is kept.
                    foreach (var view in collection.DatasetViewStates.ToArray().Where(mk => !mk.Collections.Any(l => l.CollectionID != collection.CollectionID)))
                    {
                        tempDB.DatasetViewStates.DeleteObject(view);
                    }
                    tempDB.Collections.DeleteObject(collection);
                }
            }
            // The report's data row is deleted separately when it is not null.
            tempDB.Reports.DeleteObject(report);
            if (report.Data != null)
            {
                tempDB.Report_Data.DeleteObject(report.Data);
            }

            // The audit text uses the title before the caller's save.
            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.DeletedReportFormat, report.Title));
        }

        internal static void ChangeReportTitle(Int64 reportID, String title)
        {
            MTDBEntities tempDB = null;
            try
            {
                tempDB = GetNewDBEntity();
                var query = tempDB.Reports
                .Include("Collection")
                .Include("Data");
                var report = query.FirstOrDefault(rse => rse.ReportID == reportID);

                if (report == null)
                {
                    return;
                }

                // Nothing happens when the report is missing or the title is unchanged.
                if (report.Title != title)
                {
                    var oldTitle = report.Title;
                    report.Title = title;
                    // The title inside the blob is updated too, so the column and the deserialized
                    // report agree.
                    var mtreport = (MTReport)SerializerHelper.DeserializeFromDB(report.Data.Data);
                    if (mtreport != null)
                    {
                        mtreport.Title = title;
                    }
                    report.Data.Data = SerializerHelper.SerializeToDB(mtreport);
                    tempDB.SaveChanges();
                    // The audit entry is written only after the save succeeds.
                    Secure.WriteToAuditTrail(String.Format(AuditTrailRes.ChangedReportTitleFormat, oldTitle, title));
                }
            }
            finally
            {
                if (tempDB != null)
                {
                    tempDB.Dispose();
                }
            }
        }

        internal static DataViewChildrenCollection GetDataViewChildrenCollection(Int64 viewID)
        {
            var children = new DataViewChildrenCollection();

            using (var tempDB = GetNewDBEntity())
            {
                // The views' datasets are included too, since the bin test below runs in memory.
                var query = tempDB.Collections.Include("DatasetViewStates.Dataset");
                // Throws if no collection has this key.
                var collection = query.First(rc => rc.CollectionID == viewID);
                // With no stored blob, the new empty collection is used instead.
                if (collection.Data != null)
                {
                    children = (DataViewChildrenCollection)SerializerHelper.DeserializeFromDB(collection.Data);
                }

                // Views whose dataset is in the recycle bin are left out, and views with no
                // dataset are kept. Each remaining view is fetched through RepositoryHub.DataView.
                var toFetch = (from m in collection.DatasetViewStates
                               where m.Dataset == null || m.Dataset.DirectoryID != RecycleDSDirectory.DirectoryID
                               select m.DatasetViewID).Select(n => RepositoryHub.DataView.Fetch(n)).ToList();
                children.AddMany(toFetch);

                // The collection is keyed by the requested ID.
                children.DatabaseKey = viewID;
            }
            return children;
        }

        internal static Int64 ImportDataViewChildrenCollection(DataViewChildrenCollection coll)
        {
            using (var tempDB = GetNewDBEntity())
            {
                var data = SerializerHelper.SerializeToDB(coll);

                // Each view is imported first, which saves it and gives it a key, so the
                // collection can link to it by ID.
                var viewIDs = coll.Select(view => ImportViewState(view, tempDB)).ToList();

                // Key 0 means this collection is new, so a row is created and linked to every
                // view.
                if (coll.DatabaseKey == 0)
                {
                    var newCollection = new Collection { Data = data };

                    foreach (var viewID in viewIDs)
                    {
                        newCollection.DatasetViewStates.Add(tempDB.DatasetViewStates.First(mu => mu.DatasetViewID == viewID));
                    }

                    tempDB.Collections.AddObject(newCollection);
                    tempDB.SaveChanges();
                    coll.DatabaseKey = newCollection.CollectionID;
                }
                else
                {
                    var query = tempDB.Collections.Include("DatasetViewStates");
                    var collection = query.First(rc => rc.CollectionID == coll.DatabaseKey);

                    var existingIDs = from vs in collection.DatasetViewStates
                                      select vs.DatasetViewID;
                    // The two set differences decide what to link and unlink. With existing {4,5}
                    // and imported {5,6}, view 6 is added and view 4 is removed.
                    var toAdd = viewIDs.Except(existingIDs).ToArray();
                    var toRemove = existingIDs.Except(viewIDs).ToArray();

                    for (var i = 0; i < toRemove.Length; i++)
                    {
                        var key = toRemove[i];
                        // The view state is first unlinked from the collection and then deleted
                        // unless another collection still uses it, so no link row is left pointing
                        // at a deleted view.
                        var dvs = collection.DatasetViewStates.First(n => n.DatasetViewID == key);

                        // Loaded so the shared check below sees every collection that uses this
                        // view.
                        if (!dvs.Collections.IsLoaded)
                            dvs.Collections.Load();
                        var isShared = dvs.Collections.Any(l => l.CollectionID != collection.CollectionID);

                        collection.DatasetViewStates.Remove(dvs);
                        if (!isShared)
                        {
                            //All annotations are deleted on a cascade
                            tempDB.DeleteObject(dvs);
                        }
                    }

                    foreach (var key in toAdd)
                    {
                        collection.DatasetViewStates.Add(
                            tempDB.DatasetViewStates.First(mt => mt.DatasetViewID == key));
                    }

                    // The collection's blob is replaced with the current serialization.
                    collection.Data = data;

                    tempDB.SaveChanges();
                }
            }

            return coll.DatabaseKey;
        }

        #region Dataset View States

        /// <summary>
        /// Gets dataset view state information from the database, unpacks the serialized data,
        /// and returns instance of a derived ViewStateBase object that includes all of its properties.
        /// </summary>
        /// <param name="viewID">Identifier that points to a DatasetViewState instance that has been saved to the DB</param>
        /// <returns></returns>
        internal static ViewStateBase GetDatasetViewState(Int64 viewID)
        {
            ViewStateBase viewState = null;
            using (var tempDB = GetNewDBEntity())
            {
                var query = tempDB.DatasetViewStates.Include("Annotations");
                // View states whose dataset is in the recycle bin count as missing, so null is
                // returned for them.
                var queried = query.Where(mtE => mtE.Dataset == null || mtE.Dataset.DirectoryID != RecycleDSDirectory.DirectoryID);
                var datasetViewState = queried.FirstOrDefault(rse => rse.DatasetViewID == viewID);

                if (datasetViewState == null)
                {
                    return null;
                }
                viewState = (ViewStateBase)SerializerHelper.DeserializeFromDB(datasetViewState.Data);

                // Stored annotation rows fill the deserialized dictionary. Indexes already present
                // from the blob keep their text.
                foreach (var annotation in datasetViewState.Annotations)
                {
                    if (!viewState.Annotations.ContainsKey((Int32)annotation.DS_Index))
                        viewState.Annotations.Add((Int32)annotation.DS_Index, new VSAnnotation((Int32)annotation.DS_Index, annotation.AnnotationText));
                }
                // The view is keyed by the requested ID.
                viewState.DatabaseKey = viewID;
            }
            return viewState;
        }

        internal static Int64 ImportViewState(ViewStateBase view)
        {
            Int64 key = -1;
            using (var tempDB = GetNewDBEntity())
            {
                key = ImportViewState(view, tempDB);
            }

            return key;
        }

        /// <summary>
        /// A key above 0 updates the stored view, and any other key adds a new row. Only
        /// LORRIRIA.Reports.DatasetViewState carries a dataset key; other view types are stored with
        /// none.
        /// </summary>
        private static Int64 ImportViewState(ViewStateBase view, MTDBEntities tempDB)
        {
            var data = SerializerHelper.SerializeToDB(view);

            long? dbKey;
            // Only this view type has a dataset, and its key becomes the row's DatasetID.
            var datasetView = view as LORRIRIA.Reports.DatasetViewState;
            if (datasetView != null)
            {
                dbKey = ((IHaveDatabaseKey)datasetView.Dataset).DatabaseKey;
            }
            else
            {
                dbKey = null;
            }

            //Means we're updating the value
            if (view.DatabaseKey > 0)
            {
                var query1 = tempDB.DatasetViewStates.Include("Annotations");
                var datasetViewState = query1.First(rse => rse.DatasetViewID == view.DatabaseKey);
                datasetViewState.Title = view.Title;
                datasetViewState.Data = data;

                //update any annotations inside the viewstates
                UpdateAnnotations(datasetViewState, view);

                // Changing which dataset a stored view belongs to is refused. The throw comes
                // before SaveChanges, so nothing is committed by this call.
                if (datasetViewState.DatasetID != dbKey)
                {
                    throw new ArgumentException(ExceptionsRes.DatasetHasChangedForDatasetViewState);
                }
                tempDB.SaveChanges();
            }
            //This has to be a new ViewState, add it to the database
            else
            {
                // New rows carry their annotations, linked to the new view, and are saved
                // together.
                var newView = new DatasetViewState
                {
                    Data = data,
                    Title = view.Title,
                    DatasetID = dbKey
                };
                //stow away any annotations
                foreach (var annotation in view.Annotations.Values)
                {
                    newView.Annotations.Add(new Annotation
                    {
                        DatasetViewState = newView,
                        AnnotationText = annotation.AnnotationText,
                        DS_Index = annotation.Index
                    });
                }
                tempDB.DatasetViewStates.AddObject(newView);
                tempDB.SaveChanges();
                // The key generated by the store is copied back so the next import updates this
                // row.
                view.DatabaseKey = newView.DatasetViewID;
            }
            return view.DatabaseKey;
        }
        #endregion

        /// <summary>
        /// Writes each dataset's raw data to its own file in exportDir. The file name adds the
        /// dataset key and the current file time, so exports do not overwrite earlier ones.
        /// </summary>
        public static void MassExport(String exportDir)
        {
            using (var tempDB = GetNewDBEntity())
            {
                foreach (var current in tempDB.Datasets)
                {
                    // The name is the device ID, the dataset key and the current file time joined
                    // by dashes, with a .mad extension.
                    File.WriteAllBytes(exportDir + @"\" + current.User_DeviceID + "-" + current.DatasetID + "-" + DateTime.Now.ToFileTime().ToString() + ".mad", current.Data.Data);
                }
            }
        }
    }
}
