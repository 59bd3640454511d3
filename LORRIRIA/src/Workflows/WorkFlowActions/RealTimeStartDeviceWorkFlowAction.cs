/*
 * Starts the result's devices in real-time mode and records the folder their readings are saved
 * to. Execute first replaces each device's entry in RealtimeAlarming.InitialSaveLocations with a
 * pair linking it to DatabaseFolder. It then has the primary window process the devices on the UI
 * factory and blocks until that finishes. Only then does it call the base Execute with the same
 * result. DatabaseFolder is the only state this action adds, and it survives both Clone and
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using VelleNix;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using MTCommon.Extensions;
using System.Linq;
using System.Windows;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    /// <summary>
    /// Represents a <see cref="WorkFlowAction" /> that starts a <see cref="Device" /> in real time mode.
    /// </summary>
    [Serializable]
    public partial class RealTimeStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        #region Constants
        /// <summary>
        /// The GetObjectData method, the serialization constructor and the change notification all
        /// share this key, so renaming it stops stored actions from reading their folder back.
        /// </summary>
        private const string DatabaseFolderPropertyString = "DatabaseFolder";
        #endregion

        #region Data
        private string _databaseFolder;
        #endregion

        #region Construction
        /// <summary>
        /// Runs the parameterless constructor first, then scans every stored entry and keeps only
        /// the folder key. If that key is absent, DatabaseFolder keeps its default.
        /// </summary>
        private RealTimeStartDeviceWorkFlowAction(SerializationInfo info, StreamingContext context)
            : this()
        {
            foreach (var serialized in info)
            {
                if (serialized.Name == DatabaseFolderPropertyString)
                {
                    DatabaseFolder = info.GetString(serialized.Name);
                }
            }
        }
        #endregion

        #region Properties
        /// <inheritdoc />
        public override string Name => WorkflowsRes.RealTimeActionName;

        /// <summary>
        /// Gets or sets the database folder.
        /// </summary>
        public string DatabaseFolder
        {
            get { return _databaseFolder; }
            set
            {
                // Assigning the current value raises no change notification.
                if (Equals(_databaseFolder, value)) return;
                _databaseFolder = value;
                OnPropertyChanged(DatabaseFolderPropertyString);
            }
        }
        #endregion

        /// <inheritdoc />
        public override void Execute(WorkFlowExecutionResult result)
        {
            var devices = result.DistinctDevices;
            string saveFolder = DatabaseFolder;

            // Map save locations and remove anything that is currently saving in RT.
            var saveLocations = RealtimeAlarming.InitialSaveLocations;
            // ToArray snapshots the matches, so removing items does not alter the sequence being
            // enumerated. Removing before adding leaves one pair per device.
            foreach (var removePair in saveLocations.Where(s => devices.Any(d => d.Equals(s.Device))).ToArray())
            {
                saveLocations.Remove(removePair);
            }

            // Add new devices with save folder.
            foreach (var device in devices)
            {
                // Every device gets the same folder, which is null if DatabaseFolder was never
                // set.
                var saveFolderPair = new RealTimeDeviceSaveFolderPair(device, saveFolder);
                saveLocations.Add(saveFolderPair);
            }

            // Wait blocks this thread until the window has processed the devices, so the base
            // Execute runs only after that.
            UITaskFactoryHelper.UIFactory.StartNew(() =>
                ((App)Application.Current).PrimaryWindow.ProcessRealTimeDevices(devices, null, DateTimeExtensions.MinValueUTC)).Wait();

            base.Execute(result);
        }
        #region Methods
        /// <inheritdoc />
        protected override void Execute(Device device, WorkFlow workflow)
        {
            device.WaitUntilNotBusy();
            // Math.Max sets a floor of 1. If Seconds is 0, the rate becomes 1, so StartRealtime is
            // never passed less than 1.
            int readingRate = (int)Math.Max(device.ReadingRate.Seconds, 1d);
            device.StartRealtime(readingRate);
            // Unlike the other start action, this entry also receives the current local time as a
            // third argument.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StartedDeviceInRealTimeFormat), device.SerialNumber, device.ID, DateTime.Now.ToString()));
            StatisticsManager.UsageStats.AppendStartStatistics(device, UsageStatistics.UsageStatistics.StartType.RealTimeStart);
        }
        /// <inheritdoc />
        public override WorkFlowAction Clone()
        {
            // Copies DatabaseFolder so the clone saves to the same place.
            RealTimeStartDeviceWorkFlowAction clone = new RealTimeStartDeviceWorkFlowAction { DatabaseFolder = DatabaseFolder };
            return clone;
        }
        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then the folder under the shared key.
            base.GetObjectData(info, context);
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }
        #endregion
    }
}
