/*
 * Deletes and searches datasets and reports, reads and writes view-state annotations, and keeps
 * credential and usage values in the Properties table. DBDeleteDataset is the shared helper: it
 * removes a dataset with its channels, view states and buffered points from the caller's context
 * and audits the removal. DeleteDataset wraps it in dbLock and a save. RefreshObjects and
 * RefreshDir reload detached entities from the store, and RefreshDir returns at once while isBusy
 * is set. The credential methods match rows whose name is a prefix from StringResolver followed by
 * the user name, and the usage methods keep one row under another resolved key.
 */
using VelleNix;
using LORRIRIA.Database;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Threading;
using Annotation = LORRIRIA.Database.Annotation;
using Dataset = LORRIRIA.Database.Dataset;
using DatasetViewState = LORRIRIA.Database.DatasetViewState;
using Directory = LORRIRIA.Database.Directory;
using Property = LORRIRIA.Database.Property;
using Report = LORRIRIA.Database.Report;

namespace LORRIRIA
{
    internal static partial class DatabaseManager
    {
        #region Datasets

        private static void DBDeleteDataset(Dataset dataset, MTDBEntities tempDB)
        {
            var set = dataset;
            // The matching entry is also dropped from RealtimeAlarming's in-memory list so the
            // list no longer refers to the deleted row.
            var realtimeDataset = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(rse => ((IHaveDatabaseKey)rse.Dataset).DatabaseKey == set.DatasetID);

            if (realtimeDataset != null)
            {
                RealtimeAlarming.RealtimeDatasets.Remove(realtimeDataset);
            }

            // The related collections are copied to arrays before deleting, because each
            // DeleteObject removes the entity from the navigation collection.
            var channels = set.Channels.ToArray();

            for (var i = 0; i < channels.Length; i++)
            {
                tempDB.Channels.DeleteObject(channels[i]);
            }

            var viewStates = set.DatasetViewStates.ToArray();

            for (var i = 0; i < viewStates.Length; i++)
            {
                tempDB.DatasetViewStates.DeleteObject(viewStates[i]);
            }

            // Buffered points are found by DatasetID with a direct query rather than through a
            // navigation property.
            var query1 = from rtp in tempDB.RealTimePoints where rtp.DatasetID == set.DatasetID select rtp;
            var realTimePoints = query1.ToArray();

            if (realTimePoints.Length > 0)
            {
                for (var i = 0; i < realTimePoints.Length; i++)
                {
                    tempDB.DeleteObject(realTimePoints[i]);
                }
            }
            // Deleting the dataset and its Data row only marks them in this context. Nothing is
            // written until the caller calls SaveChanges.
            tempDB.Datasets.DeleteObject(set);
            // The separate data row is deleted only when the Data reference is not null.
            if (set.Data != null)
            {
                tempDB.Dataset_Data.DeleteObject(set.Data);
            }

            // The audit text is built from the dataset before any save, while its fields are still
            // readable.
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.DeletedDatasetFormat, DatabaseExtensions.GetFullString(set)));
        }

        public static void DeleteDataset(Dataset dataset)
        {
            var lockObject = DatabaseManager.dbLock;
            var lockTaken = false;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                using (var tempDB = GetNewDBEntity())
                {
                    // The caller's detached dataset is attached so the helper can load its related
                    // rows in this context.
                    tempDB.Attach(dataset);
                    DBDeleteDataset(dataset, tempDB);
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

        public static IEnumerable<Dataset> DSSearchWhere(System.Linq.Expressions.Expression<System.Func<Dataset, bool>> predicate)
        {
            IEnumerable<Dataset> result = null;
            using (var tempDB = GetNewDBEntity())
            {
                // The predicate is translated to a store query. ToArray materializes the results
                // before the context is disposed, and view states come back included.
                result = tempDB.Datasets.Include("DatasetViewStates").Where(predicate).ToArray();
            }
            return result;
        }

        #endregion Datasets
        #region GetRaw

        public static IEnumerable<Report> RPTSearchWhere(System.Linq.Expressions.Expression<System.Func<Report, bool>> predicate)
        {
            IEnumerable<Report> result = null;
            using (var tempDB = GetNewDBEntity())
            {
                // Each report comes back with its collection and that collection's view states
                // loaded.
                result = tempDB.Reports.Include("Collection.DatasetViewStates").Where(predicate).ToArray();
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Makes a copy of the value through a DataContractSerializer round trip, so the copy
        /// belongs to no context. The value's type must be serializable by that serializer.
        /// </summary>
        private static Object Detach(Object value)
        {
            if (value == null)
            {
                return null;
            }
            using (System.IO.MemoryStream serializationStream = new System.IO.MemoryStream())
            {
                var serializer = new System.Runtime.Serialization.DataContractSerializer(value.GetType());
                serializer.WriteObject(serializationStream, value);
                // Rewound so the read starts at the first byte that was written.
                serializationStream.Position = 0L;
                return serializer.ReadObject(serializationStream);
            }
        }

        internal static void RefreshObjects(IEnumerable<IEntityWithKey> entities)
        {
            var lockObject = DatabaseManager.dbLock;
            var lockTaken = false;
            // isBusy makes RefreshDir return early while this refresh is running.
            isBusy = true;
            try
            {
                // Any exception raised in the try block is discarded, so callers get no sign that
                // the refresh failed.
                Monitor.Enter(lockObject, ref lockTaken);
                using (var tempDB = GetNewDBEntity())
                {
                    foreach (var entityWithKey in entities)
                    {
                        (entityWithKey as IEntityWithChangeTracker).SetChangeTracker(null);
                        // The tracker is cleared so entities from another context can be attached
                        // here.
                        tempDB.Attach(entityWithKey);
                    }
                    // StoreWins overwrites every local value with the stored one.
                    tempDB.Refresh(RefreshMode.StoreWins, entities);
                }
            }
            catch
            {
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
            isBusy = false;
        }

        internal static Directory RefreshDir(Directory folder)
        {
            // While a refresh or populate is running, the folder is returned as it is.
            if (isBusy)
            {
                return folder;
            }
            var lockObject = DatabaseManager.dbLock;
            var lockTaken = false;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                using (var tempDB = GetNewDBEntity())
                {
                    tempDB.Directories.Attach(folder);
                    // Loads the child folders, then the datasets or reports, depending on the
                    // folder's type.
                    folder.Children.Load();
                    if (folder is DSDirectory)
                    {
                        var dsdirectory = folder as DSDirectory;
                        dsdirectory.Datasets.Load();
                        foreach (var set in dsdirectory.Datasets)
                        {
                            // Each loaded item is attached before the refresh below overwrites it
                            // with the stored values.
                            tempDB.Attach(set);
                        }
                        tempDB.Refresh(RefreshMode.StoreWins, dsdirectory.Datasets);
                    }
                    else if (folder is RPTDirectory)
                    {
                        var rptdirectory = folder as RPTDirectory;
                        rptdirectory.Reports.Load();
                        foreach (var report in rptdirectory.Reports)
                        {
                            tempDB.Attach(report);
                        }
                        tempDB.Refresh(RefreshMode.StoreWins, rptdirectory.Reports);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
            return folder;
        }

        internal static VSAnnotation GetAnnotation(ViewStateBase state, Int32 index)
        {
            MTDBEntities tempDB = null;
            VSAnnotation result = null;
            try
            {
                tempDB = GetNewDBEntity();
                // Finds the annotation by view-state key and reading index. The result is null
                // when there is no row.
                var query = tempDB.Annotations.Where(rse => rse.DSVS_ID == state.DatabaseKey && rse.DS_Index == (long)index);
                var annotation = query.FirstOrDefault();
                if (annotation != null)
                {
                    result = new VSAnnotation((Int32)annotation.DS_Index, annotation.AnnotationText);
                }
            }
            finally
            {
                if (tempDB != null)
                {
                    tempDB.Dispose();
                }
            }
            return result;
        }

        internal static void ImportAnnotation(VSAnnotation annotation, ViewStateBase viewState)
        {
            using (var tempDB = GetNewDBEntity())
            {
                // A new row is added on every call, without checking for an existing row at the
                // same index.
                var item = new Annotation
                {
                    AnnotationText = annotation.AnnotationText,
                    DS_Index = annotation.Index,
                    DSVS_ID = viewState.DatabaseKey
                };
                tempDB.Annotations.AddObject(item);
                tempDB.SaveChanges();
            }
        }

        /// <summary>
        /// Brings the stored annotations into line with the view's dictionary without saving. For
        /// stored {1,2} and view {2,3}, index 3 is added, index 2 gets new text if it differs, and
        /// index 1 is removed.
        /// </summary>
        private static void UpdateAnnotations(DatasetViewState datasetViewState, ViewStateBase viewState)
        {
            foreach (var r in viewState.Annotations.Values)
            {
                var firstOrDefault = datasetViewState.Annotations.FirstOrDefault(m => m.DS_Index == r.Index);
                if (firstOrDefault == null)
                {
                    datasetViewState.Annotations.Add(new Annotation
                    {
                        DatasetViewState = datasetViewState,
                        AnnotationText = r.AnnotationText,
                        DS_Index = r.Index
                    });
                }
                else if (firstOrDefault.AnnotationText != r.AnnotationText)
                {
                    firstOrDefault.AnnotationText = r.AnnotationText;
                }
            }

            // Rows to remove are gathered first, because removing them while walking the
            // collection would change it.
            var toRemove = new List<Annotation>();
            foreach (var n in datasetViewState.Annotations)
            {
                if (!viewState.Annotations.ContainsKey((int)n.DS_Index))
                    toRemove.Add(n);
            }

            foreach (var mu in toRemove)
            {
                datasetViewState.Annotations.Remove(mu);
            }
        }

        /// <summary>
        /// Stores an admin credential unless the same pair is already stored.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="hashedPassword"></param>
        internal static void AddSecureAdminPass(String username, String hashedPassword)
        {
            using (var tempDB = GetNewDBEntity())
            {
                // Every Properties row is loaded and tested in memory.
                if (!tempDB.Properties.ToArray().Any(n => n.PropertyName.Equals(username, StringComparison.InvariantCultureIgnoreCase)
                                                        && n.PropertyValue.Equals(hashedPassword)))
                {
                    // The stored name is the resolved prefix followed by the user name.
                    var addobj = new Property
                    {
                        PropertyName = StringResolver.GetString(1311444325) + username,
                        PropertyValue = hashedPassword
                    };
                    tempDB.Properties.AddObject(addobj);
                    tempDB.SaveChanges();
                }
            }
        }

        /// <summary>
        /// checks if any admin credentials are stored.
        /// returns true if found, false otherwise
        /// </summary>
        /// <returns></returns>
        internal static bool CheckIfAdminCredentialsExist()
        {
            // Any property name containing the resolved prefix counts.
            var prefix = StringResolver.GetString(1311444325);
            using (var tempDB = GetNewDBEntity())
            {
                return tempDB.Properties.ToArray().Any(n => n.PropertyName.Contains(prefix));
            }
        }

        internal static bool CheckIfSecureCredentialsExist(string username, string password)
        {
            var prefix = StringResolver.GetString(1311444325);
            using (var tempDB = GetNewDBEntity())
            {
                // Matches the exact prefixed name and the exact value. String.Equals here is
                // ordinal, so case must match.
                return tempDB.Properties.ToArray().Any(n => n.PropertyName.Equals(prefix + username)
                                                            && n.PropertyValue.Equals(password));
            }
        }

        /// <summary>
        /// checks if the given password exists in the database (trys to
        /// verify that the login credentials are correct)
        /// </summary>
        /// <param name="pass"></param>
        /// <returns></returns>
        internal static bool VerifySecurePass(String pass)
        {
            using (var tempDB = GetNewDBEntity())
            {
                // Matches the value against stored admin credentials only.
                var prefix = StringResolver.GetString(1311444325);
                return tempDB.Properties.ToArray().Any(n => n.PropertyName.StartsWith(prefix) && n.PropertyValue.Equals(pass));
            }
        }

        /// <summary>
        /// Replaces the password of a stored admin credential.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="qPassOld"></param>
        /// <param name="qPassNew"></param>
        internal static void UpdateSecureAdminPass(string username, string qPassOld, String qPassNew)
        {
            var prefix = StringResolver.GetString(1311444325);
            using (var tempDB = GetNewDBEntity())
            {
                // The row changes only when the old value matches exactly. Otherwise the call does
                // nothing.
                var updateObj = tempDB.Properties.ToArray().FirstOrDefault(n => n.PropertyName.Equals(prefix + username)
                                                                              && n.PropertyValue.Equals(qPassOld));

                if (updateObj != null)
                {
                    //change the credentials to the new password.
                    updateObj.PropertyValue = qPassNew;
                    tempDB.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes a stored admin credential.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pass"></param>
        internal static void DeleteSecureAdminPass(String username, String pass)
        {
            var prefix = StringResolver.GetString(1311444325);
            using (var tempDB = GetNewDBEntity())
            {
                // The row is deleted only when both the name and the value match exactly.
                var deleteObj = tempDB.Properties.ToArray().FirstOrDefault(n => n.PropertyName.Equals(prefix + username)
                                                                              && n.PropertyValue.Equals(pass));

                if (deleteObj != null)
                {
                    //delete the credential from the database.
                    tempDB.DeleteObject(deleteObj);
                    tempDB.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Saves the disk Usage and timestamp time into the database.
        /// </summary>
        /// <param name="qBytes"></param>
        public static void SaveUsageStatistics(String qBytes)
        {
            var key = StringResolver.GetString(1311443827);

            using (var tempDB = GetNewDBEntity())
            {
                // One row under a resolved key holds the usage string.
                var property = tempDB.Properties.FirstOrDefault(n => n.PropertyName == key);

                // The row is created on first save and reused after that.
                if (property == null)
                {
                    property = new Property
                    {
                        PropertyName = key
                    };
                    tempDB.Properties.AddObject(property);
                }
                property.PropertyValue = qBytes;
                tempDB.SaveChanges();
            }
        }

        /// <summary>
        /// Obtains the disk Usage and timestamp time from the database.
        /// </summary>
        /// <returns>the disk usage and timestamp string, can be null.</returns>
        public static String LoadUsageStatistics()
        {
            var key = StringResolver.GetString(1311443827);

            using (var tempDB = GetNewDBEntity())
            {
                // Returns null when no usage has been saved yet.
                var property = tempDB.Properties.FirstOrDefault(n => n.PropertyName == key);

                if (property != null)
                {
                    return property.PropertyValue;
                }
            }
            return null;
        }
    }
}
