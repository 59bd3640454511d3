using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace LORRIRIA.Workflows.WorkFlowActions
{
    [Serializable]
    public partial class RealTimeStartDeviceWorkFlowAction : MultipleDeviceWorkFlowAction
    {
        #region Properties
        public override string Name
        {
            get
            {
                return WorkflowsRes.RealTimeActionName;
            }
        }

        /// <summary>
        /// Gets or sets the database folder in which to load the realtime data.
        /// </summary>
        public string DatabaseFolder
        {
            get { return _databaseFolder; }
            set
            {
                if (Equals(_databaseFolder, value)) return;
                _databaseFolder = value;
                OnPropertyChanged("DatabaseFolder");
            }
        }
        #endregion //Properties

        #region Fields
        private const string DatabaseFolderPropertyString = "DatabaseFolder";
        private string _databaseFolder;
        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RealTimeStartDeviceWorkFlowAction" /> class.
        /// </summary>
        /// <param name="info">Holds the serialized object data.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        private RealTimeStartDeviceWorkFlowAction(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Go through all the serialized information
            var infoEnumerator = info.GetEnumerator();
            while (infoEnumerator.MoveNext())
            {
                var infoValue = infoEnumerator.Current;
                if (infoValue.Name == DatabaseFolderPropertyString)
                {
                    // Only the database folder is read back; any other serialized entries are
                    // ignored.
                    DatabaseFolder = info.GetString(infoValue.Name);
                }
            }
        }
        #endregion //Constructors

        #region Methods
        /// <summary>
        /// Registers each device's save folder and adds the devices to the real-time table before
        /// the per-device start in the base Execute runs.
        /// </summary>
        public override void Execute(WorkFlowExecutionResult result)
        {
            IEnumerable<Device> devices = result.DistinctDevices;

            string saveFolderName = DatabaseFolder;

            // Ensure active realtime save folder names are cleared of any previous, duplicate name.
            // In the case of auto stop, the resulting realtime folder might be the same.
            foreach (var item in RealtimeAlarming.InitialSaveLocations.Where(r => devices.Any(dev => dev.Equals(r.Device))).ToArray())
            {
                RealtimeAlarming.InitialSaveLocations.Remove(item);
            }

            //Save the location of the file for each device for when they stop LaunchReport.cs
            foreach (var device in devices)
            {
                var deviceSaveFolderPair = new RealTimeDeviceSaveFolderPair(device, saveFolderName);
                RealtimeAlarming.InitialSaveLocations.Add(deviceSaveFolderPair);
            }

            //Process the devices to add them to the realtime data table
            UITaskFactoryHelper.UIFactory.StartNew(() =>
            {
                MainWindow win = (Application.Current as App).PrimaryWindow;
                win.ProcessRealTimeDevices(devices, null, DateTimeExtensions.MinValueUTC);
            }).Wait();
            base.Execute(result);
        }

        protected override void Execute(Device device, WorkFlow workflow)
        {
            device.WaitUntilNotBusy();

            // Uses only the Seconds component of the reading rate, with a floor of 1, so a rate of
            // 0 s still starts at 1.
            int seconds = (int)Math.Max(device.ReadingRate.Seconds, 1);
            device.StartRealtime(seconds);

            var startTime = DateTime.Now;
            // The outer format takes the serial number, the ID and the start time.
            Secure.WriteToAuditTrail(string.Format(string.Format(AuditTrailRes.WorkflowPerformedActionFormat, workflow.Name, AuditTrailRes.StartedDeviceInRealTimeFormat), device.SerialNumber, device.ID, startTime.ToString()));
            StatisticsManager.UsageStats.AppendStartStatistics(device, UsageStatistics.UsageStatistics.StartType.RealTimeStart);
        }
        #endregion //Methods

        #region Cloning

        /// <summary>
        /// DatabaseFolder is copied so the clone saves to the same folder.
        /// </summary>
        public override WorkFlowAction Clone()
        {
            var action = new RealTimeStartDeviceWorkFlowAction();
            action.DatabaseFolder = DatabaseFolder;
            return action;
        }

        /// <summary>
        /// Sets the System.Runtime.Serialization.SerializationInfo with the data of the action.
        /// </summary>
        /// <param name="info">Holds the serialized object data.</param>
        /// <param name="context">Contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Call base implementation first
            base.GetObjectData(info, context);

            // Add new values in
            info.AddValue(DatabaseFolderPropertyString, DatabaseFolder);
        }

        #endregion //Cloning
    }
}
