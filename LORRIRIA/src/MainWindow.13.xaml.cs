/*
 * Holds small private helper classes for MainWindow and an abstract, serializable alarm condition.
 * Each helper keeps one or a few captured values in fields, such as a device, a dataset, a window
 * or a selection, and exposes one-line predicates or actions. Those members can be passed as
 * delegates to LINQ queries, event handlers, background workers and UI calls. MetAlarmCondition
 * ties an alarm to one reading of a dataset. It works out its trigger time and text, can append
 * annotations to that reading, and saves and restores itself through ISerializable.
 */
using VelleNix;

using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;

using PRIRONOR.Cloud.DB.API;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace LORRIRIA
{
    public partial class MainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    { 
        private sealed partial class pe
        {
            /// <summary>
            /// True only when the pair's device equals d.Device and both report the same StartDate,
            /// so a device that matches but has a different start date is rejected.
            /// </summary>
            internal bool MatchesDeviceAndStartDate(LORRIRIA.Helper_Classes.Pair<VelleNix.Device, bool> pair)
            {
                if (!d.Device.Equals(pair.First))
                {
                    return false;
                }

                return d.Device.StartDate == pair.First.StartDate;
            }
        }

        private sealed class UserChangeTracker
        {
            /// <summary>
            /// Must be set to a list before OnPropertyChanged is attached, because the handler adds
            /// to it without a null check.
            /// </summary>
            public System.Collections.Generic.List<string> changes;

            /// <summary>
            /// Turns a PropertyChanged event into a localized lowercase label and records each
            /// label at most once, so repeated edits to one field produce one entry. A property
            /// name that matches none of the four comparisons leaves change as string.Empty, and
            /// that empty entry is also added once.
            /// </summary>
            internal void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                string change = string.Empty;
               
                string propertyName = e.PropertyName;
               
                if (propertyName == global::gb.A(1023691398))
                {
                    change = LORRIRIA.Properties.Resources.GroupLowercase;
                }
                else if (propertyName == global::gb.A(1023676609))
                {
                    change = LORRIRIA.Properties.Resources.FirstNameLowercase;
                }
                else if (propertyName == global::gb.A(1023676465))
                {
                    change = LORRIRIA.Properties.Resources.LastNameLowercase;
                }
                else if (propertyName == global::gb.A(1023676448))
                {
                    change = LORRIRIA.Properties.Resources.EmailLowercase;
                }
                
                if (!changes.Contains(change))
                {
                    changes.Add(change);
                }
            }
        }

        private sealed class CompatibleDeviceFilter
        {
            /// <summary>
            /// Read only at index 0, so it must hold at least one device before
            /// IsCompatibleIdleDevice runs.
            /// </summary>
            public System.Collections.Generic.IList<VelleNix.Device> selected;

            /// <summary>
            /// A device passes only if it is compatible with the first selected device, reports
            /// engineering units, is ready, and is not armed, running or reading in realtime. The
            /// checks run in that order and stop at the first failure.
            /// </summary>
            internal bool IsCompatibleIdleDevice(VelleNix.Device device)
            {
                if (!selected[0].IsCompatibleWithDevice(device))
                {
                    return false;
                }

                if (!device.Features.HasEngineeringUnits)
                {
                    return false;
                }

                return device.IsReady && !device.IsArmed && !device.IsRunning && !device.IsRealtimeReading;
            }
        }

        private sealed class SameUnitTypeFilter
        {
            public LORRIRIA.Reports.DatasetViewState dsvs;

            internal bool HasSameUnitType(LORRIRIA.Reports.DatasetViewState state)
            {
                // Compares sensor unit types only, so two channels with different units of the
                // same type count as a match.
                return state.Channel.SensorUnit.Type == dsvs.Channel.SensorUnit.Type;
            }
        }

        private sealed class DownloadContext
        {
            public System.Collections.Generic.List<VelleNix.Device> devices;

            public MainWindow window;

            public System.Windows.MessageBoxResult downloadWhileRunningResult;

            public System.Collections.Generic.List<string> unclaimed;

            public System.Collections.Generic.List<string> fastOrBusyDevices;

            public System.Collections.Generic.List<string> noDataDevices;

            public System.Collections.Generic.List<string> dupes;

            /// <summary>
            /// Snapshots the current list selection, shows calibration popups for it, and then asks
            /// a Yes/No/Cancel question only if some device is running or armed and its features
            /// ask for a prompt. With no such device the question is skipped and
            /// downloadWhileRunningResult keeps its default, MessageBoxResult.None.
            /// </summary>
            internal void PrepareDownload()
            {
                this.devices = System.Linq.Enumerable.ToList<VelleNix.Device>(System.Linq.Enumerable.Cast<VelleNix.Device>(this.window.lstDevices.SelectedItems));
                
                this.window.DisplayCalPopups(devices);
                
                bool mustConfirmStop = devices.Any(device => (device.IsRunning || device.IsArmed) && device.Features.PromptStopOnDownload);
               
                if (mustConfirmStop)
                {
                    this.downloadWhileRunningResult= System.Windows.MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmStopBeforeDownload, LORRIRIA.Properties.Resources.ConfirmStopBeforeDownloadingTitle, System.Windows.MessageBoxButton.YesNoCancel);
                } 
            }

            /// <summary>
            /// Reports problems in a fixed order: unclaimed devices first, then fast or busy
            /// devices, devices with no data, and already-imported duplicates, with one message box
            /// per non-empty list. Each of the four lists must be non-null before this runs.
            /// </summary>
            internal void ReportDownloadProblems()
            {
                this.window.DisplayUnclaimedDevices(this.unclaimed);
                
                // The Count check is required because Aggregate without a seed throws on an empty
                // list.
                if (this.fastOrBusyDevices.Count > 0)
                {
                    // Joins the names with the separator between them, so ["A","B","C"] becomes A,
                    // separator, B, separator, C, with nothing added before the first name or
                    // after the last.
                    string deviceList = this.fastOrBusyDevices.Aggregate((first, second) => string.Concat(first, global::gb.A(1023701177), second));
                   
                    System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.CannotDownloadFromDevicesListFormat, deviceList), LORRIRIA.Properties.Resources.NoDataToDownload);
                }
                
                if (this.noDataDevices.Count > 0)
                {
                    string deviceList = this.noDataDevices.Aggregate((first, second) => string.Concat(first, global::gb.A(1023701177), second));
                   
                    System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.NoDataToDownloadDevicesListFormat, deviceList), LORRIRIA.Properties.Resources.NoDataToDownload);
                }

                if (this.dupes.Count > 0)
                {
                    string deviceList = this.dupes.Aggregate((first, second) => string.Concat(first, global::gb.A(1023701177), second));
                   
                    System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, deviceList), LORRIRIA.Properties.Resources.DataAlreadyImported);
                }
            }
        }

        private sealed class LocateContext
        {
            public ILocatableDevice d;

            internal void Locate()
            {
                d.Locate();
            }
        }

        private sealed class CloudPropertyChangedContext
        {
            public MainWindow window;

            public MT4Api.ApiPropertyChangedEventArgs e;
            
            internal void ClearCloudDevices()
            {
                window.CloudDevices = null;
            }
            
            internal void LoadClaimedCloudDevices()
            {
                window.CloudDevices = LORRIRIA.Cloud.CloudManager.Manager.LoggersClaimedByMyAccount;
            }

            internal void ProcessDeactivatedAccount()
            {
                window.ProcessDeactivatedCloudAccount();
            }

            /// <summary>
            /// Stops the cloud before checking connectivity again, so the check starts fresh.
            /// </summary>
            internal void RestartCloudConnectivityCheck()
            {
                window.StopCloud();
                
                window.CheckAccountConnectivity();
            }

            internal void UpdateCloudDevices()
            {
                // Asks WPF to re-evaluate command CanExecute states so that ribbon commands
                // reflect the new device list.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                
                // The new value must be a string[] or null; any other type throws
                // InvalidCastException here.
                window.CloudDevices = (string[])this.e.NewValue;
            }
        }

        private sealed class DatabaseKeyFilter
        {
            public Dataset ds;

            internal bool HasSameDatabaseKey(VelleNix.Dataset dataset)
            {
                // Both datasets must implement IHaveDatabaseKey, otherwise a cast throws; keys are
                // compared with ==.
                return ((IHaveDatabaseKey)ds).DatabaseKey == ((IHaveDatabaseKey)dataset).DatabaseKey;
            }
        }

        private sealed class PassivationTestContext
        {
            public Device_1000R device;

            internal void RunPassivationTest()
            {
                device.PassivationTest();
            }
        }

        private sealed class LinearisationWriteContext
        {
            public IPressureLinearisationDevice device;

            public PressureCoefficientsVM vm;

            public MainWindow window;

            /// <summary>
            /// Runs as a DoWork handler, so it executes on the worker thread rather than the UI
            /// thread. Each device coefficient is overwritten from the view model at the same
            /// index, which means vm.Coefficients needs at least as many entries as the device has.
            /// The coefficients are written before the calibration is stamped with today's date.
            /// </summary>
            internal void WriteCoefficients(object sender, DoWorkEventArgs e)
            {
                try
                {
                    for (int index = 0; index < device.LinearisationCoefficients.Count; index++)
                    {
                        device.LinearisationCoefficients[index] = (double)vm.Coefficients[index].Value;
                    }
                    
                    device.WriteLinearisationCoefficients(true);
                    
                    (device as Device).WriteCalibration(DateTime.Today);
                }
                catch (Exception ex)
                {
                    // An exception thrown by any step is handed to the UI thread;
                    // Dispatcher.Invoke is synchronous, so the worker waits until that callback
                    // finishes.
                    MainWindow.ni errorContext = new MainWindow.ni();
                   
                    errorContext.ex = ex;
                   
                    window.Dispatcher.Invoke(new Action(errorContext.cbw));
                }
            }
        }

        private sealed class OfflineDeviceFilter
        {
            public MiWiDeviceOffline offlineDevice;

            internal bool IsOfflineDevice(VelleNix.MiWiDevice device)
            {
                // Both sides are cast to Device and compared with Device.Equals.
                return ((Device)device).Equals((Device)offlineDevice);
            }
        }

        private sealed class DeviceDataContext
        {
            public MainWindow window;

            public VelleNix.Dataset dataset;

            public Device device;

            internal void AddDownloadedDataToReport()
            {
                window.FindAndAddDownloadedDataToReport(dataset);
            }

            /// <summary>
            /// Equal devices are enough unless the device implements IReadingReportingDevice; then
            /// start dates must also match. For example, the same logger at two different start
            /// dates gives two datasets, and only the one with the current start date matches.
            /// </summary>
            internal bool MatchesRealtimeDataset(RealtimeDataset realtimeDataset)
            {
                if (!realtimeDataset.Dataset.Device.Equals(device))
                {
                    return false;
                }

                if (!(device is IReadingReportingDevice))
                {
                    return true;
                }

                return realtimeDataset.Dataset.Device.StartDate == this.device.StartDate;
            }

            /// <summary>
            /// Uses the same rule as MatchesRealtimeDataset, applied to a plain dataset.
            /// </summary>
            internal bool MatchesDataset(VelleNix.Dataset candidate)
            {
                if (!candidate.Device.Equals(device))
                {
                    return false;
                }

                if (!(device is IReadingReportingDevice))
                {
                    return true;
                }

                return candidate.Device.StartDate == device.StartDate;
            }

            internal void StartCloudLoggerSeries()
            {
                // The cloud result is handed to HandleGenericCloudResult together with true.
                window.HandleGenericCloudResult(LORRIRIA.Cloud.CloudManager.Manager.StartLoggerSeries(device), true);
            }

            /// <summary>
            /// Checks a whole list for the device, while IsDevicePair below tests a single pair;
            /// both compare only First, ignoring the bool.
            /// </summary>
            internal bool ContainsDevice(List<LORRIRIA.Helper_Classes.Pair<Device, bool>> pairs)
            {
                return pairs.Any(pair => pair.First.Equals(device));
            }

            internal bool IsDevicePair(LORRIRIA.Helper_Classes.Pair<Device, bool> pair)
            {
                return pair.First.Equals(device);
            }

            internal bool IsDeviceDataset(Dataset candidate)
            {
                return candidate.Device.Equals(device);
            }
        }

        private sealed class ReportWindowFilter
        {
            public LORRIRIA.Reports.MTReport report;

            internal bool ShowsReport(LORRIRIA.Reports.Grid.ReportWindow reportWindow)
            {
                // Matches windows by the database key of their report item, not by object
                // identity.
                return reportWindow.ReportItem.DatabaseKey == report.DatabaseKey;
            }
        }

        private sealed class RealtimeSenderFilter
        {
            public VelleNix.Device sender;

            internal bool IsFromSender(RealtimeDataset realtimeDataset)
            {
                // Matches on device equality only, with no start-date check, unlike
                // MatchesRealtimeDataset.
                return realtimeDataset.Dataset.Device.Equals(sender);
            }
        }
    }

    #region Metalarm

    [Serializable]
    public abstract class MetAlarmCondition : ISerializable
    {
        private const string DatasetSerializationName = "Dataset";

        private const string LastReadingIndexSerializationName = "LastReadingIndex";

        private const string TriggerTimeSerializationName = "TriggerTime";

        private string _description;

        private DateTime _triggerTime;

        private readonly Dataset _dataset;

        private readonly int _lastReadingIndex;

        /// <summary>
        /// Deserialization constructor: walks every stored entry and picks out three of them by
        /// name, ignoring any others. An entry that is absent leaves its field at the default,
        /// which is a null dataset, index 0 or DateTime.MinValue. The description is not stored, so
        /// it is rebuilt lazily after loading.
        /// </summary>
        public MetAlarmCondition(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                string name = current.Name;
                if (name == global::gb.A(1023691722))
                {
                    // The dataset entry is read back as a Dataset_Serializable_Wrapper and
                    // expanded with GetPopulatedDataset.
                    var wrapperDataset = (Dataset_Serializable_Wrapper)info.GetValue(current.Name, typeof(Dataset_Serializable_Wrapper));
                    _dataset = wrapperDataset.GetPopulatedDataset();
                }
                else if (name == global::gb.A(1023731621))
                {
                    _lastReadingIndex = info.GetInt32(current.Name);
                }
                else if (name == global::gb.A(1023731596))
                {
                    _triggerTime = info.GetDateTime(current.Name);
                }
            }
        }

        /// <summary>
        /// Computes the trigger time once, here, by calling the virtual GetTriggerTime. Because of
        /// that, an override runs before the derived class's constructor body has executed.
        /// </summary>
        public MetAlarmCondition(Dataset dataset, int lastReadingIndex)
        {
            _dataset = dataset;
            _lastReadingIndex = lastReadingIndex;
            _triggerTime = GetTriggerTime();
        }

        public string Description
        {
            get
            {
                // Caches the first non-blank result; if GetDescription returns blank text, it is
                // called again on every read.
                if (string.IsNullOrWhiteSpace(_description))
                {
                    _description = GetDescription();
                }
                return _description;
            }
        }

        public Dataset Dataset
        {
            get
            {
                return _dataset;
            }
        }

        public int LastReadingIndex
        {
            get
            {
                return _lastReadingIndex;
            }
        }

        public DateTime TriggerTime
        {
            get
            {
                return _triggerTime;
            }
        }

        protected virtual DateTime GetTriggerTime()
        {
            // A negative index means there is no reading, so the current clock time is used; any
            // other index must be inside Dataset.Readings.
            if (LastReadingIndex < 0)
            {
                return DateTime.Now;
            }
            ReadingList readings = Dataset.Readings;
            return readings[LastReadingIndex].TimeStamp;
        }

        protected abstract IEnumerable<Device.ReadingData> GetReadings(Device.ReadingValue reading);

        /// <summary>
        /// Appends the annotation to every reading entry that GetReadings picks from the reading at
        /// LastReadingIndex, so that index must be valid here. Existing text is kept: "Door open"
        /// plus "Checked" becomes "Door open", a line break, then "Checked".
        /// </summary>
        public void Annotate(string annotation)
        {
            Device.ReadingValue reading = Dataset.Readings[LastReadingIndex];
            foreach (Device.ReadingData readingData in GetReadings(reading))
            {
                if (string.IsNullOrWhiteSpace(readingData.Annotation))
                {
                    readingData.Annotation = annotation;
                }
                else
                {
                    readingData.Annotation = readingData.Annotation + Environment.NewLine + annotation;
                }
            }
            // Runs after all annotations are applied, so it receives the dataset with the new
            // text.
            global::j.ImportDataset(Dataset, null);
        }

        protected abstract string GetDescription();

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Writes the dataset, index and trigger time under the same three names that the
        /// deserialization constructor looks for; the cached description is not written.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(global::gb.A(1023691722), Dataset);
            info.AddValue(global::gb.A(1023731621), LastReadingIndex);
            info.AddValue(global::gb.A(1023731596), TriggerTime);
        }
    }

    #endregion Metalarm
}
