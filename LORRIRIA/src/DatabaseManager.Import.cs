/*
 * Writes reports and datasets into the database. ImportReport serializes an MTReport and either
 * inserts a new Report row or updates the stored one field by field, auditing comment and title
 * changes. DBImportDataset is the shared helper: it updates an existing dataset by key, or inserts
 * a new one unless an identical data blob is already stored. ImportDataset wraps that helper in
 * dbLock and a fresh context, while UpdateRealtimeDatasetPoints and UpdateRealtimeDataset refresh
 * a stored realtime dataset. GetDownloadedDataFromDevice finds the latest download whose start
 * lies within five minutes of a device's start date.
 */
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Threading;
using Dataset = LORRIRIA.Database.Dataset;
using Report = LORRIRIA.Database.Report;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        #region MTReports

        internal static long ImportReport(MTReport report)
        {
            // Files the report under the hidden report root.
            return ImportReport(report, RPTRoot);
        }

        internal static long ImportReport(MTReport report, RPTDirectory directory)
        {
            // A null directory falls back to the hidden report root.
            if (directory == null)
            {
                directory = RPTRoot;
            }
            // Serialized before the lock is taken, so the blob is ready once inside.
            var value = SerializerHelper.SerializeToDB(report);

            var lockObject = DatabaseManager.dbLock;
            var lockTaken = false;
            try
            {
                // Passing lockTaken by ref lets the finally block exit the monitor only when it
                // was actually entered.
                Monitor.Enter(lockObject, ref lockTaken);
                using (var tempDB = GetNewDBEntity())
                {
                    // Attaching the directory lets the new Report point at the existing row
                    // instead of adding the directory as a new one.
                    tempDB.Directories.Attach(directory);
                    // A key of zero or below means this report has never been stored.
                    if (report.DatabaseKey <= 0)
                    {
                        var newReport = new Report
                        {
                            Comment = report.Comment,
                            Created = report.CreatedDate.ToUTCBinary(),
                            Modified = report.ModifiedDate.ToUTCBinary(),
                            CreateUser = report.CreationUser,
                            ModifiedUser = report.LastModifiedUser,
                            Title = report.Title,
                            Type = (int)report.Type,
                            Directory = directory,
                            Data = new Report_Data
                            {
                                Data = value
                            },
                            Signatures = Signature.Serialize(report.SignedUser)
                        };
                        if (report.Children != null)
                        {
                            // The report's Children object carries the key of a stored Collection.
                            // First throws if no collection has that key.
                            var dbKey = ((IHaveDatabaseKey)report.Children).DatabaseKey;
                            var collection = tempDB.Collections.First(rc => rc.CollectionID == dbKey);
                            newReport.Collection = collection;
                            tempDB.Reports.AddObject(newReport);
                        }
                        // ReportID is generated by the store and is only known after this save.
                        tempDB.SaveChanges();
                        // Copying the new ID back means the next import of the same report takes
                        // the update branch.
                        report.DatabaseKey = newReport.ReportID;
                    }
                    else
                    {
                        // Looks up the row tracked in this context by the report's existing key.
                        var mtreport = tempDB.Reports.FirstOrDefault(rse => rse.ReportID == report.DatabaseKey);

                        if (report.Children != null)
                        {
                            var dbKey = ((IHaveDatabaseKey)report.Children).DatabaseKey;
                            var collection = tempDB.Collections.First(rc => rc.CollectionID == dbKey);

                            mtreport.Collection = collection;
                        }
                        // Only a real change to the comment writes an audit entry.
                        if (mtreport.Comment != report.Comment)
                        {
                            mtreport.Comment = report.Comment;
                            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.ChangedReportCommentFormat, report.Title));
                        }
                        // The audit entry is written before the assignment so the old title is
                        // still readable from the row.
                        if (mtreport.Title != report.Title)
                        {
                            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.ChangedReportTitleFormat, mtreport.Title, report.Title));
                            mtreport.Title = report.Title;
                        }
                        // Compared in the stored binary form, so equal instants cause no write.
                        if (mtreport.Modified != report.ModifiedDate.ToUTCBinary())
                        {
                            mtreport.Modified = report.ModifiedDate.ToUTCBinary();
                        }
                        if (mtreport.ModifiedUser != report.LastModifiedUser)
                        {
                            mtreport.ModifiedUser = report.LastModifiedUser;
                        }
                        if (mtreport.Signatures != Signature.Serialize(report.SignedUser))
                        {
                            mtreport.Signatures = Signature.Serialize(report.SignedUser);
                        }
                        // The data blob is replaced on every update, even when none of the fields
                        // above changed.
                        mtreport.Data = new Report_Data
                        {
                            Data = value
                        };
                        tempDB.SaveChanges();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
            // Returns the new ID after an insert, or the existing key after an update.
            return report.DatabaseKey;
        }
        #endregion

        #region Datasets

        /// <summary>
        /// Runs inside the caller's context. A key above 0 updates that row's readings and returns
        /// the same key. Otherwise the dataset becomes an entity and its blob is compared byte by
        /// byte with every stored blob. A match returns the existing ID without inserting anything
        /// and without setting the dataset's key. Only when nothing matches is the row added, saved
        /// and its new key written back.
        /// </summary>
        private static long DBImportDataset(VelleNix.Dataset dataset, MTDBEntities tempDB, DSDirectory directory = null)
        {
            long dbKey = ((IHaveDatabaseKey)dataset).DatabaseKey;

            if (dbKey > 0L)
            {
                // First throws if the key has no stored row.
                var query1 = from n in tempDB.Datasets.Include("Data") where n.DatasetID == dbKey select n;
                var storedDataset = query1.First();
                // The stored row and the in-memory dataset are handed to
                // DatabaseExtensions.UpdateReadings before saving.
                DatabaseExtensions.UpdateReadings(storedDataset, dataset);
                tempDB.SaveChanges();
                return dbKey;
            }

            // A null directory falls back to the hidden dataset root.
            if (directory == null)
            {
                directory = DSRoot;
            }
            var set = DatabaseExtensions.ToDatasetEntity(dataset);

            ((IEntityWithChangeTracker)directory).SetChangeTracker(null);
            // The directory's change tracker is cleared first so an entity tracked by another
            // context can be attached here.
            tempDB.Attach((IEntityWithKey)directory);
            long result = -1L;
            // This scan loads the blob of every stored dataset, so its cost grows with the size of
            // the database.
            foreach (var existing in tempDB.Datasets.Include("Data"))
            {
                if (CollectionHelpers.ByteArraySequenceEqual(existing.Data.Data, set.Data.Data))
                {
                    result = existing.DatasetID;
                    break;
                }
            }
            if (result > 0L)
            {
                return result;
            }

            set.Directory = directory;
            tempDB.Datasets.AddObject(set);
            tempDB.SaveChanges();
            ((IHaveDatabaseKey)dataset).DatabaseKey = set.DatasetID;
            // Reloading with StoreWins pulls any values the store set on save into the new entity.
            tempDB.Refresh(RefreshMode.StoreWins, set);
            return set.DatasetID;
        }

        /// <summary>
        /// Merges the buffered real-time points of a stored dataset into its saved data.
        /// </summary>
        /// <param name="dataset">Dataset to update</param>
        public static void UpdateRealtimeDatasetPoints(VelleNix.Dataset dataset)
        {
            // A key of 0 means the dataset was never stored, so there is nothing to update.
            var id = ((IHaveDatabaseKey)dataset).DatabaseKey;
            if (id == 0)
            {
                return;
            }
            using (var tempDB = GetNewDBEntity())
            {
                var query = tempDB.Datasets.Include("RealTimePoints").Include("Data");
                // Datasets in the recycle bin are excluded, so calls for them do nothing.
                var query1 = from q in query where q.DirectoryID != DatabaseManager.RecycleDSDirectory.DirectoryID select q;
                var dbDataset = query1.FirstOrDefault(rse => rse.DatasetID == id);

                if (dbDataset == null)
                    return;
                // The buffered rows are deleted and the caller's dataset is written in their place
                // as a whole. Their serialized readings are never read here.
                var queryArrayPreQueried = dbDataset.RealTimePoints.ToArray();
                if (queryArrayPreQueried.Length != 0)
                {
                    foreach (var rtp in queryArrayPreQueried)
                    {
                        tempDB.DeleteObject(rtp);
                    }
                    // The count, blob and end time are taken from the caller's dataset.
                    dbDataset.Readings = dataset.Readings.Count;
                    dbDataset.Data.Data = SerializerHelper.SerializeToDB(dataset);
                    dbDataset.EndTime = dataset.EndTime.ToUTCBinary();
                    ((IHaveDatabaseKey)dataset).DatabaseKey = dbDataset.DatasetID;
                    // With the key set, DBImportDataset takes its update branch rather than
                    // inserting a duplicate row.
                    DBImportDataset(dataset, tempDB, null);
                    tempDB.SaveChanges();
                }
            }
        }

        public static VelleNix.Dataset GetDownloadedDataFromDevice(Device device)
        {
            //Fetches the most recently downloaded Dataset that started within five minutes of the device's start date
            Dataset set;
            VelleNix.Dataset dataset = null;
            using (var tempDB = GetNewDBEntity())
            {
                var query = tempDB.Datasets.Include("RealTimePoints").Include("Data");
                // The serial is filtered in the database. AsEnumerable moves the time window and
                // ordering into memory, where FromUTCBinary can run. With a device start of 10:00,
                // a row starting at 10:04:30 is kept because 4.5 is under 5, but one at 10:05 is
                // dropped. The row with the latest DownloadTime wins.
                set = (from s in query
                       where s.Serial.Equals(device.SerialNumber)
                       select s)
                    .AsEnumerable()
                    .Where(s => Math.Abs((s.StartTime.FromUTCBinary() - device.StartDate.ToUniversalTime()).TotalMinutes) < 5)
                    .OrderByDescending(s => s.DownloadTime)
                    .FirstOrDefault();
            }
            // The context is already disposed here, so this relies on Data having been
            // eager-loaded in the query above.
            if (set != null)
            {
                // The blob becomes a DatasetHelper that builds the full dataset, and the row's ID
                // is copied onto it as its key.
                VelleNix.Dataset populatedDataset = ((DatasetHelper)SerializerHelper.DeserializeFromDB(set.Data.Data)).GetPopulatedDataset();
                ((IHaveDatabaseKey)populatedDataset).DatabaseKey = set.DatasetID;
                dataset = populatedDataset;
            }
            return dataset;
        }

        public static void UpdateRealtimeDataset(VelleNix.Dataset dataset)
        {
            using (var tempDB = GetNewDBEntity())
            {
                var dbKey = ((IHaveDatabaseKey)dataset).DatabaseKey;
                var preQuery = from n in tempDB.Datasets where n.DatasetID == dbKey select n;
                // First throws if the dataset's key has no stored row.
                var first = preQuery.First();

                DatabaseExtensions.UpdateReadings(first, dataset);
                // Stamps the row with the current UTC time as its download time.
                first.DownloadTime = DateTime.UtcNow.ToUTCBinary();
                tempDB.SaveChanges();
            }
        }

        public static long ImportDataset(VelleNix.Dataset dataset, DSDirectory directory = null)
        {
            var datasetKey = -1L;
            // The whole lookup-or-insert runs under dbLock and in one context.
            lock (dbLock)
            {
                using (var tempDB = GetNewDBEntity())
                {
                    // Returns the existing key, a matching row's ID or the new ID. The -1 above is
                    // always overwritten.
                    datasetKey = DBImportDataset(dataset, tempDB, directory);
                    tempDB.SaveChanges();
                }
            }
            return datasetKey;
        }
        #endregion Datasets
    }
}
