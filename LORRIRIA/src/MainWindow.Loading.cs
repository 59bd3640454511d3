/*
 * Runs the main window's startup and its background loops. Window_Loaded binds tooltips, sets
 * which interfaces the device search uses, opens command-line files, restores tree and grid state,
 * starts two one-shot timers and updates interop services on a worker task; window_ContentRendered
 * then wires cloud events and restores the alarm log. The CheckImportQueue timer callback drains
 * the dataset import queue, then the realtime readings queue, matching readings to datasets
 * through IsDatasetOfDevice and checking alarm rules, while ProcessCloudReadings uploads cloud
 * readings. Each timer callback stops its timer on entry and re-arms it at the end, so passes
 * never overlap. Other handlers choose drop effects, prompt to save closing reports and show or
 * enable controls by the current user's permissions.
 */
#region

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


#endregion

namespace LORRIRIA
{
    public partial class MainWindow
    {
        /// <summary>
        /// Dragging over the dockSite
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dockSite_DragOver(object sender, DragEventArgs e)
        {
            // Dragged dataset previews may be dropped unless the recycle directory for datasets is
            // selected; the adorner follows the cursor, showing the dragged items with a
            // load-and-display caption.
            if (e.Data.GetDataPresent(typeof(DirectoryClasses.DatasetPreviewViewModel)) && !(DirectoryVM.SelectedDirectory is DirectoryClasses.DSRecycleDirectoryViewModel))
            {
                var datasets = e.Data.GetData(typeof(DirectoryClasses.DatasetPreviewViewModel)) as System.Collections.IList;

                e.Effects = DragDropEffects.Move;
                Helper_Classes.DragAdornerManager.Update(e.GetPosition(Helper_Classes.DragAdornerManager.ViewLayer), datasets, Properties.Resources.LoadAndDisplayDatasetFormat);
            }
            else if (e.Data.GetDataPresent(typeof(DirectoryClasses.ReportDBPreviewViewModel)) && !(DirectoryVM.SelectedDirectory is DirectoryClasses.RPTRecycleDirectoryViewModel))
            {
                // Reports follow the same rule, blocked only while the report recycle directory is
                // selected.
                var reports = e.Data.GetData(typeof(DirectoryClasses.ReportDBPreviewViewModel)) as System.Collections.IList;

                e.Effects = DragDropEffects.Move;
                Helper_Classes.DragAdornerManager.Update(e.GetPosition(Helper_Classes.DragAdornerManager.ViewLayer), reports, Properties.Resources.LoadAndDisplayReportFormat);
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = e.Data.GetData(DataFormats.FileDrop) as string[];

                // Only the first file that IsMTFF accepts matters: it sets Move and the preview
                // and returns at once, setting Handled itself because the shared line at the end
                // is skipped. With no accepted file the effect falls to None.
                foreach (var file in files)
                {
                    if (FileFormat.FileAssociation.IsMTFF(file))
                    {
                        e.Effects = DragDropEffects.Move;
                        e.Handled = true;
                        // The ?? keeps the first preview made, so later drag-over events leave the
                        // field as it is.
                        _externalFilePreview = _externalFilePreview ?? new Helper_Classes.ExternalFilePreviewImageSurrogate(file);
                        Helper_Classes.DragAdornerManager.Update(e.GetPosition(Helper_Classes.DragAdornerManager.ViewLayer), new Helper_Classes.ExternalFilePreviewImageSurrogate(file), Properties.Resources.LoadAndDisplayFileFormat);
                        return;
                    }
                }

                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            // Every branch that doesn't return ends here, so the event is marked handled even when
            // the effect is None.
            e.Handled = true;
        }

        /// <summary>
        /// Opens files selected on the command line.
        /// </summary>
        /// <param name="args">The command line arguments</param>
        public void CheckCommandLineArguments(System.Collections.Generic.IList<string> args)
        {
            var argsValid = args.Count > 1;
            if (argsValid)
            {
                // The program path and arguments containing "EXPANDED" in any letter case are left
                // out of the file list.
                var fileList = args.Skip(1).Where(a => !a.ToUpper().Contains("EXPANDED")).ToList();

                // For example ["app.exe", "a", "Expanded"] gives ["a"]; when every argument is an
                // EXPANDED one, UIOpenFile still receives an empty list.
                UIOpenFile(fileList);
            }
        }

        private void dockSite_WindowClosing(object sender, ActiproSoftware.Windows.Controls.Docking.DockingWindowsEventArgs e)
        {
            // Only report windows count; other closing docking windows never trigger a prompt.
            var reportWindows = e.Windows.OfType<Reports.Grid.ReportWindow>();
            var reportCount = reportWindows.Count();

            // Prompting happens only when the user may save and neither a logout nor the window's
            // own close is in progress; otherwise the windows close without asking.
            if (reportCount != 0  && Security.Secure.CurrentUserHasPermission(Security.UserPermissions.SavePrintDatasets) && !logoutInProgress && !_isClosed)
            {
                if (reportCount > 1)
                {
                    // Several report windows get one combined confirmation, and a false answer
                    // cancels closing all of them.
                    e.Cancel = !ConfirmMultiSave(reportWindows);
                }
                else
                {
                    var report = reportWindows.First().ReportItem;
                    // A single report gets its own save prompt; the close is cancelled when the
                    // prompt returns false.
                    e.Cancel = !Helper_Classes.UIResponseHelpers.PromptSaveReport(report);
                }

                // Handled is set only on the prompting path.
                e.Handled = true;
            }
        }

        private void ViewTree_Activated(object sender, RoutedEventArgs e)
        {
            // Activating the tree view selects the twFileView item.
            twFileView.IsSelected = true;
        }

        /// <summary>
        /// Opens files specified on the command line, or restores state data.
        /// </summary>
        /// <param name="sender">The window receiving the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The template parts are found by name and their tooltips bound to localized
                // string keys, so they follow the current language.
                LocalizationHelpers.BindLocalizedStringToObject(Template.FindName(@"PART_MinimizeButton", this) as Button, @"WindowMinimizeButtonToolTip", "ToolTip");
                LocalizationHelpers.BindLocalizedStringToObject(Template.FindName(@"PART_MaximizeRestoreButton", this) as Button, "WindowMinMaxButtonToolTip", "ToolTip");
                LocalizationHelpers.BindLocalizedStringToObject(Template.FindName(@"PART_CloseButton", this) as Button, "WindowCloseButtonToolTip", "ToolTip");
                LocalizationHelpers.BindLocalizedStringToObject(Template.FindName(@"MenuHostSearchBox", this) as Button, "GlobalSearchButtonToolTip", "ToolTip");
            }
            catch { }

            Security.Secure.RefreshExpiredStatus();

            // The set starts at None and each allowed setting adds its interface value; with
            // serial and USB allowed and Bluetooth not, the result is None plus COM plus USB, and
            // with none allowed it stays None.
            var searchInterfaces = VelleNix.Communications.SearchInterfaces.None;
            if (Properties.Settings.Default.AllowSerialSearch) searchInterfaces += (int)VelleNix.Communications.SearchInterfaces.COM;
            if (Properties.Settings.Default.AllowUSBSearch) searchInterfaces += (int)VelleNix.Communications.SearchInterfaces.USB;
            if (Properties.Settings.Default.AllowBluetoothSearch) searchInterfaces += (int)VelleNix.Communications.SearchInterfaces.Bluetooth;

            // EnabledInterfaces is assigned before StartCOMSearch so the search begins with the
            // chosen interfaces.
            VelleNix.Communications.CommManager.EnabledInterfaces = searchInterfaces;

            VelleNix.Communications.CommManager.StartCOMSearch();
            CheckCommandLineArguments(Environment.GetCommandLineArgs());

            // A saved tree state file in the preference directory is restored; without one, the
            // first two root directories are expanded as the default.
            if (System.IO.File.Exists(Preferences.PrefDir + gb.A(1023732240)))
            {
                RestoreTreeState(DirViewTree.Tree, Preferences.PrefDir + gb.A(1023732240));
            }
            else
            {
                (DirViewTree.Tree.Items[0] as DirectoryClasses.DirectoryViewModel).IsExpanded = true;
                (DirViewTree.Tree.Items[1] as DirectoryClasses.DirectoryViewModel).IsExpanded = true;
            }

            // Restore device grid column state (after bindings are created)
            var gridColumns = Preferences.DeviceGridColumnInfo;
            // An empty saved column list leaves the grid's own columns in place.
            if (gridColumns.Count > 0) lstDevices.ColumnInfo = gridColumns;

            // Both timers are one-shot because their period is Infinite: the import queue first
            // runs after 100 ms, the cloud upload after 1000 ms, and each callback re-arms its own
            // timer.
            importQueueTimer = new System.Threading.Timer(CheckImportQueue, null, 100, Timeout.Infinite);
            cloudReadingsUploadTimer = new System.Threading.Timer(ProcessCloudReadings, null, 1000, Timeout.Infinite);

            // The saved method is restored once the startup graph exists, so only that graph is
            // built with no naming method.
            int format = Properties.Settings.Default.GraphTitleNamingMethod; //temporarily change graph title format
            Properties.Settings.Default.GraphTitleNamingMethod = (int)GraphNamingMethod.None;

            if (Properties.Settings.Default.ShowGraphOnStartup)
            {
                // The startup graph begins with Modified false, and the Devices tab is then
                // selected.
                GenerateReportWindow(new Reports.Graph.MTGraph() { Modified = false });
                ribbon.SelectedTab = tabDevices;
            }
            Properties.Settings.Default.GraphTitleNamingMethod = format;

            // The lambdas let the interop manager read the current Devices and offline-timeout
            // device keys each time it asks, not as they were at construction.
            interopManager = new WCF.InteropManager(ErrorsVM, () => Devices, () => _offlineTimeoutDictionary.Keys.ToArray());

            // UpdateServices runs on a worker thread whose UI culture is first set to the
            // localization culture, so text produced there matches the chosen language.
            Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture;
                    interopManager.UpdateServices();
                }
            );
        }

        /// <summary>
        /// Based on preferences, restores the alarm log. Also attempts to connect to cloud service if enabled.
        /// </summary>
        /// <param name="sender">The window receiving the event.</param>
        /// <param name="e">The event arguments.</param>
        private void window_ContentRendered(object sender, EventArgs e)
        {
            // Cloud events are attached only when the labeling information includes a cloud
            // service, and StartCloud runs only if the preferences also enable it.
            if (LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService)
            {
                LORRIRIA.Cloud.CloudManager.Manager.ApiPropertyChanged += Cloud_ApiPropertyChanged;
                LORRIRIA.Cloud.CloudManager.Manager.QueryLoggerStates += Cloud_QueryLoggerStates;
                if (Preferences.CloudConfiguration.IsEnabled) StartCloud();
            }

            try
            {
                //Load and show the alarm log
                var alarmEntries = Preferences.AlarmLogCacheEntries;

                // When cached entries exist, each becomes a triggered-alarm view model sharing one
                // view service, and the log is shown after all are added.
                if (alarmEntries.ListAny())
                {
                    var viewService = RealtimeAlarming.RuleVM.ViewService;

                    foreach (var alarm in alarmEntries)
                    {
                        var alarmVM = new AlarmTriggeredViewModel(alarm.AlarmRule, alarm.Conditions, alarm.TriggerTime, viewService);
                        RealtimeAlarming.RuleVM.TriggeredAlarms.Add(alarmVM);
                    }

                    RealtimeAlarming.ShowLog();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged rather than thrown; alarms added before the failure stay
                // in the list.
                var err = new MTError(string.Format(Properties.ExceptionsRes.UnableToRestoreAlarmCacheColon + " " + ex.GetInnerMessage()), ex, null, string.Empty);
                AppendLogError(err);
            }
        }

        private void CheckImportQueue(object value)
        {
            // Stopping the timer first keeps a second callback from starting while this pass runs;
            // the re-arm at the end times the next pass 100 ms from the end of this one.
            importQueueTimer.Change(Timeout.Infinite, Timeout.Infinite);

            // Entries are taken from the front in order and removed before processing, so an entry
            // that fails is logged and dropped, not retried.
            while (datasetImportQueue.Count > 0)
            {
                var importDataset = datasetImportQueue[0];
                datasetImportQueue.RemoveAt(0);

                var dataset = importDataset.Item1;

                try
                {
                    // The audit entry is written only after Put succeeds; if Put throws, the error
                    // path logs instead.
                    RepositoryHub.Dataset.Put(dataset);
                    Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ImportedDataForDeviceFormat, dataset.Device.SerialNumber, dataset.Device.ID));

                    //Show the imported dataset
                    if (importDataset.Item2)
                        this.Dispatcher.Invoke(() => { FindAndAddDownloadedDataToReport(dataset); });
                }
                catch (Exception ex)
                {
                    // An error is tied to the dataset's device when a dataset exists, otherwise
                    // logged as a general download error.
                    if (dataset != null)
                    {
                        this.AppendLogError(new MTDeviceError(dataset.Device, string.Format(Properties.Resources.ErrorImportingDatasetFormat, ex.GetInnerMessage())));
                    }
                    else
                    {
                        this.AppendLogError(new MTError(string.Format(Properties.Resources.ErrorDownloadingDataset, ex.GetInnerMessage()), ex, null, string.Empty));
                    }
                }
            }

            // Process realtime readings (after downloads since both may take time, this post should be fairly quick)
            while (realtimeReadingsQueue.Count > 0)
            {
                VelleNix.Dataset dataset = null;
                var realtimeEntry = realtimeReadingsQueue[0];
                realtimeReadingsQueue.RemoveAt(0);

                var realtimeDevice = realtimeEntry.Item1;
                var realtimeReadingList = realtimeEntry.Item2;

                var states = new System.Collections.Generic.List<Reports.DatasetViewState>(); //default, no properties

                // The dataset is looked up by its device (and, for reading-reporting devices, the
                // start date). Monitored realtime datasets come first, then loaded realtime
                // datasets, then the device's own realtime dataset.
                RealtimeDataset realtimeDataset = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(a => IsDatasetOfDevice(a.Dataset, realtimeDevice));
                // A dataset already being monitored is used as is, with no new graph opened.
                if (realtimeDataset != null)
                {
                    dataset = realtimeDataset.Dataset;
                }
                else
                {
                    // Otherwise the loaded realtime datasets are searched first, then the database
                    // is asked for the device's realtime dataset.
                    dataset = RepositoryHub.Dataset.LoadedItems.FirstOrDefault(p => p.IsRealtime && IsDatasetOfDevice(p, realtimeDevice)) ?? DatabaseManager.GetRealtimeDataset(realtimeDevice);

                    if (dataset != null)
                    {
                        if (!(realtimeDevice is VelleNix.IReadingReportingDevice) || realtimeDevice.IsRunning) //if the device is running, or isn't sbd2 (this realtime stopped via sbd or the app), start monitoring
                        {
                            // Monitoring always starts for devices that don't report readings, and
                            // for reading-reporting ones only while they run; either way a graph
                            // opens and the dataset is updated.
                            RealtimeAlarming.RealtimeDatasets.Add(new RealtimeDataset(dataset, MTCommon.Extensions.DateTimeExtensions.MinValueUTC));

                            // The cloud series starts on a background task so this timer pass
                            // doesn't wait for it.
                            if (realtimeDevice.IsCloudEnabled()) Task.Factory.StartNew(() => HandleGenericCloudResult(LORRIRIA.Cloud.CloudManager.Manager.StartLoggerSeries(realtimeDevice), true)); //verify cloud monitoring active
                        }

                        // Invoke blocks until the graph window exists on the UI thread, and the
                        // repository update follows it.
                        this.Dispatcher.Invoke(() => { GenerateReportWindow(new Reports.Graph.MTGraph(dataset)); });
                        RepositoryHub.Dataset.Update(dataset);
                    }
                }

                if (dataset == null)
                {
                    // With no dataset anywhere, the readings are dropped unless the device is the
                    // user's own and has a reading rate; continue also skips the alarm check and
                    // wireless grouping for this entry.
                    if (!realtimeDevice.IsMine() || realtimeDevice.ReadingRate == null) continue;
                    
                    // A new dataset is made from a clone of the device with the minimum UTC start
                    // time.
                    dataset = CreateRealtimeDataset(realtimeDevice.Clone(), realtimeDevice.ReadingRate, MTCommon.Extensions.DateTimeExtensions.MinValueUTC);
                }

                AppendAcceptedReadings(dataset, realtimeReadingList);
                // Alarm rules are checked against the dataset right after its readings are
                // appended, and any errors go to the log.
                RealtimeAlarming.CheckAlarmRules(dataset, ex => AppendLogError(ex));

                // For a device in a wireless batch, the Second flag of its own pair decides
                // whether the batch's graph is shown once complete.
                var wirelessGroup = wirelessBatchShowData.FirstOrDefault(a => a.Any(b => b.First == realtimeDevice)); //this device is a part of a set of wireless downloaded
                if (wirelessGroup != null)
                {
                    var devPair = wirelessGroup.FirstOrDefault(a => a.First == realtimeDevice);

                    this.Dispatcher.Invoke(() => { TryShowAllDeviceReadings(wirelessGroup.Select(a => a.First).ToList(), devPair.Second); });
                }
            }

            // The rules are also checked against the monitored datasets on each pass, so a
            // no-readings rule raises when no batch arrives.
            RealtimeAlarming.CheckAlarmRules(null, ex => AppendLogError(ex));

            // Purging runs once per pass after both queues are drained, just before the timer is
            // re-armed.
            PurgeOlderRtHandles();

            importQueueTimer.Change(100, Timeout.Infinite);
        }

        private static bool IsDatasetOfDevice(VelleNix.Dataset candidate, VelleNix.Device device)
        {
            // A different device never matches, whatever the dates.
            if (!candidate.Device.Equals(device))
            {
                return false;
            }

            if (!(device is VelleNix.IReadingReportingDevice))
            {
                return true;
            }

            // For reading-reporting devices the start date must also match, so a dataset from an
            // earlier start doesn't take readings from a later one.
            return candidate.Device.StartDate == device.StartDate;
        }

        /// <summary>
        /// Once every device of a wireless batch has a dataset, the batch leaves the waiting list
        /// and, when show is set, its datasets open together in one graph.
        /// </summary>
        private void TryShowAllDeviceReadings(System.Collections.Generic.List<VelleNix.Device> devices, bool show)
        {
            // Each device's dataset is sought among the monitored datasets first, then among the
            // loaded items.
            var datasets = devices.Select(device => RealtimeAlarming.RealtimeDatasets.Select(a => a.Dataset).FirstOrDefault(a => IsDatasetOfDevice(a, device))
                ?? RepositoryHub.Dataset.LoadedItems.FirstOrDefault(a => IsDatasetOfDevice(a, device))).ToList();

            // A single missing dataset means the batch is incomplete; it stays waiting and is
            // tried again when another reading for a member arrives.
            if (datasets.Any(a => a == null))
                return;

            // Every waiting group containing any of these devices is removed, not only the one
            // that completed.
            wirelessBatchShowData.RemoveAll(group => group.Any(pair => devices.Contains(pair.First)));

            if (show)
                CreateAndDisplayReportFromDatasets(Reports.ReportType.Graph, datasets);
        }

        /// <summary>
        /// Signs in with the stored cloud key off the UI thread, then lists the account's loggers.
        /// </summary>
        private void StartCloud()
        {
            Task.Factory.StartNew(() =>
            {
                // Connecting runs off the UI thread; the logger list is assigned on the UI thread
                // only if the sign-in succeeded.
                ReconnectToCloud();

                if (LORRIRIA.Cloud.CloudManager.Manager.IsLoggedIn)
                    Dispatcher.BeginInvoke(new Action(() => CloudDevices = LORRIRIA.Cloud.CloudManager.Manager.LoggersClaimedByMyAccount));
            });
        }

        /// <summary>
        /// The account's logger list changed: commands are re-queried and the new list is shown.
        /// </summary>
        private void Cloud_ApiPropertyChanged(object sender, PRIRONOR.Cloud.DB.API.MT4Api.ApiPropertyChangedEventArgs e)
        {
            // Changes to any other API property are ignored.
            if (e.PropertyName != nameof(PRIRONOR.Cloud.DB.API.MT4Api.LoggersClaimedByMyAccount))
                return;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Requerying lets commands re-evaluate whether they can run against the new logger
                // list.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                CloudDevices = (string[])e.NewValue;
            }));
        }

        /// <summary>
        /// The cloud asks for the loggers' states: each listed cloud-enabled device sends its
        /// logger information, its series ended when it neither runs nor reads in real time.
        /// </summary>
        private void Cloud_QueryLoggerStates(object sender, EventArgs e)
        {
            // The device list is copied on the UI thread, so the loop works over a snapshot rather
            // than the live collection.
            var devices = Dispatcher.Invoke(() => Devices.ToList());

            foreach (var device in devices.Where(a => a.IsCloudEnabled()))
            {
                // A stopped device not reading in real time reports its series ended; a running
                // one, or one reading in real time, does not.
                bool seriesEnded = !device.IsRunning && !device.IsRealtimeReading;
                HandleGenericCloudResult(LORRIRIA.Cloud.CloudManager.Manager.UpdateLoggerInfo(device, seriesEnded, true), false);
            }
        }

        /// <summary>
        /// Uploads the readings of the cloud-enabled devices reading in real time, then re-arms
        /// the one-shot timer.
        /// </summary>
        private void ProcessCloudReadings(object value)
        {
            // Same stop-then-re-arm pattern as the import queue; the re-arm happens even when not
            // signed in, so sign-in is checked again every second.
            cloudReadingsUploadTimer.Change(Timeout.Infinite, Timeout.Infinite);

            if (LORRIRIA.Cloud.CloudManager.Manager.IsLoggedIn)
            {
                var devices = Dispatcher.Invoke(() => Devices.ToList());

                foreach (var device in devices.Where(a => a.IsCloudEnabled() && a.IsRealtimeReading))
                {
                    try
                    {
                        // A failure for one device is logged against that device and the loop goes
                        // on with the next.
                        HandleGenericCloudResult(LORRIRIA.Cloud.CloudManager.Manager.StartUpload(device, device.GetStreamMetaData()), false);
                    }
                    catch (Exception ex)
                    {
                        AppendLogError(new MTDeviceError(device, ex.GetInnerMessage()));
                    }
                }
            }

            cloudReadingsUploadTimer.Change(1000, Timeout.Infinite);
        }

        private void FindAndAddDownloadedDataToReport(VelleNix.Dataset dataset)
        {
            // The prepared dataset returned here is what the rest of the method uses, including
            // batch lookup by its device.
            dataset = dataset.PrepareForDisplay();
            var batchGroup = batchDownloadDeviceGroups.FirstOrDefault(a => a.ContainsKey(dataset.Device));

            // With single-report downloading on and the device in a batch, the dataset joins the
            // first open report not yet saved; with none open it is displayed on its own.
            if (batchGroup != null && Properties.Settings.Default.DownloadSingleReport)
            {
                var downloadedData = batchGroup.Values.Where(a => a.Count > 0).SelectMany(a => a.Where(b => b.Dataset != null).Select(b => b.Dataset));

                var graph = OpenReports.FirstOrDefault(a => !a.Saved);

                if (graph == null)
                {
                    DisplayDownloadedData(dataset);
                }
                else
                {
                    graph.AddDataset(dataset);
                    Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AddedDatasetToReportFormat, dataset.GetFullString(), graph.Title));
                }
            }
            else
            {
                DisplayDownloadedData(dataset);
            }

            // Completion is marked on every path; batchGroup is null when the device wasn't part
            // of a batch.
            MarkDownloadComplete(dataset.Device, dataset, batchGroup);
        }

        private void SetSuffix()
        {
            // BeginInvoke queues the title update on the UI thread without waiting, so this can be
            // called from any thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateTitleSuffix();
            }));
        }

        /// <summary>
        /// Turns components visibility on or off based on what permissions the current user has.
        /// </summary>
        [System.Diagnostics.Conditional("SECURE")]
        internal void AssignPermissions()
        {
            // Calls to this method take effect only in builds that define the SECURE symbol.
            Visibility viz = Visibility.Visible, hide = Visibility.Collapsed;

            sepSecure.Visibility = (Security.Secure.HasUser) ? Visibility.Visible : Visibility.Collapsed;
            miChangePassword.Visibility = miChangeUserInfo.Visibility = miLogout.Visibility = (Security.Secure.HasUser) ? viz : hide;

            btnToggleLock.Visibility = Security.Secure.CurrentUserHasPermission(Security.UserPermissions.LockUnlockReports) ? Visibility.Visible : Visibility.Collapsed;
            btnSign.Visibility = Security.Secure.CurrentUserHasPermission(Security.UserPermissions.SignReports) ? Visibility.Visible : Visibility.Collapsed;
            // The security group stays visible while either of its two buttons is visible.
            grpSec.Visibility = (btnToggleLock.Visibility == Visibility.Visible || btnSign.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;

            // Security settings and options both need the user-management permission.
            miSecuritySettings.Visibility = (Security.Secure.CurrentUserHasPermission(Security.UserPermissions.UserManagement)) ? viz : hide;
            miOptions.Visibility = (Security.Secure.CurrentUserHasPermission(Security.UserPermissions.UserManagement)) ? viz : hide;

            // Without save and print permission these entries stay visible but disabled.
            miSaveAs.IsEnabled = miPrint.IsEnabled = miSave.IsEnabled = Security.Secure.CurrentUserHasPermission(Security.UserPermissions.SavePrintDatasets);

            // The whole realtime group is disabled, not hidden, without the realtime permission.
            grpRealtime.IsEnabled = Security.Secure.CurrentUserHasPermission(Security.UserPermissions.Realtime);
        }
    }
}
