/*
 * Adds cloud enrollment, real-time start and automatic purge, error logging, report generation and
 * Excel export to the main window. Cloud upload runs on a background task with four steps: it
 * polls the cloud for supported unit types, splits the chosen devices into supported and
 * unsupported ones, enrolls the supported ones one at a time, and reports the rest in dialogs
 * shown through the dispatcher. It keeps _devicesToCloud in step throughout. Starting real time
 * first cancels and awaits any running cloud refresh, then starts devices in parallel, with audit
 * and statistics writes serialized under rtLock. The purge stops real-time devices that have
 * passed a shutdown time or the configured purge age. Excel export and clipboard work are run on
 * the dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

using VelleNix;
using LORRIRIA.Controls;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Exporters;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Properties;

using MTCommon.Extensions;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows;
using Microsoft.Win32;
using WPFLocalizeExtension.Engine;
using VelleNix.Communications;
using VelleNix.Channels;
using VelleNix.Units;
using VelleNix.Devices;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using LORRIRIA.Cloud;

namespace LORRIRIA
{
	/// <summary>
	/// The main windows for the application.
	/// </summary>
	public partial class MainWindow : RibbonWindow
    {
        #region Cloud

        /// <summary>
        /// Uploads the specified loggers to the cloud.
        /// </summary>
        /// <param name="selected">The devices to upload.</param>
        public void UploadLoggersToCloud(IEnumerable<Device> selected)
        {
            // Both values are used only by the device-count check further down. There the int sum
            // is compared with the uint limit after both are widened to long, so the sum does not
            // wrap around.
            int currentDeviceCount = 0;
            uint maxDeviceCount = UInt32.MaxValue;

            // Devices are queued in _devicesToCloud before the background task starts, so they
            // appear there even after this method has returned. Each return path of the task below
            // ends with RemoveMany(selected).
            _devicesToCloud.AddMany(selected);

            // The task is started and not awaited, so the caller gets control back at once. Any
            // dialogs appear later, from this task, through Dispatcher.Invoke.
            Task.Factory.StartNew(() =>
            {
                // Formats units one per line, each with a leading tab, for the body of the dialog
                // shown when no device is supported.
                Func<IEnumerable<Unit>, string> GetUnitList = units =>
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (Unit unit in units)
                    {
                        sb.AppendLine("\t" + unit.ToString());
                    }

                    return sb.ToString();
                };

                // Get the supported unit types
                UnitType[] supportedUnits = null;
                // Polls until a non-empty unit list arrives. ii steps through 0, 100 ... 1900,
                // giving 20 attempts, and the sleep grows by 100 ms each time: 100, 200 ... 2000
                // ms. If every attempt fails, the loop sleeps 21,000 ms in total and
                // supportedUnits is left null or empty.
                int timeoutMax = 2000;
                int sleepCount = 100;
                int sleepIncrement = 100;
                for (int ii = 0; ii < timeoutMax; ii += 100)
                {
                    supportedUnits = CloudManager.Manager.GetSupportedUnitTypes();
                    if (supportedUnits != null && supportedUnits.Length > 0)
                    {
                        break;
                    }

                    Thread.Sleep(sleepCount);
                    sleepCount += sleepIncrement;
                }

                List<Tuple<Device, List<Unit>>> unsupported = new List<Tuple<Device, List<Unit>>>();

                // Check to see if the devices are supported
                List<Device> supported = new List<Device>();
                // A device is supported only if every channel's sensor unit type is in the list.
                // With a null or empty list every channel counts as unsupported. A device with no
                // channels goes to supported, because nothing was added for it.
                foreach (Device device in selected)
                {
                    List<Unit> unsupportedSensorUnits = new List<Unit>();
                    foreach (var channel in device.Channels)
                    {
                        Unit sensorUnit = (Unit)channel.SensorUnit;
                        if (supportedUnits == null || !supportedUnits.Contains(sensorUnit.Type))
                        {
                            unsupportedSensorUnits.Add(sensorUnit);
                        }
                    }

                    if (unsupportedSensorUnits.ListAny())
                    {
                        unsupported.Add(new Tuple<Device, List<Unit>>(device, unsupportedSensorUnits));
                    }
                    else
                    {
                        supported.Add(device);
                    }
                }

                // Remove from queue
                _devicesToCloud.RemoveMany(unsupported.Select(x => x.Item1));

                // Unsupported devices have already left the queue. When nothing is supported, one
                // dialog lists the devices and their distinct units, the whole selection is
                // dropped from the queue, and no enrollment is attempted.
                if (!supported.ListAny())
                {
                    // Invoke blocks this background task until the modal dialog closes, so the
                    // queue clean-up after it runs only once the user has dismissed the box.
                    Dispatcher.Invoke(() =>
                    {
                        string incompatibleDeviceList = string.Join(Environment.NewLine, unsupported.Select(x => "\t" + x.Item1.ToDisplayString()));
                        var units = unsupported.SelectMany(x => x.Item2).Distinct();
                        // The view model closes the box that is shown.
                        CloudAccountMessageBox unitMismatchMessageBox = new CloudAccountMessageBox() { Owner = this };
                        var message = new CloudAccountMessageVM(new ViewService(unitMismatchMessageBox),
                                                                CloudRes.DeviceIncompatibleWithCloud,
                                                                string.Format(CloudRes.DeviceNotCompatibleWithCloudAndHasUnits + Environment.NewLine + " {0} " + Environment.NewLine +
                                                                              CloudRes.UnitsLabel + Environment.NewLine + "{1}" + Environment.NewLine + "{2}",
                                                                              incompatibleDeviceList, GetUnitList(units),
                                                                              CloudRes.PleaseRefertoCloudWhitePaper));
                        unitMismatchMessageBox.DataContext = message;
                        unitMismatchMessageBox.ShowDialog();
                    });

                    _devicesToCloud.RemoveMany(selected);
                    return;
                }

                // if device counts are exceeded, raise error.
                if (currentDeviceCount + selected.Count() > maxDeviceCount)
                {
                    // Reached when the selection count exceeds maxDeviceCount. The message names
                    // the limit and, as in the branch above, the whole selection is removed and
                    // nothing is enrolled.
                    Dispatcher.Invoke(() =>
                    {
                        // The view model closes the box that is shown.
                        CloudAccountMessageBox cloudCountExceededeMessageBox = new CloudAccountMessageBox() { Owner = this };
                        var message = new CloudAccountMessageVM(new ViewService(cloudCountExceededeMessageBox),
                                                                CloudRes.CannotEnableCloudMonitoring,
                                                                string.Format(CloudRes.CannotCloudEnableCountExceededFormat, maxDeviceCount));
                        cloudCountExceededeMessageBox.DataContext = message;
                        cloudCountExceededeMessageBox.ShowDialog();
                    });
                    _devicesToCloud.RemoveMany(selected);
                    return;
                }

                // Enable supported devices
                foreach (Device device in supported)
                {
                    // Each device is enrolled on its own, so a failure or exception for one device
                    // is logged and the loop carries on with the next.
                    try
                    {
                        DebugOut.WriteLine(DebugCategories.Server, "Creating cloud account for " + device.SerialNumber);
                        var result = CloudManager.Manager.AddLoggerToMyAccount(device);

                        // Success writes an audit entry. On failure HandleGenericCloudResult gets
                        // the first chance, with its second argument true. Only when it returns
                        // false is the failure logged here, and DeviceLimitReached adds a
                        // device-limit description.
                        if (result.IsSuccess())
                        {
                            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.EnabledCloudForDeviceFormat, device.ToDisplayString()));
                        }
                        else if (!HandleGenericCloudResult(result, true))
                        {
                            DebugOut.WriteLine(DebugCategories.Server, "UploadLoggersToCloud error: {0}: {1}", device.SerialNumber, result);
                            string description = string.Empty;
                            if (result == CloudResult.DeviceLimitReached)
                            {
                                description = CloudRes.DeviceLimitExceeded;
                            }

                            // The title carries the cloud result code through AddCloudResultCode.
                            // The description stays empty for any result other than
                            // DeviceLimitReached.
                            MTError error = new MTError(string.Format(CloudRes.UnableToEnableCloudFormat, device.ToDisplayString()).AddCloudResultCode(result), null, null, description);
                            AppendLogError(error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions use the innermost message for both the debug line and the
                        // error details.
                        DebugOut.WriteLine(DebugCategories.Server, "UploadLoggersToCloud error: {0}: {1}", device.SerialNumber, ex.GetInnerMessage());
                        MTError error = new MTError(string.Format(CloudRes.UnableToEnableCloudFormat, device.ToDisplayString()), ex, string.Empty, ex.GetInnerMessage());
                        AppendLogError(error);
                    }

                    // Removed after each attempt, whether or not it succeeded, so the queue
                    // shrinks as enrollment proceeds.
                    _devicesToCloud.Remove(device);
                }

                // Reached only when some devices were supported, so the unsupported ones are
                // reported after enrollment has finished. Unlike the earlier dialog, this one
                // lists units by distinct type name, separated by commas.
                if (unsupported.ListAny())
                {
                    Dispatcher.Invoke(() =>
                    {
                        string incompatibleDeviceList = String.Join(Environment.NewLine, unsupported.Select(x => "\t" + x.Item1.ToDisplayString()));
                        // The view model closes the box that is shown.
                        CloudAccountMessageBox incompatibleMessageBox = new CloudAccountMessageBox() { Owner = this };
                        var message = new CloudAccountMessageVM(new ViewService(incompatibleMessageBox),
                                                                CloudRes.DeviceIncompatibleWithCloud,
                                                                string.Format(CloudRes.DeviceNotCompatibleWithCloudAndHasUnits + Environment.NewLine + " {0} " + Environment.NewLine +
                                                                              CloudRes.UnitsLabel + Environment.NewLine + " {1} " + Environment.NewLine + " {2} ",
                                                                              incompatibleDeviceList,
                                                                              string.Join(", ", unsupported.SelectMany(x => x.Item2).Select(x => x.Type.ToString()).Distinct()),
                                                                              CloudRes.PleaseRefertoCloudWhitePaper));
                        incompatibleMessageBox.DataContext = message;
                        incompatibleMessageBox.ShowDialog();
                    });
                }

                // Removes the whole selection once more at the end of the normal path, matching
                // the two early returns.
                _devicesToCloud.RemoveMany(selected);
            });
        }

        #endregion

        #region Real Time
        /// <summary>
        /// Starts as an already completed task, so awaiting it before any refresh has run returns
        /// at once.
        /// </summary>
        private Task CloudRefreshTask { get; set; } = Task.FromResult(true);

        /// <summary>
        /// Shared token source. Cancelling it signals the running cloud refresh, which
        /// StartRealTime then awaits through CloudRefreshTask.
        /// </summary>
        private readonly CancellationTokenSource cloudRefreshCancellation = new CancellationTokenSource();

        /// <summary>
        /// Asks the running cloud refresh to stop; CloudRefreshTask completes once it has.
        /// </summary>
        private void ExecuteCancelCloudRefreshCommand()
        {
            cloudRefreshCancellation.Cancel();
        }

        /// <summary>
        /// Starts real time collection for the specified devices.
        /// </summary>
        /// <param name="devices">The devices to start.</param>
        /// <returns>Task.</returns>
        private async Task StartRealTime(ObservableCollection<Device> devices, bool isMiWi)
        {
			// Settings are read once, on the calling thread, so every device in this batch starts
			// with the same rate and dates.
			var readingRate = LORRIRIA.Properties.Settings.Default.ReadingRate;
            var startDate = LORRIRIA.Properties.Settings.Default.RealTimeStartDateTime;
            var endDate = LORRIRIA.Properties.Settings.Default.RealTimeEndDateTime;
            try
            {
                // Real time is not started while a cloud refresh runs: the refresh is cancelled
                // and its task awaited first.
                if (m_isCloudRefreshing)
                {
                    ExecuteCancelCloudRefreshCommand();
                    await CloudRefreshTask;
                }

                await Task.Factory.StartNew(() =>
                {
                    // CurrentUICulture is set per thread. It is set here on the task thread and
                    // again inside each Parallel.ForEach body, which may run on other pool
                    // threads, so localized resources used during start follow the culture chosen
                    // in LocalizeDictionary.
                    Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                    Parallel.ForEach(devices, device =>
                    {
                        Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                        // The MiWi path also passes the end date, through IReadingReportingDevice.
                        // A device that does not implement that interface turns the as-cast into
                        // null and throws, and the exception ends up in the catch below. The rate
                        // is truncated to whole seconds, so 90.5 s becomes 90.
                        if (isMiWi)
                        {
                            (device as IReadingReportingDevice).StartRealtime((int)readingRate.TotalSeconds, startDate, endDate);
                        }
                        else
                        {
                            device.StartRealtime((int)readingRate.TotalSeconds, startDate);
                        }
                        // rtLock serializes the audit trail and usage statistics writes made from
                        // the parallel bodies.
                        lock (rtLock)
                        {
                            // When the start date converted to UTC equals
                            // DateTimeExtensions.MinValueUTC, the audit entry shows the current
                            // local time instead of the stored start date.
                            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.StartedDeviceInRealTimeFormat,
								device.SerialNumber, device.ID, startDate.ToUniversalTime() == DateTimeExtensions.MinValueUTC ? DateTime.Now.ToString() : startDate.ToString() ));
                            StatisticsManager.UsageStats.AppendStartStatistics(device, UsageStatistics.UsageStatistics.StartType.RealTimeStart);
                        }
                    });
                });
            }
            catch (AggregateException ae)
            {
                // Parallel.ForEach gathers body exceptions into an AggregateException, and the
                // StartNew task faults with it. Await rethrows that inner AggregateException, so
                // InnerExceptions here are the per-device failures, each logged on its own.
                foreach (var ex in ae.InnerExceptions)
                {
                    AppendLogError(new MTError(Properties.Resources.UnableToStartRealTimeMode, ex, string.Empty, ex.Message));
                }
            }
        }

        /// <summary>
        /// Starts realtime collection for the specified device.
        /// </summary>
        /// <param name="device">The device to start realtime collection for.</param>
        private void RtStart(Device device, bool isMiWi)
        {
			// Single-device counterpart of StartRealTime, with the same settings, MiWi branch, and
			// audit and statistics writes under rtLock. It runs synchronously on the caller's
			// thread, does not touch the cloud refresh, and lets exceptions reach the caller.
			var readingRate = LORRIRIA.Properties.Settings.Default.ReadingRate;
            var startDate = LORRIRIA.Properties.Settings.Default.RealTimeStartDateTime;
            var endDate = LORRIRIA.Properties.Settings.Default.RealTimeEndDateTime;
            if (isMiWi)
            {
                (device as IReadingReportingDevice).StartRealtime((int)readingRate.TotalSeconds, startDate, endDate);
            }
            else
            {
                device.StartRealtime((int)readingRate.TotalSeconds, startDate);
            }
            lock (rtLock)
            {
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.StartedDeviceInRealTimeFormat,
					device.SerialNumber, device.ID, startDate.ToUniversalTime() == DateTimeExtensions.MinValueUTC ? DateTime.Now.ToString() : startDate.ToString()));
                StatisticsManager.UsageStats.AppendStartStatistics(device, UsageStatistics.UsageStatistics.StartType.RealTimeStart);
            }
        }
        #endregion

        /// <summary>
        /// Appends an error message to be displayed in the logging window.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public void AppendLogError(Exception ex, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The caller-info attributes fill in the member, file and line at each call site. Each
            // of these three overloads wraps its arguments in an MTError and forwards it to the
            // MTError overload.
            AppendLogError(new MTError(ex, callerMemberName, sourceFilePath, sourceLineNumber));
        }

        /// <summary>
        /// Appends an error message to be displayed in the logging window.
        /// </summary>
        /// <param name="titleText">The title.</param>
        /// <param name="ex">The exception.</param>
        public void AppendLogError(string titleText, Exception ex, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            AppendLogError(new MTError(titleText, ex, callerMemberName, sourceFilePath, sourceLineNumber));
        }

        /// <summary>
        /// Appends an error message to be displayed in the logging window.
        /// </summary>
        /// <param name="titleText">The title.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="detailsText">The details text.</param>
        public void AppendLogError(string titleText, Exception ex, string detailsText, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            AppendLogError(new MTError(titleText, ex, detailsText, callerMemberName, sourceFilePath, sourceLineNumber));
        }

        /// <summary>
        /// Exports the specified data based on current settings in the Properties.AutoSaveData.
        /// </summary>
        /// <param name="data">The data.</param>
        public void GenerateReports(Dataset data)
        {
            // The reports form a chain. The graph is built from the dataset; a grid is built from
            // the graph if one exists, else from the dataset; statistics are built from whichever
            // report was made last, else from the dataset. Each enabled view gets its own window
            // and audit entry, and with all three settings off nothing is shown.
            LORRIRIA.Reports.MTReport currentReport = null;
            if (LORRIRIA.Properties.Settings.Default.ShowGraphOnDownload)
            {
                currentReport = new LORRIRIA.Reports.Graph.MTGraph(data);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewGraphFromDatasetFormat, data.GetFullString()));
                GenerateReportWindow(currentReport);
            }

            if (LORRIRIA.Properties.Settings.Default.ShowGridOnDownload)
            {
                if (currentReport == null)
                {
                    currentReport = new MTGrid(data);

                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewDataTableFromDatasetFormat, data.GetFullString()));
                }
                else
                {
                    // currentReport refers to the new grid after this line, so the audit entry
                    // records the grid's title rather than the graph's.
                    currentReport = new MTGrid(currentReport);
                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewDataTableFromReportFormat, currentReport.Title));
                }

                GenerateReportWindow(currentReport);
            }

            if (LORRIRIA.Properties.Settings.Default.ShowStatisticsOnDownload)
            {
                if (currentReport == null)
                {
                    currentReport = new MTStatisticsView(data);
                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewStatisticsViewFromDatasetFormat, data.GetFullString()));
                }
                else
                {
                    // As with the grid, the title logged after this line is that of the new
                    // statistics view.
                    currentReport = new MTStatisticsView(currentReport);
                    Secure.WriteToAuditTrail(string.Format(AuditTrailRes.GeneratedNewStatisticsViewFromReportFormat, currentReport.Title));
                }

                GenerateReportWindow(currentReport);
            }
        }

        /// <summary>
        /// Appends the accepted readings to the dataset and stores them with it.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <param name="acceptedReadings">The accepted readings.</param>
        private void AppendAcceptedReadings(Dataset dataset, IList<VelleNix.Device.ReadingValue> acceptedReadings)
        {
            // Readings are added to the dataset on the UI thread. Once that returns, they are
            // imported into the database from the calling thread. The dataset is refreshed in the
            // directory view only when the selected directory is a DSDirectoryViewModel.
            Dispatcher.Invoke(() => dataset.AddReadings(acceptedReadings));
            DatabaseManager.ImportRealTimeReadings(acceptedReadings, dataset);
            if (DirectoryVM.SelectedDirectory is DSDirectoryViewModel)
            {
                ((DSDirectoryViewModel)DirectoryVM.SelectedDirectory).RefreshDataset(dataset);
            }
        }

        #region Auto Refresh

        /// <summary>
        /// Purges the older handles based on current settings.
        /// </summary>
        private static void PurgeOlderRtHandles()
        {
            // Only the sign of AutoPurgeRealtimeDevices is tested here: any value above zero
            // enables the purge, and zero or less skips it.
            var autoPurgedHandles = LORRIRIA.Properties.Settings.Default.AutoPurgeRealtimeDevices;
            var autoPurgeTime = LORRIRIA.Properties.Settings.Default.AutoPurgeTime;

            if (autoPurgedHandles > 0)
            {
                ConcurrentBag<Device> purgeHandles = new ConcurrentBag<Device>();
                // Providers and their attached devices are scanned in parallel, so candidates are
                // collected in a ConcurrentBag.
                Parallel.ForEach(CommManager.Providers, provider =>
                {
                    Parallel.ForEach(provider.AttachedDevices, device =>
                    {
                        // Only devices with a real start date count. A parseable MaxUntilShutdown
                        // later than the start becomes the deadline; otherwise the age since start
                        // is compared with AutoPurgeTime. Example: a device started at 10:00 with
                        // a two-hour purge time and no shutdown time is picked at any check after
                        // 12:00. With a shutdown time of 11:00 it is picked once the clock reaches
                        // 11:00.
                        if (device.StartRealTimeDate.HasValue && device.StartRealTimeDate.Value != DateTime.MinValue)
                        {
                            DateTime timeToCheck;
                            if (DateTime.TryParse(device.GetExtraData(Device.ExtraData.MaxUntilShutdown), out timeToCheck))
                            {
                                if (timeToCheck > device.StartRealTimeDate.Value)
                                {
                                    if (timeToCheck <= DateTime.Now)
                                    {
                                        purgeHandles.Add(device);
                                    }
                                }
                                else if ((DateTime.Now - device.StartRealTimeDate.Value) > autoPurgeTime)
                                {
                                    purgeHandles.Add(device);
                                }
                            }
                            else if ((DateTime.Now - device.StartRealTimeDate.Value) > autoPurgeTime)
                            {
                                purgeHandles.Add(device);
                            }
                        }
                    });
                });

                if (purgeHandles.Any())
                {
                    // The audit entry records how many devices are about to be stopped, before any
                    // stop is tried.
                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.EndedRealTimeDurationDevicesFormat, purgeHandles.Count()));
                    Parallel.ForEach(purgeHandles, device =>
                    {
                        try
                        {
                            // A full stop is tried first. If it throws, a stop WithoutReset
                            // follows, and if that also throws, the failure is written to the
                            // audit trail rather than rethrown.
                            device.StopRealtime();
                        }
                        catch
                        {
                            try
                            {
                                device.StopRealtime(StopOptions.WithoutReset);
                            }
                            catch (Exception ex)
                            {
                                Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.UnableToEndRealTimeForDeviceFormat, device.ToDisplayString(), ex.Message));
                            }
                        }
                    });
                }
            }
        }
        #endregion

        #region GenerateReportWindow

        /// <summary>
        /// Convert the file to an excel file.
        /// </summary>
        /// <param name="filePath">The path to the file.</param>
        private void ConvertToExcel(string filePath)
        {
            try
            {
                // The cast throws if the loaded file is not an MTFFReport. That error, like any
                // export error, is caught below and shown in a message box.
                LORRIRIA.Reports.MTReport report = ((MTFFReport)VelleNixFileFormat.Load(filePath)).Report;
                ExcelExporter excel = new ExcelExporter(report);
                excel.MaxRowsPerWorksheet = LORRIRIA.Properties.Settings.Default.MaxRowsPerWorksheet;
                // The workbook is written beside the report's LastSaveLocation, with its extension
                // changed to AutoSaveExtension, and not beside filePath.
                var excelFile = Path.ChangeExtension(report.LastSaveLocation, LORRIRIA.Properties.Resources.AutoSaveExtension);
                excel.Save(excelFile);
                Secure.WriteToAuditTrail(String.Format(AuditTrailRes.CopiedDataToExcelFormat, report.Title));
            }
            catch (Exception ex)
            {
                // The format puts the file path first, then a newline, then the localized error
                // text: {0} is the path, {2} the newline and {1} the message.
                MessageBox.Show(String.Format("{0}{2}{1}", filePath, String.Format(Properties.Resources.UnableToExportToExcelFormat, ex.Message), Environment.NewLine),
                    Properties.Resources.UnableToExport);
            }
        }

		/// <summary>
		/// Copies the data to excel.
		/// </summary>
		public void CopyDataToExcel()
        {
            // Settings are captured before the worker starts. CurrentReport is read only when the
            // dispatched export runs.
            int maxRows = LORRIRIA.Properties.Settings.Default.MaxRowsPerWorksheet;
            var displayChart = LORRIRIA.Properties.Settings.Default.DisplayChartOnCopy;
            var crop = LORRIRIA.Properties.Settings.Default.CropToGraphRange;
            var loadTask = new System.ComponentModel.BackgroundWorker();
            loadTask.DoWork += (sender, e) =>
            {
                // The worker hands the export straight back to the UI thread at Background
                // priority. The export itself runs on the dispatcher, and the worker only defers
                // it past the current call.
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        new ExcelExporter(this.CurrentReport)
                        {
                            MaxRowsPerWorksheet = maxRows,
                            GenerateChart = displayChart,
                            CropToSelected = crop
                        }.Export();

                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.CopiedDataToExcelFormat, this.CurrentReport.Title));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                            String.Format(LORRIRIA.Properties.Resources.UnableToExportToExcelFormat, ex.Message),
                            LORRIRIA.Properties.Resources.UnableToExport);
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            };
            loadTask.RunWorkerAsync();
        }

        /// <summary>
        /// Convert all opened files to excel.
        /// </summary>
        /// <param name="files">The files.</param>
        public void WriteToExcel(string[] files)
        {
            // Same pattern as CopyDataToExcel, with every file exported inside one dispatcher
            // call. A file that fails shows a modal message box naming it, and then the loop moves
            // on to the next file.
            int maxRows = LORRIRIA.Properties.Settings.Default.MaxRowsPerWorksheet;
            var loadTask = new System.ComponentModel.BackgroundWorker();
            loadTask.DoWork += (sender, e) =>
            {
                Dispatcher.Invoke(() =>
                {
                    foreach (var file in files)
                    {
                        try
                        {
                            LORRIRIA.Reports.MTReport report = ((MTFFReport)VelleNixFileFormat.Load(file)).Report;
                            ExcelExporter excel = new ExcelExporter(report);
                            excel.MaxRowsPerWorksheet = maxRows;
                            var excelFile = Path.ChangeExtension(report.LastSaveLocation, LORRIRIA.Properties.Resources.AutoSaveExtension);
                            excel.Save(excelFile);
                            Secure.WriteToAuditTrail(String.Format(AuditTrailRes.CopiedDataToExcelFormat, report.Title));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(String.Format("{0}{2}{1}", file, String.Format(Properties.Resources.UnableToExportToExcelFormat, ex.Message), Environment.NewLine),
                                LORRIRIA.Properties.Resources.UnableToExport);
                        }
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            };
            loadTask.RunWorkerAsync();
        }
        #endregion

        #region UTILITIES

        /// <summary>
        /// Invokes on the dispatcher so that callers on any thread can set the clipboard, which WPF
        /// requires from an STA thread. The call blocks until the data has been set.
        /// </summary>
        public void CopyResultsToClipboard(object content)
        {
            Dispatcher.Invoke(() =>
            {
                Clipboard.SetDataObject(content);
            });
        }

        #endregion
    }
}
