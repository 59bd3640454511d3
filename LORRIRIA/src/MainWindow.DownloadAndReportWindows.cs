using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;

using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using VelleNix;
using VelleNix.Channels;
using LORRIRIA.Cloud;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using System.Timers;
using LORRIRIA.Security;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.Dialogs;
using LORRIRIA.SessionTracking;
using System.IO;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region Helper Methods

        #region UI

        /// <summary>
        /// Restores the tree state from the view.
        /// </summary>
        private void RestoreTreeState(System.Windows.Controls.TreeView tree, string file)
        {
            // Any failure, such as a missing file, bad XML or the wrong element type, is
            // swallowed. It is only written to the console, and the tree keeps its current state.
            try
            {
                List<bool> state;
                using (StreamReader sr = new StreamReader(file))
                {
                    XmlSerializer xmlser = new XmlSerializer(typeof(List<bool>));
                    state = (List<bool>)xmlser.Deserialize(sr);
                    sr.Close();
                }

                // One index is shared across the whole recursive walk. The saved list is read as a
                // flat, depth-first sequence of expansion flags, one per non-root directory.
                int index = 0;
                foreach (DirectoryClasses.DirectoryViewModel item in tree.Items)
                    RestoreTreeItemState(item, state, ref index);
            }
            catch
            {
                Console.WriteLine(@"Error: Unable to retrieve tree state.");
            }
        }

        /// <summary>
        /// Helper method for restoring the tree state for each item.
        /// </summary>
        private void RestoreTreeItemState(DirectoryClasses.DirectoryViewModel item, List<bool> list, ref int index)
        {
            // If the saved list is shorter than the tree, the remaining items keep their current
            // expansion.
            if (index >= list.Count)
                return;

            // Only DBDirectoryViewModel items are walked. Any other item takes no flag and its
            // children are never visited.
            if (item is DirectoryClasses.DBDirectoryViewModel)
            {
                // Root directories are always expanded and take no entry from the list. Only child
                // directories consume a flag, in visiting order.
                if ((item as DirectoryClasses.DBDirectoryViewModel).Directory.Parent == null)
                {
                    item.IsExpanded = true;
                }
                else
                {
                    item.IsExpanded = list[index++];
                }

                foreach (var child in item.Children)
                    RestoreTreeItemState(child, list, ref index);
            }
        }

        #endregion

        /// <summary>
        /// Check if the device needs to be unlocked. If the device needs to be unlocked and the unlock fails, returns false.
        /// Returns true if the device does not need to be unlocked or successfully unlocks.
        /// </summary>
        private bool PromptPassword(Device device)
        {
            if (device.IsPasswordSet)
            {
                var dialog = new PasswordDialog(device, true);
                dialog.Owner = this;
                dialog.ShowDialog();

                // A dialog that does not confirm the password makes the caller skip the device.
                if (!dialog.DialogResult.Value)
                    return false;
            }
            return true;
        }

        #region RealtimeAlarming

        /// <summary>
        /// Helper method for starting a device and adding it and queuing up 
        /// the refresh realtime info timer to query refresh
        /// </summary>
        private void StartRefreshCallback(object sender)
        {
            // Get the device for the next refresh based off of the sender object
            Device device = sender as Device;
            // A sender that is not a Device is ignored and is not removed from the queue.
            if (device != null)
            {
                // Only queue the next refresh if the device is ready
                if (device.IsReady)
                {
                    try
                    {
                        // Attempt to refresh the realtime info
                        device.Refresh();
                    }
                    catch (Exception e)
                    {
                        // Log any errors while downloading the realtime info
                        MTDeviceError error = new MTDeviceError(device,
                            string.Format(Properties.Resources.ErrorRefreshingFormat, e.Message));
                        // The error is logged rather than rethrown, so one failing device does not
                        // stop the callback.
                        AppendLogError(error);
                    }
                }

                // Removal from the delay-start queue happens whether or not the device was ready
                // and whether or not the refresh failed.
                CheckRemoveFromDelayStartQueue(device);
            }
        }

        /// <summary>
        /// Helper method for removing items from the RealtimeDataset and to mark any windows that
        /// reference this data set that the storage has been changed.
        /// </summary>
        private void RemoveRealtimeDataset(RealtimeDataset dataset)
        {
            // Nothing to do here, just return
            if (dataset == null)
                return;

            dataset.StopTimer?.Dispose();
            // Update the realtime dataset erases all datapoints from the database
            DatabaseManager.UpdateRealtimeDatasetPoints(dataset.Dataset);
            // The dataset is dropped from realtime monitoring after its stored points are updated.
            // Reports using it then get their cooling flags recalculated.
            RealtimeAlarming.RealtimeDatasets.Remove(dataset);

            foreach (MTReport report in OpenReports.Where(r => r.Children.Datasets.Any(d => d.DatabaseKey == dataset.Dataset.DatabaseKey)))
            {
                report.RecalculateCoolingFlags(true);

                // Autoscroll is disabled only when no dataset left in the graph is still
                // monitored in realtime (their devices are clones, never reading themselves).
                if (report.Type == ReportType.Graph)
                {
                    // Disables the auto scrolling if the real time dataset is not in the report
                    if (report.Children.OfType<DatasetViewState>().All(a => !RealtimeAlarming.RealtimeDatasets.Any(r => r.Dataset == a.Dataset)))
                        (report as LORRIRIA.Reports.Graph.MTGraph).DisableHorizontalAutoscrolling();
                }
            }
        }

        #endregion

        #region BackgroundWorker

        /// <summary>
        /// Helper method for displaying the error and logging it for incomplete downloads
        /// </summary>
        private void workerDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gets the information from the Device object
            Device device = ((object[])e.Argument)[0] as Device;
            // Gets the culture information from the main thread (where the cultureInfo was being set)
            System.Globalization.CultureInfo cultureInfo = ((object[])e.Argument)[1] as System.Globalization.CultureInfo;
            // The argument array layout is [0] Device, [1] CultureInfo, [2] autoStop, [3] clear.
            // Unboxing throws if the last two are missing or not bool.
            bool autoStop = (bool)((object[])e.Argument)[2];
            var clear = (bool)((object[])e.Argument)[3];
            // The worker thread gets the caller's formatting culture. The UI culture is left
            // unchanged.
            Thread.CurrentThread.CurrentCulture = cultureInfo;

            // Not all devices have a 'HasData' flag (like DataShuttles), so we have to check for that too.
            if (clear || device.HasData)
            {
                try
                {
                    // The device is stopped before the download when autoStop is requested, so the
                    // download happens after logging ends.
                    if (autoStop)
                        device.Stop();

                    // Download the device on this worker thread
                    Dataset data = device.Download(clear);
                    if (data == null)
                    {
                        MarkDownloadComplete(device);
                        // This message box is shown from the worker thread, not through the
                        // Dispatcher.
                        MessageBox.Show(string.Format(Properties.Resources.DeviceDoesNotContainDataFormat, device.SerialNumber, device.ID), Properties.Resources.NoDataToDownload);
                        return;
                    }

                    // Disables the thermocouple wire channels
                    if (data.Device.Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
                        foreach (Channel channel in data.Device.Channels.Where(a => !a.HasThermocouple))
                            channel.Visible = false;

                    // Check for certain log state statuses
                    if (device.Features.HasPowerStatus)
                    {
                        // If the device was reset while delay start has been issued
                        if (device.PowerStatus.ResetWhileDelayStart)
                            AppendLogError(new MTDeviceResetNotification(device, Properties.Resources.DeviceLostPowerWaitingToStart));

                        // If the device was reset while running
                        if (device.PowerStatus.ResetWhileLogging)
                            AppendLogError(new MTDeviceResetNotification(device, Properties.Resources.DeviceLostPowerRunning));
                    }

                    // Processes the dataset
                    ProcessDownload(data, true);
                }
                catch (Exception ex)
                {
                    // A failed download is still counted as complete, so its batch group can
                    // finish and be removed.
                    MarkDownloadComplete(device);

                    // Logs the exception
                    AppendLogError(new MTDeviceError(device, string.Format(Properties.Resources.ErrorDownloadingDataset, ex.Message)));
                }
            }
            // This device has no data, so we update the DeviceDownloadStatus and leave the method
            else
            {
                // Marked complete before the message, so the batch group can close even while the
                // box is open.
                MarkDownloadComplete(device);
                // Invoke blocks this worker until the user dismisses the message box.
                Dispatcher.Invoke(new Action(() =>
                {
                    // Indicates that there is nothing to download
                    MessageBox.Show(string.Format(Properties.Resources.DeviceDoesNotContainDataFormat, device.SerialNumber, device.ID), Properties.Resources.NoDataToDownload);
                }));
            }
        }

        /// <summary>
        /// Helper method for updating the UI within the background thread.
        /// </summary>
        private void workerDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs once for each worker, including when DoWork threw.
            busyThreads--;
            ((BackgroundWorker)sender).Dispose();
        }

        /// <summary>
        /// Helper method for setting hte device as having been downloaded and removing them from the batchDownloadDeviceGroups
        /// if all devices have been complete.
        /// </summary>
        private void MarkDownloadComplete(Device device)
        {
            // Uses the first batch group that contains the device. With no such group the
            // checklist is null and nothing changes.
            MarkDownloadComplete(device, null, batchDownloadDeviceGroups.FirstOrDefault(a => a.ContainsKey(device)));
        }

        /// <summary>
        /// Helper method for setting hte device as having been downloaded and removing them from the batchDownloadDeviceGroups
        /// if all devices have been complete.
        /// </summary>
        private void MarkDownloadComplete(Device device, Dataset dataset, Dictionary<Device, List<DeviceDownloadStatus>> deviceChecklist)
        {
            if (deviceChecklist != null)
            {
                List<DeviceDownloadStatus> deviceStatuses;
                // A device that is not in this group leaves the group untouched.
                if (!deviceChecklist.TryGetValue(device, out deviceStatuses))
                    return;

                // attempt to find the exact device status with the dataset, if which case this must be from a stop and download request.  If not
                // a stop and download request, then the second query is used which tries to find the first download status without a dataset.
                DeviceDownloadStatus deviceStatus = deviceStatuses.FirstOrDefault(a => a.Dataset == dataset) ?? deviceStatuses.FirstOrDefault(a => a.Dataset == null);
                // If no status matches, nothing is marked, but the group-complete check below
                // still runs.
                if (deviceStatus != null)
                {
                    // Recording the dataset ties this status to that download. A later call with
                    // the same dataset finds it through the first query.
                    deviceStatus.Dataset = dataset;
                    deviceStatus.IsComplete = true;
                }

                // Once everything is complete, then remove the checklist for this set from the list
                if (deviceChecklist.Values.All(statuses => { return statuses.All(a => a.IsComplete); }))
                    batchDownloadDeviceGroups.Remove(deviceChecklist);
            }
        }

        /// <summary>
        /// A downloaded dataset is counted and audited as the workflow and cloud downloads do it,
        /// marked done in its download batch, and queued for CheckImportQueue, which stores it and,
        /// when show is set, adds it to a report.
        /// </summary>
        private void ProcessDownload(Dataset dataset, bool show)
        {
            UsageStatistics.StatisticsManager.UsageStats.AppendDownloadStatistics(dataset);
            Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.DownloadedDataFromDeviceFormat, dataset.Device.SerialNumber, dataset.Device.ID));
            MarkDownloadComplete(dataset.Device, dataset, batchDownloadDeviceGroups.FirstOrDefault(a => a.ContainsKey(dataset.Device)));
            datasetImportQueue.Add(new Tuple<Dataset, bool>(dataset, show));
        }

        #endregion

        /// <summary>
        /// Helper method for creating datasets for realtime devices
        /// </summary>
        private Dataset CreateRealtimeDataset(Device device, Device.ReadingRateInfo readingRate, DateTime endTime)
        {
            if (device.IsCloudEnabled())
            {
                // Registering supporting devices runs on a background task that is not awaited.
                // The dataset is created without waiting for it.
                Task.Factory.StartNew(() => {
                    if (Session.IsSessionEnabled)
                    {
                        (device as CloudDevice).AddSupportingDevice(Session.Connection.DeviceKey);
                        (device as CloudDevice).AddSupportingDevice(Session.Connection.UserKey);
                    }
                });
            }

            Dataset dataset = new Dataset(device, readingRate, true);

            // Disables the thermocouple wire channels
            if (dataset.Device.Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
                foreach (Channel channel in dataset.Device.Channels.Where(a => !a.HasThermocouple))
                    channel.Visible = false;

            // Add the dataset to the realtime datasets before importing it
            if (!(device is IReadingReportingDevice) || device.IsRunning)
                RealtimeAlarming.RealtimeDatasets.Add(new RealtimeDataset(dataset, endTime));

            // Send to the database
            RealTimeDeviceSaveFolderPair pair = RealtimeAlarming.InitialSaveLocations.FirstOrDefault(a => a.Device.Equals(device));
            LORRIRIA.Database.DSDirectory directory = null;
            // A pending initial save folder is used once and then removed. Later datasets for the
            // same device are imported with a null directory.
            if (pair != null)
            {
                directory = DatabaseManager.GetDatasetFolder(pair.SaveFolder);
                RealtimeAlarming.InitialSaveLocations.Remove(pair);
            }

            // Import the dataset
            DatabaseManager.ImportDataset(dataset, directory);
            // Updated after the import, so the dataset already has its database record.
            RepositoryHub.Dataset.Update(dataset);

            return dataset;
        }

        /// <summary>
        /// Helper method for displaying parameter information about unclaimed devices.
        /// </summary>
        private void DisplayUnclaimedDevices(List<String> devices)
        {
            // Aggregate throws on an empty list, hence the count check. Example: ["A", "B"]
            // becomes "A\nB".
            if (devices.Count > 0)
            {
                string message = string.Format(Properties.Resources.CannotPerformOperationsOnUnclaimedDevicesFormat,
                    devices.Aggregate((a, b) => { return a + "\n" + b; }));
                MessageBox.Show(message, Properties.Resources.UnclaimedDevices);
            }
        }

        #region Window Methods

        /// <summary>
        /// Called when a window is closed
        /// </summary>
        private void dockSite_WindowClosed(object sender, DockingWindowsEventArgs e)
        {
            // If there are no more windows left, return null
            if (dockSite.PrimaryDocument is ReportWindow window)
            {
                // After a close, the remaining primary document, if any, becomes the current
                // report.
                CurrentReport = window.ReportItem;
            }
            else
            {
                CurrentReport = null;
            }

            if (e.Windows.FirstOrDefault() is ReportWindow closedWindow)
            {
                // Only the first closed window is unsubscribed from the click handler.
                closedWindow.PreviewMouseDown -= new MouseButtonEventHandler(dw_PreviewMouseDown);
            }
        }

        /// <summary>
        /// Called when the primary document (selected report) changes
        /// </summary>
        private void dockSite_PrimaryDocumentChanged(object sender, DockingWindowEventArgs e)
        {
            if (e.Window is ReportWindow window)
            {
                CurrentReport = window.ReportItem;
            }
            else
            {
                CurrentReport = null;
            }
        }

        #endregion

        /// <summary>
        /// Helper method for loading and displaying the report item from the database.
        /// </summary>
        private void LoadAndDisplayReport(VelleNix.IHaveDatabaseKey item)
        {
            LoadAndDisplayReport(item.DatabaseKey);
        }

        /// <summary>
        /// Helper method for loading and displaying the report item from the database.
        /// </summary>
        private void LoadAndDisplayReport(long reportID)
        {
            try
            {
                // Load the report and pass it all the way down to OpenAndDisplayFile
                MTReport report = DatabaseManager.GetReport(reportID);
                CheckDisplayReport(report);
            }
            catch (Exception error)
            {
                AppendLogError(new MTError(Properties.Resources.UnableToLoadReport, error, null, error.Message));
            }
        }

        /// <summary>
        /// Helper method for checking to display the report
        /// </summary>
        public void CheckDisplayReport(MTReport report)
        {
            // A report whose DatabaseKey is already open is activated instead of being opened a
            // second time.
            var windowResult = dockSite.Documents.Where(a => a is ReportWindow).Cast<ReportWindow>().FirstOrDefault(a => a.ReportItem.DatabaseKey == report.DatabaseKey);
            if (windowResult != null)
            {
                windowResult.Activate();
            }
            else
            {
                // Generate the report
                GenerateReportWindow(report);
                UpdateUIStatus(string.Format(Properties.Resources.SuccessfullyLoadedReportFormat, report.Title));
            }
        }

        /// <summary>
        /// Helper method for creating and displaying a report from datasets.
        /// </summary>
        public void CreateAndDisplayReportFromDatasets(ReportType type, IList<Dataset> datasets)
        {
            // Nothing to display
            if (datasets.Count == 0)
                return;

            // Make sure the datasets are prepared for display
            MTReport report = null;
            // Select is deferred, so PrepareForDisplay runs only when First and the Skip loop
            // enumerate it. The Skip loop starts from the beginning again, so the first dataset is
            // prepared a second time there.
            var prepped = datasets.Select(a => a.PrepareForDisplay());
            Dataset first = prepped.First();
            switch (type)
            {
                case ReportType.Graph:
                    report = new LORRIRIA.Reports.Graph.MTGraph(first);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.GeneratedNewGraphFromDatasetFormat, first.GetFullString()));
                    break;

                case ReportType.Grid:
                    report = new LORRIRIA.Reports.Grid.MTGrid(first);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.GeneratedNewDataTableFromDatasetFormat, first.GetFullString()));
                    break;

                case ReportType.Statistics:
                    report = new LORRIRIA.Reports.Statistics.MTStatisticsView(first);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.GeneratedNewStatisticsViewFromDatasetFormat, first.GetFullString()));
                    break;
            }

            // Report types other than Graph, Grid and Statistics produce no window.
            if (report == null)
                return;

            if (datasets.Count > 1)
            {
                // Add the other datasets to the report
                foreach (Dataset item in prepped.Skip(1))
                {
                    report.AddDataset(item);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AddedDatasetToReportFormat, item.GetFullString(), report.Title));
                }
            }

            // Generate the report
            GenerateReportWindow(report);
        }

        /// <summary>
        /// Creates a dataset and its report
        /// </summary>
        private void DisplayDownloadedData(Dataset data)
        {
            // A download with no readings opens no report.
            if (data.Readings.Count == 0)
                return;

            MTReport currentReport = null;
            Helpers.DisplayLoadingScreen(() =>
            {
                currentReport = new LORRIRIA.Reports.Graph.MTGraph(data);
                Secure.WriteToAuditTrail(String.Format(Properties.AuditTrailRes.GeneratedNewGraphFromDevice, currentReport.Title));

                GenerateReportWindow(currentReport);
            });
        }

        #region Ribbon Tab/Window Methods

        /// <summary>
        /// Helper method for creating a new report window
        /// </summary>
        private ReportWindow CreateWindow(MTReport report)
        {
            ReportWindow window = new ReportWindow(dockSite, report);
            // Only reports last saved to a file show their location as the tab tooltip.
            if (report.LastSaveDestination == SaveDestination.File)
                window.TabToolTip = report.LastSaveLocation;
            window.PreviewMouseDown += new MouseButtonEventHandler(dw_PreviewMouseDown);
            window.Activate();
            window.CanAttach = true;

            // Updates the ribbon
            ribbon.SelectedTab = reportTab;
            CurrentReport = report;

            // Apply default flags based on settings
            if (Preferences.CoolingFlags.Flags.Count > 0)
            {
                // Default cooling flags are applied only to editable reports that have none. A
                // deep copy keeps later edits from changing the preferences.
                if (report.CoolingFlags == null && !report.IsLocked && !report.IsReadOnly)
                {
                    // CurrentReport is this report here, since it was set just above.
                    bool previousModified = CurrentReport.Modified;
                    report.CoolingFlags = Preferences.CoolingFlags.DeepCopy();

                    // Flags are not recalculated while any dataset of the report is being
                    // monitored in realtime.
                    if (!report.Children.Datasets.Any(a => RealtimeAlarming.RealtimeDatasets.Any(d => d.Dataset == a)))
                        report.RecalculateCoolingFlags(true);

                    // Hidden default flags should not leave the report marked as unsaved, so the
                    // earlier Modified value is restored.
                    if (!Preferences.CoolingFlags.DisplayFlags)
                        CurrentReport.Modified = previousModified;
                }
            }

            // A report with no children never starts out marked as modified.
            if (report.Children.Count == 0)
                report.Modified = false;

            return window;
        }

        /// <summary>
        /// Called when the window is clicked
        /// </summary>
        private void dw_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ribbon.SelectedTab = reportTab;
            if (sender is ReportWindow window)
                CurrentReport = window.ReportItem;
            else
                CurrentReport = null;
        }

        /// <summary>
        /// Processes when the folder tree is selected
        /// </summary>
        private void folderTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selecting a folder switches to the file view.
            twFileView.IsSelected = true;
            DirectoryClasses.DirectoryViewModel item = DirectoryVM.SelectedDirectory;
            if (item is DirectoryClasses.DSDirectoryViewModel)
                (item as DirectoryClasses.DSDirectoryViewModel).ReloadDatasets();
            else if (item is DirectoryClasses.RPTDirectoryViewModel)
                (item as DirectoryClasses.RPTDirectoryViewModel).ReloadReports();

            // The search is cleared, then the item captured before the reload is selected again.
            DirectoryVM.SearchText = string.Empty;
            DirectoryVM.SelectedDirectory = item;
        }

        /// <summary>
        ///  Processes when the datasetView is selected
        /// </summary>
        private void DatasetViewTree_MouseDown(object sender, MouseButtonEventArgs e)
        {
            twFileView.IsSelected = true;
        }

        #endregion

        #region BM_Security

        /// <summary>
        /// Opens the Security Settings Dialog and configures it appropriately
        /// </summary>
        private void miSecuritySettings_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Display the error if the email settings are not valid
            if (!EmailHelper.ValidateEmailSettings())
            {
                // Security settings need valid email settings. If the options dialog returns
                // false, the security dialog is not opened.
                MessageBox.Show(Properties.Resources.EmailSettingsNotConfigured, Properties.Resources.EmailSettingsMustBeConfigured);
                SettingsDialog window = new SettingsDialog();
                window.EmailSettingsTab.IsSelected = true;
                if (!ShowOptionsDialog(window))
                    return;
            }

            Window dialog = new LORRIRIA.Security.SecuritySettingsDialog();
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the user password dialog for changing passwords.
        /// </summary>
        private void miChangePassword_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Window dialog = new LORRIRIA.Security.UserPasswordDialog();
            dialog.Owner = this;
            dialog.ShowDialog();
        }
        #endregion

        #endregion
    }
}
