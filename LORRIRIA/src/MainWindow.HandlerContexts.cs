/*
 * Nested helper classes of the main window that each hold the state one callback or predicate
 * needs, such as a device, a dataset, a file path or the owning window. Wireless alarms become a
 * popup alarm rule built from every channel's enabled thresholds. That rule is shown through the
 * window's dispatcher, then cached, audited and logged. A cloud download worker pulls each
 * device's series, skips devices whose readings are already stored, merges the rest into datasets
 * and queues them for import. Other contexts remove real-time datasets when a device stops or
 * changes, show message boxes, and keep the cloud logger record in step with device property
 * changes.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using static PRIRONOR.Cloud.Common.DB.ServerResultData;
using PRIRONOR.Cloud.DB.API.ApiData;
using LORRIRIA.Alarming;
using LORRIRIA.Cloud;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;


namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private sealed partial class WirelessAlarmContext
        {
            /// <summary>
            /// Builds an alarm rule from the sending device's current channel alarm settings. It
            /// then shows, caches, audits and logs that rule in that order. For a MiWiDevice it
            /// first polls every 100 ms until UpdatedConfiguration is true, so that the settings it
            /// reads come from the updated configuration; the method does not continue before then.
            /// </summary>
            internal void HandleAlarm()
            {
                MainWindow.TriggeredAlarmContext trigger = new MainWindow.TriggeredAlarmContext();
                Device device = sender as Device;
                MiWiDevice miWiDevice = device as MiWiDevice;
                if (miWiDevice != null)
                {
                    while (!miWiDevice.UpdatedConfiguration)
                    {
                        Thread.Sleep(100);
                    }
                }

                // The two lists differ on purpose. conditions holds every enabled threshold and
                // becomes the rule's condition set. activeConditions holds only the thresholds
                // whose status is currently active, and it goes to the view model and the log
                // entry.
                List<AlarmCondition> conditions = new List<AlarmCondition>();
                List<AlarmConditionParametersPair> activeConditions = new List<AlarmConditionParametersPair>();
                // Channels without AlarmSettings add no condition. A channel with both thresholds
                // enabled adds two conditions, one Above and one Below.
                foreach (Channel channel in device.Channels.Where(channel => channel.AlarmSettings != null))
                {
                    if (channel.AlarmSettings.Status.IsHighAlarmEnabled)
                    {
                        AlarmCondition highCondition = new AlarmCondition
                        {
                            ConditionDevice = new ConditionDevice(device),
                            Interval = AlarmRuleThresholdInterval.Seconds,
                            Amount = (int)channel.AlarmSettings.Delay.TotalSeconds,
                            Threshold = AlarmRuleThreshold.Above,
                            Unit = channel.DisplayUnit,
                            Reading = channel.AlarmSettings.AlarmSetpoint.High
                        };
                        conditions.Add(highCondition);
                        if (channel.AlarmSettings.Status.IsHighActive)
                        {
                            activeConditions.Add(new AlarmConditionParametersPair(highCondition));
                        }
                    }
                    if (channel.AlarmSettings.Status.IsLowAlarmEnabled)
                    {
                        AlarmCondition lowCondition = new AlarmCondition
                        {
                            ConditionDevice = new ConditionDevice(device),
                            Interval = AlarmRuleThresholdInterval.Seconds,
                            Amount = (int)channel.AlarmSettings.Delay.TotalSeconds,
                            Threshold = AlarmRuleThreshold.Below,
                            Unit = channel.DisplayUnit,
                            Reading = channel.AlarmSettings.AlarmSetpoint.Low
                        };
                        conditions.Add(lowCondition);
                        if (channel.AlarmSettings.Status.IsLowActive)
                        {
                            activeConditions.Add(new AlarmConditionParametersPair(lowCondition));
                        }
                    }
                }

                // The rule is created already triggered, with a single popup action. LastTrigger
                // is the alarm's UTC time converted to local time. The name is the resource format
                // filled with the device serial number.
                AlarmRule rule = new AlarmRule
                {
                    Actions = new ObservableCollection<AlarmAction>
                    {
                        new AlarmAction { Action = AlarmRuleAction.Popup }
                    },
                    ActionFrequency = AlarmActionFrequency.FirstTime,
                    AlarmConditions = new ObservableCollection<AlarmCondition>(conditions),
                    AllConditions = false,
                    Enabled = true,
                    HasTriggered = true,
                    LastTrigger = e.AlarmTimeUTC.ToLocalTime(),
                    Name = string.Format(Properties.Resources.DeviceAlarmRuleFormat, device.SerialNumber)
                };
                // device as MiWiDevice yields null for any other device type, so the view model
                // can receive a null device here.
                trigger.trigVM = new AlarmTriggerdBoardWViewModel(rule, activeConditions, device as MiWiDevice, RealtimeAlarming.RuleVM.ViewService);
                // Dispatcher.Invoke is synchronous, so this thread waits for trigger.ShowInAlarmLog to finish
                // on the UI thread before the alarm is cached, audited and logged.
                owner.Dispatcher.Invoke(new Action(trigger.ShowInAlarmLog));
                // Runs only after the dispatcher call above has returned, so the cached view model
                // is the one already shown in the alarm log.
                RealtimeAlarming.AddToAlarmLogCache(trigger.trigVM);
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AlarmRuleTriggeredFormat, rule.Name, device.SerialNumber, device.ID));
                RealtimeAlarming.WriteLogEntry(rule, activeConditions);
            }
        }

        private sealed class WirelessDeviceFilter
        {
            /// <summary>
            /// Set before IsDeviceDataset is used as a predicate, and compared through
            /// Device.Equals.
            /// </summary>
            public Device wirelessDevice;

            /// <summary>
            /// True when the real-time dataset belongs to the stored wireless device.
            /// </summary>
            internal bool IsDeviceDataset(RealtimeDataset dataset)
            {
                return dataset.Dataset.Device.Equals(wirelessDevice);
            }
        }

        private sealed class ReportFileFilter
        {
            /// <summary>
            /// Path compared against each report window's last save location.
            /// </summary>
            public string file;

            internal bool IsReportFile(ReportWindow window)
            {
                // The static string.Equals is an ordinal comparison and accepts nulls, so a window
                // never saved matches a null file.
                return string.Equals(window.ReportItem.LastSaveLocation, file);
            }
        }

        private sealed class DeviceStoppedContext
        {
            public Device sender;
            public MainWindow owner;

            /// <summary>
            /// Writes the audit entry for the stopped device first. Only for devices that implement
            /// IReadingReportingDevice does it then remove the first real-time dataset that belongs
            /// to the device; later matches, if any, stay.
            /// </summary>
            internal void HandleDeviceStopped()
            {
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.StoppedDeviceFormat, sender.SerialNumber, sender.ID));
                if (sender is IReadingReportingDevice)
                {
                    // Searches a list copy of the real-time datasets rather than the live
                    // collection.
                    RealtimeDataset dataset = RealtimeAlarming.RealtimeDatasets.ToList().FirstOrDefault(IsDeviceDataset);
                    if (dataset != null)
                    {
                        owner.RemoveRealtimeDataset(dataset);
                    }
                }
            }

            internal bool IsDeviceDataset(RealtimeDataset dataset)
            {
                return dataset.Dataset.Device.Equals(sender);
            }
        }

        private sealed class DatasetKeyFilter
        {
            public Dataset ds;

            /// <summary>
            /// Matches datasets by database key rather than by reference. Both datasets must
            /// implement IHaveDatabaseKey, or the cast throws InvalidCastException.
            /// </summary>
            internal bool HasSameKey(RealtimeDataset dataset)
            {
                return ((IHaveDatabaseKey)dataset.Dataset).DatabaseKey == ((IHaveDatabaseKey)ds).DatabaseKey;
            }
        }

        private sealed class NoDataMessageContext
        {
            public Device device;

            internal void ShowNoDataMessage()
            {
                // Caption and text come from resources; the text is filled with the device serial
                // number and ID.
                MessageBox.Show(string.Format(Properties.Resources.DeviceDoesNotContainDataFormat, device.SerialNumber, device.ID), Properties.Resources.NoDataToDownload);
            }
        }

        private sealed class IncompatibleUnitsContext
        {
            public IEnumerable<Unit> units;
            public MainWindow.UnitListFormatter unitContext;

            internal void ShowIncompatibleMessage()
            {
                // The unit list is appended directly after the resource text with no separator
                // added here, so any spacing has to come from the resource string.
                MessageBox.Show(Properties.CloudRes.AllDevicesNotCompatible + unitContext.GetUnitList(units), Properties.CloudRes.DevicesNotCompatible);
            }
        }

        private sealed class UnitListFormatter
        {
            /// <summary>
            /// Puts each unit on its own line, prefixed with a tab and ended with
            /// Environment.NewLine. For example, two units A and B produce "\tA", a newline, "\tB"
            /// and a final newline. An empty sequence returns an empty string.
            /// </summary>
            internal string GetUnitList(IEnumerable<Unit> units)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Unit unit in units)
                {
                    sb.AppendLine("\t" + unit.ToString());
                }

                return sb.ToString();
            }
        }

        private sealed class DatasetDeviceFilter
        {
            public RealtimeDataset r;

            internal bool IsDatasetDevice(Device device)
            {
                // Reverse direction of the other filters: tests a device against the device of the
                // stored real-time dataset.
                return device.Equals(r.Dataset.Device);
            }
        }

        private sealed class ErrorContext
        {
            public MainWindow owner;
            public MTError error;

            internal void AddError()
            {
                // Adds the stored error to the owning window's error collection.
                owner._errors.AddError(error);
            }
        }

        private sealed class ItemDialogContext
        {
            public MainWindow owner;
            public ItemManagementDialog dlg;

            /// <summary>
            /// Clears this context's dialog reference and brings the main window back to the front
            /// when the dialog closes.
            /// </summary>
            internal void OnDialogClosed(object sender, EventArgs args)
            {
                dlg = null;
                owner.Activate();
            }
        }

        private sealed class CloudDownloadContext
        {
            public MainWindow owner;
            public CloudDeviceVM[] deviceInfos;
            public CloudResult result;
            public DateTime startTimeUtc;
            public DateTime endTimeUtc;
            public List<Dataset> downloadedDatasets;
            public Dictionary<Device, List<DeviceDownloadStatus>> deviceChecklist;

            /// <summary>
            /// DoWork handler for a BackgroundWorker. It handles one device per iteration and
            /// advances progress once for each device that completes. Cancellation or a failed
            /// cloud result returns at once. In that case nothing from this run is added to the
            /// owner's batch groups or import queue, although the shared lists may already hold
            /// entries from earlier devices.
            /// </summary>
            internal void DownloadFromCloud(object sender, DoWorkEventArgs args)
            {
                MainWindow.DownloadProgress progress = new MainWindow.DownloadProgress();
                progress.worker = sender as BackgroundWorker;
                // One progress step per requested device, so the percentage reaches 100 only if
                // every device reaches a reportProgress call.
                progress.totalDownloadCount = deviceInfos.Length;
                progress.currentDownloadCount = 0;
                Action reportProgress = new Action(progress.AdvanceProgress);

                foreach (CloudDeviceVM info in deviceInfos)
                {
                    MainWindow.CloudDeviceFilter deviceContext = new MainWindow.CloudDeviceFilter();
                    deviceContext.deviceInfo = info;
                    MainWindow.ExistingTimestampFilter timestampContext = new MainWindow.ExistingTimestampFilter();
                    if (progress.worker.CancellationPending)
                    {
                        return;
                    }

                    List<Tuple<Device, DataDownloadSeries>> seriesDevices = new List<Tuple<Device, DataDownloadSeries>>();
                    IEnumerable<DataDownloadSeries> series;
                    // The outcome is stored in the shared result field, so after a return the
                    // caller can see which result stopped the run.
                    result = CloudManager.Manager.GetDataDownload(deviceContext.deviceInfo.SerialNumber, startTimeUtc, endTimeUtc, out series);
                    if (!owner.HandleGenericCloudResult(result, true))
                    {
                        DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023677383), new object[] { deviceContext.deviceInfo.SerialNumber, result });
                        return;
                    }

                    // Series with no readings are dropped. Every series that remains therefore has
                    // at least one reading, which the Min and First calls below rely on.
                    series = series.Where(item => item.Readings.Count > 0).ToList();
                    if (!series.Any())
                    {
                        DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023677202), new object[] { deviceContext.deviceInfo.SerialNumber });
                        reportProgress();
                    }
                    else
                    {
                        // Earliest reading time across all series, as a UTC DateTime built from
                        // ticks. It bounds which stored datasets are fetched for comparison.
                        DateTime firstTimestamp = series.Min(item => item.Readings.Min(reading => new DateTime(reading.TimestampTicks, DateTimeKind.Utc)));
                        // Stays -1 when the device has no real-time dataset. Otherwise it holds
                        // that dataset's database key and is passed to GetDatasets.
                        long existingKey = -1L;
                        RealtimeDataset realtimeDataset = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(deviceContext.IsDeviceDataset);
                        if (realtimeDataset != null)
                        {
                            existingKey = ((IHaveDatabaseKey)realtimeDataset.Dataset).DatabaseKey;
                        }

                        IEnumerable<Dataset> datasets = DatabaseManager.GetDatasets(deviceContext.deviceInfo.SerialNumber, firstTimestamp, existingKey);
                        if (realtimeDataset != null)
                        {
                            // The open real-time dataset is added so that its readings also count
                            // as already present.
                            datasets = datasets.Concat(new Dataset[] { realtimeDataset.Dataset });
                        }
                        // Stored reading times are converted to UTC because DateTime equality
                        // compares ticks only and ignores Kind. Without the conversion, local
                        // times would never equal the UTC times built from the downloaded ticks.
                        timestampContext.existingTimestamps = datasets
                            .Where(dataset => dataset != null)
                            .SelectMany(dataset => dataset.Readings.Select(reading => reading.TimeStamp.ToUniversalTime()))
                            .Distinct()
                            .ToList();

                        List<DataDownloadSeries> newSeries = series.Where(timestampContext.IsNewSeries).ToList();
                        // If even one series shares a timestamp with stored data, nothing is
                        // imported for this device. Both branches below log the same user message
                        // and only the debug line differs; this also applies when some series were
                        // new.
                        if (newSeries.Count != series.Count())
                        {
                            string deviceName = string.Format(global::gb.A(1023700317), deviceContext.deviceInfo.SerialNumber, deviceContext.deviceInfo.ID);
                            if (!global::CollectionHelpers.ListAny(newSeries))
                            {
                                DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023677298), new object[] { deviceContext.deviceInfo.SerialNumber });
                            }
                            else
                            {
                                DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023677266), new object[] { deviceContext.deviceInfo.SerialNumber });
                            }
                            owner.AppendLogError(string.Format(Properties.CloudRes.CloudDataAlreadyExistsFormat, deviceName));
                            reportProgress();
                        }
                        else
                        {
                            // A virtual device is built from each series' model and configuration
                            // bytes so that readings can be translated the way that device would
                            // translate them.
                            foreach (DataDownloadSeries item in newSeries)
                            {
                                Device virtualDevice = Device.CreateVirtualDevice(item.ModelBytes, item.ConfigBytes);
                                seriesDevices.Add(new Tuple<Device, DataDownloadSeries>(virtualDevice, item));
                            }

                            // Series whose virtual devices the DeviceEqualityComparer treats as equal are
                            // merged into a single dataset.
                            IEnumerable<IGrouping<Device, Tuple<Device, DataDownloadSeries>>> groups = seriesDevices.GroupBy(pair => pair.Item1, new global::DeviceEqualityComparer());
                            List<DeviceDownloadStatus> statuses = new List<DeviceDownloadStatus>();
                            Device lastDevice = null;
                            foreach (IGrouping<Device, Tuple<Device, DataDownloadSeries>> group in groups)
                            {
                                // Within a merged group the series are ordered by their first
                                // reading. The device of the latest series defines the dataset,
                                // and the readings are concatenated in series order.
                                IOrderedEnumerable<Tuple<Device, DataDownloadSeries>> ordered = group.OrderBy(pair => pair.Item2.Readings.First().TimestampTicks);
                                Device device = ordered.Last().Item1;
                                IEnumerable<DataDownloadSeriesReading> readings = ordered.SelectMany(pair => pair.Item2.Readings);
                                Dataset dataset = new Dataset(device, device.ReadingRate, true);
                                foreach (DataDownloadSeriesReading reading in readings)
                                {
                                    Device.ReadingValue value = device.TranslateRealTimeReading(reading.Data);
                                    // Download ticks are UTC; the stored reading time is converted
                                    // to local time, which the comparison above converts back to
                                    // UTC.
                                    value.TimeStamp = new DateTime(reading.TimestampTicks, DateTimeKind.Utc).ToLocalTime();
                                    dataset.AddReading(value);
                                }
                                downloadedDatasets.Add(dataset);
                                statuses.Add(new DeviceDownloadStatus { Dataset = dataset });
                                lastDevice = device;
                            }
                            // At least one group exists here because newSeries is non-empty, so
                            // lastDevice is never null. Dictionary.Add throws if the same device
                            // key was already added to the checklist.
                            deviceChecklist.Add(lastDevice, statuses);
                            reportProgress();
                        }
                    }
                }

                // Runs only when the loop was not left early. Each downloaded dataset is queued
                // with the flag true and gets its own audit entry.
                owner.batchDownloadDeviceGroups.Add(deviceChecklist);
                foreach (Dataset dataset in downloadedDatasets)
                {
                    owner.datasetImportQueue.Add(new Tuple<Dataset, bool>(dataset, true));
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.DownloadedDataFromDeviceFormat, dataset.Device.SerialNumber, dataset.Device.ID));
                }
            }
        }

        private sealed class DownloadProgress
        {
            public BackgroundWorker worker;
            public int totalDownloadCount;
            public int currentDownloadCount;

            /// <summary>
            /// Integer percentage of devices finished. With 3 devices, the first call reports
            /// (int)(1/3*100) = 33, then 66, then 100.
            /// </summary>
            internal void AdvanceProgress()
            {
                currentDownloadCount++;
                worker.ReportProgress((int)((double)currentDownloadCount / totalDownloadCount * 100.0));
            }
        }

        private sealed class CloudDeviceFilter
        {
            public CloudDeviceVM deviceInfo;

            internal bool IsDeviceDataset(RealtimeDataset dataset)
            {
                // Matches by serial number only, unlike the Device.Equals filters above.
                return dataset.Dataset.Device.SerialNumber == deviceInfo.SerialNumber;
            }
        }

        private sealed class ExistingTimestampFilter
        {
            public List<DateTime> existingTimestamps;

            internal bool IsNewSeries(DataDownloadSeries series)
            {
                // A series counts as new only if none of its readings has a timestamp in the
                // existing list. A single shared timestamp marks the whole series as existing.
                return !series.Readings.Any(reading => existingTimestamps.Contains(new DateTime(reading.TimestampTicks, DateTimeKind.Utc)));
            }
        }

        private sealed class DevicePropertyContext
        {
            public Device device;
            public MainWindow owner;
            public bool isCloudEnabled;
            public PropertyChangedEventArgs e;

            /// <summary>
            /// When the device reads in real time and IsMine returns false for it, its first
            /// real-time dataset is removed. The device view is refreshed in every case.
            /// </summary>
            internal void UpdateRealtimeDevice()
            {
                if (device.IsRealtimeReading && !global::ExtensionMethods.IsMine(device))
                {
                    RealtimeDataset dataset = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(IsDeviceDataset);
                    if (dataset != null)
                    {
                        owner.RemoveRealtimeDataset(dataset);
                    }
                }
                owner.RefreshDeviceView();
            }

            internal bool IsDeviceDataset(RealtimeDataset dataset)
            {
                return dataset.Dataset.Device.Equals(device);
            }

            /// <summary>
            /// Reacts to two specific property names of the stored change arguments and ignores all
            /// others. The first name only updates the cloud logger info and returns.
            /// </summary>
            internal void SyncCloudLogger()
            {
                string propertyName = e.PropertyName;
                if (propertyName == global::gb.A(1023701631))
                {
                    DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023694555), new object[] { device.SerialNumber });
                    owner.HandleGenericCloudResult(CloudManager.Manager.UpdateLoggerInfo(device, false, true), true);
                    return;
                }
                if (propertyName != global::gb.A(1023676795))
                {
                    return;
                }

                MiWiDevice miWiDevice = device as MiWiDevice;
                // Only a MiWiDevice whose configuration has been updated goes on; any other device
                // does nothing for this property.
                if (miWiDevice != null && miWiDevice.UpdatedConfiguration)
                {
                    // Example: a device that is neither running nor reading in real time gives
                    // seriesEnded = true. Its cloud series is ended before the logger info is
                    // updated with that flag.
                    bool seriesEnded = !device.IsRunning && !device.IsRealtimeReading;
                    if (seriesEnded)
                    {
                        DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023676774), new object[] { device.SerialNumber });
                        owner.HandleGenericCloudResult(CloudManager.Manager.EndLoggerSeries(device), true);
                    }
                    DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023676748), new object[] { device.SerialNumber, seriesEnded });
                    owner.HandleGenericCloudResult(CloudManager.Manager.UpdateLoggerInfo(device, seriesEnded, true), true);
                    // The logger state sent is RealTime while the device reads in real time, and
                    // Running in every other case, including after a series was ended above.
                    if (device.IsRealtimeReading)
                    {
                        DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023676569), new object[] { device.SerialNumber });
                        owner.HandleGenericCloudResult(CloudManager.Manager.SetLoggerState(device, LoggerStates.RealTime), true);
                        return;
                    }
                    DebugOut.WriteLine(global::gb.A(1023694575), global::gb.A(1023676661), new object[] { device.SerialNumber });
                    owner.HandleGenericCloudResult(CloudManager.Manager.SetLoggerState(device, LoggerStates.Running), true);
                }
            }
        }

        private sealed partial class DatasetContext
        {
            public Dataset d;
        }
    }
}
