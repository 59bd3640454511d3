/*
 * Downloads a dataset from each device and imports it into the configured database folder, writing
 * an audit entry after the download and another after the import. The base class calls the
 * per-device Execute for each distinct device. The folder name is the only setting, and it is
 * carried through property-change notification, cloning and serialization under a single key.
 */
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public partial class DownloadDeviceWorkFlowAction : MultipleDeviceWorkFlowAction, ISerializable
    {
        private const string DatabaseFolderPropertyString = "DatabaseFolder";

        private string _databaseFolder;

        /// <summary>
        /// Runs the parameterless constructor first, then restores the folder by scanning for its
        /// key, so data without that key leaves the folder unset.
        /// </summary>
        private DownloadDeviceWorkFlowAction(SerializationInfo info, StreamingContext context)
            : this()
        {
            foreach (var entry in info)
            {
                if (entry.Name == DatabaseFolderPropertyString)
                {
                    DatabaseFolder = info.GetString(entry.Name);
                }
            }
        }

        public override String Name
        {
            get { return WorkflowsRes.DownloadActionName; }
        }

        /// <summary>
        /// Name of the database folder
        /// </summary>
        public string DatabaseFolder
        {
            get { return _databaseFolder; }
            set
            {
                // Assigning an equal value raises no change notification.
                if (Equals(_databaseFolder, value))
                {
                    return;
                }
                _databaseFolder = value;
                OnPropertyChanged(DatabaseFolderPropertyString);
            }
        }

        protected override void Execute(VelleNix.Device d, WorkFlow workflow)
        {
            // Data already imported fails the device before any download, and the base class
            // records that exception for this device.
            if (d.CheckForDuplicateDataset())
            {
                throw new ArgumentException(string.Format(WorkflowsRes.DataPreviouslyImportedFormat, d.SerialNumber, d.ID));
            }

            d.WaitUntilNotBusy();

            var dataset = d.Download();

            DSDirectory folder = DatabaseFolder.GetDatasetFolder();
            // If the folder name resolves to no folder, the downloaded dataset is not counted,
            // audited or imported, and no error is raised.
            if (folder != null)
            {
                StatisticsManager.UsageStats.AppendDownloadStatistics(dataset);

                var auditMessage = string.Format(AuditTrailRes.DownloadedDataFromDeviceFormat, d.SerialNumber, d.ID);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, auditMessage));

                // Import sits between the two audit entries, so a failing import leaves only the
                // download entry in the trail.
                dataset.ImportDataset(folder);

                auditMessage = string.Format(AuditTrailRes.ImportedDataForDeviceFormat, d.SerialNumber, d.ID);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, auditMessage));
            }
        }

        public override WorkFlowAction Clone()
        {
            var clone = new DownloadDeviceWorkFlowAction();
            clone.DatabaseFolder = DatabaseFolder;
            return clone;
        }

        /// <summary>
        /// Stores the folder under the same key that the deserialization constructor looks for.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }
    }
}
