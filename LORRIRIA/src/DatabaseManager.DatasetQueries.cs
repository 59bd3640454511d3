/*
 * Loads stored datasets back as VelleNix datasets and answers lookups about them. GetDatasetByID
 * deserializes the saved blob and folds in any buffered RealTimePoints rows. It then deletes those
 * rows and writes the merged result back through DBImportDataset before returning it. GetDatasets
 * collects matching IDs in one context and loads each one later through GetDatasetByID.
 * GetReferencedReports finds reports whose collection links to a dataset outside the recycle bin,
 * and CheckForDuplicateDataset matches stored rows by serial, device type, start time and reading
 * count. Each method opens its own short-lived context from GetNewDBEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;
using Dataset = LORRIRIA.Database.Dataset;
using Report = LORRIRIA.Database.Report;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        #region Datasets

        /// <summary>
        /// Retrieves the full dataset, merging any buffered real-time points into it.
        /// </summary>
        /// <param name="datasetID"></param>
        /// <returns>The populated dataset, or null if it is missing or in the recycle bin</returns>
        internal static VelleNix.Dataset GetDatasetByID(Int64 datasetID)
        {
            // Declared outside the using block so its key can still be set after the context is
            // disposed.
            VelleNix.Dataset result;
            using (var tempDB = GetNewDBEntity())
            {
                // Both navigation properties are eager-loaded so the buffered points and the blob
                // come back with the row. Rows in the recycle directory are filtered out, so a
                // dataset in the bin returns null just like a missing one.
                var query1 = from n in tempDB.Datasets.Include("RealTimePoints").Include("Data") where n.DirectoryID != RecycleDSDirectory.DirectoryID select n;
                var storedDataset = query1.FirstOrDefault(n => n.DatasetID == datasetID);

                if (storedDataset == null)
                {
                    return null;
                }
                // The stored blob deserializes to a DatasetHelper, which builds the full dataset
                // with its readings.
                var deserializedObject = SerializerHelper.DeserializeFromDB(storedDataset.Data.Data);
                result = ((DatasetHelper)deserializedObject).GetPopulatedDataset();
                // Copied to an array so the deletions below do not change the collection being
                // walked.
                var queryArrayPreQueried = storedDataset.RealTimePoints.ToArray();
                if (queryArrayPreQueried.Length != 0)
                {
                    foreach (var point in queryArrayPreQueried)
                    {
                        // Each point holds one serialized Device.ReadingValue, and it is added to
                        // the in-memory dataset.
                        var reading = (Device.ReadingValue)SerializerHelper.DeserializeFromDB(point.Data);
                        result.AddReading(reading);
                    }
                    // The points are deleted only after every reading has been merged, because the
                    // merged blob written below replaces them.
                    foreach (var point in queryArrayPreQueried)
                    {
                        tempDB.DeleteObject(point);
                    }
                    // The row's reading count, blob and end time are rewritten so the stored row
                    // matches the merged dataset.
                    storedDataset.Readings = result.Readings.Count;
                    storedDataset.Data.Data = SerializerHelper.SerializeToDB(result);
                    storedDataset.EndTime = result.EndTime.ToUTCBinary();
                    ((IHaveDatabaseKey)result).DatabaseKey = storedDataset.DatasetID;
                    // The key set just above makes DBImportDataset take its update branch, which
                    // looks the row up by key, instead of inserting a new row.
                    DBImportDataset(result, tempDB, null);
                    tempDB.SaveChanges();
                }
            }
            ((IHaveDatabaseKey)result).DatabaseKey = datasetID;
            // The key is set again here so the caller gets the requested ID whether or not any
            // points were merged.
            return result;
        }

        public static IEnumerable<Report> GetReferencedReports(Dataset dataset)
        {
            // Declared outside the try so the finally block can dispose it.
            MTDBEntities tempDB = null;
            var lockObject = DatabaseManager.dbLock;
            IEnumerable<Report> result = null;
            lock (lockObject)
            {
                try
                {
                    tempDB = GetNewDBEntity();

                    // The caller's detached dataset is attached to this context, but only its
                    // DatasetID feeds the query.
                    tempDB.Datasets.Attach(dataset);
                    var id = dataset.DatasetID;
                    // A report matches when any view state in its collection points at this
                    // dataset and that dataset is not in the recycle bin.
                    var query = from rse in tempDB.Reports
                                where rse.Collection.DatasetViewStates
                                    .Where(r => r.Dataset.DirectoryID != RecycleDSDirectory.DirectoryID)
                                    .Select(r => r.Dataset.DatasetID)
                                    .Contains(id)
                                select rse;
                    // Materialized here because a deferred query would run against a context that
                    // is already disposed.
                    result = query.ToArray();
                }
                finally
                {
                    if (tempDB != null)
                    {
                        tempDB.Dispose();
                    }
                }
            }
            return result;
        }

        public static bool CheckForDuplicateDataset(Device device)
        {
            // Forwards the device's triggered-data flag and always passes isRealtime as false.
            return CheckForDuplicateDataset(device.Name, device.SerialNumber, device.StartDate, device.Readings, device.Features.TriggerFeatures.TriggeredData, false);
        }

        public static bool CheckForDuplicateDataset(string deviceType, string serial, DateTime startDate, int readings, bool triggeredData, bool isRealtime = false)
        {
            var isDuplicate = false;
            using (var tempDB = GetNewDBEntity())
            {
                // Only serial and device type are filtered in the database. Start time and counts
                // are checked row by row below.
                var query = tempDB.Datasets.Where(n => n.Serial.Equals(serial) && n.DeviceType.Equals(deviceType));
                foreach (var set in query)
                {
                    // The stored start reads back as UTC, so the caller's start date is turned into
                    // UTC before the ticks are compared.
                    isDuplicate = set.StartTime.FromUTCBinary().Ticks == startDate.ToUniversalTime().Ticks
                        && (triggeredData || set.Readings >= readings && set.IsRealtime == isRealtime);
                    // After the start ticks match, triggered data counts as a duplicate regardless
                    // of counts. Otherwise the stored row needs at least as many readings and the
                    // same realtime flag. For example, stored 500 against incoming 480 is a
                    // duplicate, but against incoming 520 it is not.
                    if (isDuplicate)
                    {
                        // The first matching row settles the answer.
                        break;
                    }
                }
            }
            return isDuplicate;
        }

        public static IEnumerable<VelleNix.Dataset> GetDatasets(string serial, DateTime earliestTimestamp, long datasetIdToExclude)
        {
            IEnumerable<long> ids = null;
            // Converted once to the stored binary form so the query compares like with like.
            var earliestTimestampBinary = earliestTimestamp.ToUTCBinary();
            using (var tempDB = GetNewDBEntity())
            {
                IQueryable<Dataset> query = tempDB.Datasets.Include("Data")
                    .Where(set => set.Serial.Equals(serial) && set.StartTime >= earliestTimestampBinary);
                // Any negative key, such as -1, excludes nothing.
                if (datasetIdToExclude > -1)
                {
                    query = query.Where(set => set.DatasetID != datasetIdToExclude);
                }
                // Only the IDs are read while this context is open.
                ids = query.Select(set => set.DatasetID).ToArray();
            }
            // The Select is deferred, so each GetDatasetByID call runs when the caller enumerates
            // and opens its own context. IDs whose dataset is in the recycle bin yield null
            // entries, and enumerating twice loads everything twice.
            return ids.Select(id => GetDatasetByID(id));
        }

        #endregion Datasets
    }
}
