using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;
using ActiproSoftware.Windows.Controls.Ribbon;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Win32;
using VelleNix;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Printing;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;

namespace LORRIRIA
{
    /// <summary>
    /// The handlers InitializeCommands binds: each hands the command to the logic the other
    /// partials hold.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region File commands
        private void miOpen_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Multiselect = true };
            if (dialog.ShowDialog(this) == true)
            {
                UIOpenFile(dialog.FileNames);
            }
        }

        /// <summary>
        /// A signed report changed since signing is first offered to be signed again, which saves it.
        /// A report saved before goes back where it was saved, as the unsaved-changes prompt saves
        /// it; a new one asks where.
        /// </summary>
        private void miSave_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (CurrentReportCheckSigning(CurrentReport))
                return;

            switch (CurrentReport.LastSaveDestination)
            {
                case Reports.SaveDestination.File:
                case Reports.SaveDestination.Collection:
                    try
                    {
                        CurrentReport.Save();
                        if (CurrentReport.LastSaveDestination == Reports.SaveDestination.File)
                            Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.SavedReportToFileFormat, CurrentReport.Title, CurrentReport.LastSaveLocation));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(string.Format(Properties.Resources.ErrorOccurredWhileSavingFormat, ex.GetInnerMessage()), Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
                case Reports.SaveDestination.Database:
                    UIResponseHelpers.UISaveToDatabase(CurrentReport, this);
                    break;
                default:
                    UIResponseHelpers.UISave(CurrentReport);
                    break;
            }
        }

        private void miSaveAsMTFF_Click(object sender, ExecutedRoutedEventArgs e)
        {
            UIResponseHelpers.UISave(CurrentReport);
        }

        /// <summary>
        /// The save dialog offers CSV among its file types.
        /// </summary>
        private void miExportToCSV_Click(object sender, ExecutedRoutedEventArgs e)
        {
            UIResponseHelpers.UISave(CurrentReport);
        }

        /// <summary>
        /// The report's pages, laid out as they print on the default printer, go to a PDF file.
        /// </summary>
        private void miExportToPDF_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { FileName = UIResponseHelpers.SanitizeStringForFileName(CurrentReport.Title), DefaultExt = ".pdf", Filter = Properties.Resources.PDFFiles + "|*.pdf" };
            if (dialog.ShowDialog(this) != true)
                return;
            try
            {
                using (var paginator = ReportPaginator.GetPaginator(CurrentReport, PrintHelper.GetPrintSize(new PrintDialog().PrintTicket)))
                {
                    Exporters.PdfExporter.Save(paginator, dialog.FileName);
                }
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.SavedReportToFileFormat, CurrentReport.Title, dialog.FileName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Properties.Resources.ErrorOccurredWhileSavingFormat, ex.GetInnerMessage()), Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void miSaveAsDB_Click(object sender, ExecutedRoutedEventArgs e)
        {
            UIResponseHelpers.UISaveToDatabase(CurrentReport, this);
        }

        private void miImportFiles_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Multiselect = true };
            if (dialog.ShowDialog(this) == true)
            {
                Import(dialog.FileNames, Enumerable.Empty<string>());
            }
        }

        private void miImportFolders_Click(object sender, ExecutedRoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Import(Enumerable.Empty<string>(), new[] { dialog.SelectedPath });
                }
            }
        }

        private void menuExit_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region Print commands
        private void miPrint_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                PrintCurrentReport(dialog);
            }
        }

        private void miQuickPrint_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Straight to the default printer with its default settings.
            PrintCurrentReport(new PrintDialog());
        }

        private void ShowPrintPreview(object sender, ExecutedRoutedEventArgs e)
        {
            var options = Preferences.PrintSettings.GetSettings(CurrentReport.Type);
            using (var paginator = ReportPaginator.GetPaginator(CurrentReport, PrintHelper.GetPrintSize(options.PrintTicket)))
            using (var model = new PrintPreviewViewModel(paginator, options, Preferences.PrintSettings.ShowLegend))
            {
                new PrintPreviewWindow(model) { Owner = this }.ShowDialog();
            }
        }

        private void PrintCurrentReport(PrintDialog dialog)
        {
            using (var paginator = ReportPaginator.GetPaginator(CurrentReport, PrintHelper.GetPrintSize(dialog.PrintTicket)))
            {
                dialog.PrintDocument(paginator, CurrentReport.Title);
            }
            Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.PrintedReportFormat, CurrentReport.Title));
        }
        #endregion

        #region Graph commands
        /// <summary>
        /// The graph's mouse modes and zoom, with the same rule as the graph's own toolbar
        /// commands: a graph that isn't locked, outside an expired trial.
        /// </summary>
        private void GraphMouseCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !Secure.IsTrialExpired;
        }

        private void SetGraphMouseFunction(eMouseFunction function)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph != null)
                graph.MouseFunction = function;
        }

        private void CursorSelectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMouseCommand_CanExecute(sender, e);
        }

        private void CursorSelectCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetGraphMouseFunction(eMouseFunction.Select);
        }

        private void BoxZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMouseCommand_CanExecute(sender, e);
        }

        private void BoxZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetGraphMouseFunction(eMouseFunction.DraggingZoom);
        }

        private void HorizonalZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMouseCommand_CanExecute(sender, e);
        }

        private void HorizonalZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetGraphMouseFunction(eMouseFunction.HorizontalZoom);
        }

        private void VerticalZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMouseCommand_CanExecute(sender, e);
        }

        private void VerticalZoomCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SetGraphMouseFunction(eMouseFunction.VerticalZoom);
        }

        private void ZoomAllCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMouseCommand_CanExecute(sender, e);
        }

        private void ZoomAllCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            (CurrentReport as LORRIRIA.Reports.Graph.MTGraph)?.ZoomAll();
        }

        private void SetScale_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
        }

        private void SetScale_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            new LORRIRIA.Reports.Graph.GraphScaleDialog(graph) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// The graph's menu buttons (default background and line colours, unit, channel grouping) and
        /// its time slice: they act on the current graph, so they are enabled while it can be edited.
        /// </summary>
        private void GraphMenuCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
        }

        private void ApplyDefaultBackgroundColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        private void ApplyUnitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        private void ApplyDefaultLineColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        private void Timeslice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        /// <summary>
        /// Turns the current report's time slice on and off. A slice never given a range is first
        /// set to the data's extent, as saving the report does.
        /// </summary>
        private void Timeslice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var timeslice = CurrentReport.Children.DateRangeVM;
            if (timeslice.StartDate == default(DateTime) || timeslice.EndDate == default(DateTime))
                timeslice.ZoomSliceToExtents.Execute(null);
            timeslice.Visible = !timeslice.Visible;
        }

        private void TimesliceSelectTimeScale_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && CurrentReport.Children.DateRangeVM.Visible && !Secure.IsTrialExpired;
        }

        /// <summary>
        /// The graph's time axis is set to the span of its time slice.
        /// </summary>
        private void TimesliceSelectTimeScale_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            var timeslice = graph.Children.DateRangeVM;
            graph.ChangeHorizontalScale(timeslice.StartDate, timeslice.EndDate);
        }

        private void ApplyChannelGroupingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        private void ApplyBackgroundColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        /// <summary>
        /// The colour comes from the picker, which opens on the graph's current background.
        /// </summary>
        private void ApplyBackgroundColorCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ButtonMoreBackgroundColors_Click(sender, null);
        }

        private void ApplyLineColorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            GraphMenuCommand_CanExecute(sender, e);
        }

        /// <summary>
        /// The picker opens on the line colour of the graph's selected channel; the colour chosen
        /// goes to the line of every selected channel.
        /// </summary>
        private void ApplyLineColorCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            var providers = graph.Providers.Where(a => a.View.IsSelected).ToList();
            if (providers.Count == 0)
                return;

            var cpd = new ObdaLio.ColorPickerDialog((graph.SelectedGraph ?? providers[0]).LineColor) { Owner = this };
            if (!cpd.ShowDialog().GetValueOrDefault())
                return;

            foreach (var provider in providers)
            {
                provider.LineColor = cpd.SelectedColor;
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ChangedLineColorOfGraphChannelFormat, provider.View.Title, graph.Title));
            }
        }

        private void ManageValueLinesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCurrentReportOfType(ReportType.Graph) && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
        }

        /// <summary>
        /// The value line and time marker dialogs stay open beside the report: when another report
        /// comes forward, OnCurrentReportChanged hands the open dialog a view model of that report.
        /// </summary>
        private void ManageValueLinesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            if (graph == null)
                return;

            Window dialog = new ItemManagementDialog();
            dialog.DataContext = new LORRIRIA.Reports.Graph.ValueLinePropertiesVM(graph);
            dialog.Owner = this;
            dialog.Show();
        }

        private void ManageTimeMarkersCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentReport != null && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
        }

        private void ManageTimeMarkersCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CurrentReport == null)
                return;

            Window dialog = new ItemManagementDialog();
            dialog.DataContext = new TimeMarkerCollectionManagementVM(CurrentReport);
            dialog.Owner = this;
            dialog.Show();
        }

        /// <summary>
        /// A report keeps at least one dataset channel, so the selection may not hold them all.
        /// </summary>
        private void RemoveChannelCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool enable = CurrentReport?.Children != null && !CurrentReport.IsLocked && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
            if (enable)
            {
                var channelCount = CurrentReport.Children.OfType<DatasetViewState>().Count();
                var selectedCount = CurrentReport.Children.SelectedItems.OfType<DatasetViewState>().Count();
                enable &= CurrentReport.Children.SelectedItems.Length != 0 && selectedCount < channelCount;
            }

            e.CanExecute = enable;
        }

        private void RemoveChannelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var report = CurrentReport;
            var children = report.Children;
            if (children.Count < 1)
                return;

            if (children.Count == 1 || children.SelectedItems.Length == children.Count)
            {
                MessageBox.Show(Properties.Resources.ReportMustContainAtLeastOneChannel, Properties.Resources.CannotRemoveChannel, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var selected = children.SelectedItems.ToArray();

            children.RemoveMany(selected);

            foreach (var sel in selected)
            {
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.RemovedChannelFromReportFormat, sel.Title, report.Title));
            }
        }
        #endregion

        #region Tool commands
        private void miOptions_Click(object sender, ExecutedRoutedEventArgs e)
        {
            ShowOptionsDialog(new SettingsDialog());
        }

        /// <summary>
        /// Shows the options over this window; true when the user saved them. Saved options take
        /// effect at once: the chosen language, the interop services and the device list's filter.
        /// </summary>
        private bool ShowOptionsDialog(SettingsDialog dialog)
        {
            dialog.Owner = this;
            if (dialog.ShowDialog() != true)
                return false;
            ApplyCurrentCulture();
            RefreshDevices();
            return true;
        }

        private void ManageEngineeringUnits_Click(object sender, ExecutedRoutedEventArgs e)
        {
            new EngineeringUnitsDialog(Devices) { Owner = this }.ShowDialog();
        }

        private void ManageRealtimeAlarmRules_Click(object sender, ExecutedRoutedEventArgs e)
        {
            new RealtimeDialog(DialogType.AlarmRules, Devices) { Owner = this }.ShowDialog();
        }

        private void MonitorCommunications_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var selected = lstDevices.SelectedItem as Device;
            if (selected == null)
                return;
            var viewModel = new CommunicationsPacketViewModel(selected.Stream);
            var dialog = new DirectCommunicationDialog { Owner = this, DataContext = viewModel };
            dialog.Closed += (s, args) => viewModel.Dispose();
            dialog.Show();
        }
        #endregion

        #region Views
        /// <summary>
        /// Re-applies the device list's filter: with FilterMiWiMine on, wireless devices this
        /// computer hasn't claimed are hidden.
        /// </summary>
        private void RefreshDeviceView()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(Devices);
            if (FilterMiWiMine)
                view.Filter = item => !(item is MiWiDevice) || ((MiWiDevice)item).IsMine;
            else
                view.Filter = null;
            view.Refresh();
        }

        /// <summary>
        /// Writes the expansion of the tree's directories in the form RestoreTreeState reads: one
        /// flag per non-root directory, depth first.
        /// </summary>
        private void SaveTreeState(TreeView tree, string file)
        {
            try
            {
                var state = new List<bool>();
                foreach (DirectoryViewModel item in tree.Items)
                    SaveTreeItemState(item, state);

                using (var sw = new StreamWriter(file))
                {
                    new XmlSerializer(typeof(List<bool>)).Serialize(sw, state);
                }
            }
            catch
            {
                Console.WriteLine(@"Error: Unable to save tree state.");
            }
        }

        private void SaveTreeItemState(DirectoryViewModel item, List<bool> list)
        {
            var directory = item as DBDirectoryViewModel;
            if (directory == null)
                return;

            if (directory.Directory.Parent != null)
                list.Add(item.IsExpanded);

            foreach (var child in item.Children)
                SaveTreeItemState(child, list);
        }
        #endregion

        #region Device OnChange Events
        /// <summary>
        /// The add side of Device_LoggerRemoved: a device a provider reports joins Devices, on the
        /// UI thread and under the same lock.
        /// </summary>
        private void Device_LoggerAttached(Device device)
        {
            if (_isClosed)
                return;

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => Device_LoggerAttached(device)));
                return;
            }

            lock (addRemoveLock)
            {
                // A wireless device back online before its offline timeout is no longer timed out.
                // Its manager made a new device for it, so the offline one it replaces (the same
                // serial number) leaves the list and the timeouts.
                var miwiDevice = device as MiWiDevice;
                if (miwiDevice != null)
                {
                    lock (_offlineTimeoutDictionary)
                    {
                        foreach (MiWiDevice offline in _offlineTimeoutDictionary.Keys.Where(d => d.Equals(miwiDevice)).ToList())
                        {
                            _offlineTimeoutDictionary.Remove(offline);
                            if (!ReferenceEquals(offline, miwiDevice))
                                Devices.Remove(offline);
                        }
                    }
                }

                if (!Devices.Contains(device))
                {
                    Devices.Add(device);
                }

                // A wireless device kept in the list while offline was unsubscribed when it went.
                SubscribeDeviceEvents(device);
            }
        }
        #endregion

        #region Device commands
        private void Claim_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.OfType<MiWiDevice>().Where(a => !a.IsMine).ToList())
            {
                device.Claim();
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ClaimedDeviceFormat, device.SerialNumber, device.ID));
            }
        }

        private void Release_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.OfType<MiWiDevice>().Where(a => a.IsMine).ToList())
            {
                device.Release();
                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ReleasedDeviceFormat, device.SerialNumber, device.ID));
            }
        }

        private void DeviceProperties_Click(object sender, ExecutedRoutedEventArgs e)
        {
            new DevicePropertiesDialog(lstDevices.SelectedItems.Cast<Device>().ToArray(), false) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// Writes the engineering unit the user picks to the engineering-unit channels of its
        /// reference type on the selected devices whose password is given, as the properties
        /// dialog does for one.
        /// </summary>
        private void cmiApplyEngineeringUnits_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var unit = LORRIRIA.Controls.ComboBoxSelectionWindow.ShowDialog(Preferences.EngineeringUnits, Commands.Device_ApplyEngineeringUnit, Properties.Resources.EngineeringUnit) as VelleNix.Units.EngineeringUnit;
            if (unit == null)
                return;

            var devices = lstDevices.SelectedItems.Cast<Device>().Where(PromptPassword).ToArray();
            var progress = new ObdaLio.ProgressDialog(Properties.Resources.WritingSettingsEllipsis, false) { Owner = this, IsIndeterminate = true };
            if (!progress.RunWorkerThreadShowDialog((s, we) =>
            {
                foreach (var device in devices)
                {
                    // Each logger gets a clone of itself with only the unit changed, so its own
                    // settings are kept.
                    var clone = device.Clone();
                    foreach (var channel in clone.Channels.Where(a => a.HasEngineeringUnits && a.DisplayUnit.Type == unit.ReferenceUnit.Type))
                        channel.EngineeringUnit = unit;
                    device.WriteSettings(clone);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ModifiedSettingsOnDeviceFormat, device.SerialNumber, device.ID));
                }
            }) && progress.Error != null)
                MessageBox.Show(progress.Error.GetBaseException().Message, Properties.Resources.UnableToWriteSettings, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The dialog only fills its template device (its DataContext); each selected device is
        /// started with its own settings and those the dialog changed, as the properties dialog writes them.
        /// </summary>
        private void Start_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var devices = lstDevices.SelectedItems.Cast<Device>().ToArray();
            var dialog = new StartDialog(devices, false) { Owner = this };
            if (dialog.ShowDialog() != true)
                return;

            var template = (Device)dialog.DataContext;
            foreach (var device in devices)
            {
                if (!PromptPassword(device))
                    continue;
                StartDevice(device, dialog.IsDelay, DevicePropertiesDialog.CopyClonedSettingsToDevice(template, dialog.ReferenceDevice, device, start: true), UsageStatistics.UsageStatistics.StartType.FullStart);
            }
        }

        /// <summary>
        /// Starts each selected device with the settings it already holds.
        /// </summary>
        private void QuickStart_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.Cast<Device>().ToList())
            {
                if (!PromptPassword(device))
                    continue;
                StartDevice(device, false, device.Clone(), UsageStatistics.UsageStatistics.StartType.QuickStart);
            }
        }

        /// <summary>
        /// Starts the device off the UI thread as BatchStartLogWindow does: the start is counted in
        /// the usage statistics and written to the audit trail; a failure goes to the error log.
        /// </summary>
        private void StartDevice(Device device, bool delayStart, Device configDevice, UsageStatistics.UsageStatistics.StartType startType)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    device.WaitUntilNotBusy();
                    device.Start(delayStart, configDevice);
                    // The armed logger is refreshed from its start time until it runs (StartRefreshCallback).
                    if (delayStart)
                        delayStartTimers[device] = new Timer(StartRefreshCallback, device, (long)Math.Max(0, (device.StartDate.ToUniversalTime() - DateTime.UtcNow).TotalMilliseconds), 60000);
                    StatisticsManager.UsageStats.AppendStartStatistics(configDevice, startType);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.StartedDeviceFormat, device.SerialNumber, device.ID));
                }
                catch (Exception ex)
                {
                    AppendLogError(new MTDeviceError(device, ex.GetInnerMessage()));
                }
            });
        }

        /// <summary>
        /// The batch start log window starts the template's compatible devices as they attach.
        /// </summary>
        private void BatchStart_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new StartDialog(lstDevices.SelectedItems.Cast<Device>().ToArray(), true) { Owner = this };
            if (dialog.ShowDialog() != true)
                return;

            new BatchStartLogWindow((Device)dialog.DataContext, dialog.ReferenceDevice, dialog.WriteSettings, dialog.IsDelay) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// The dialog's rate and dates become the settings StartRealTime reads; each device gets
        /// its real-time dataset before it starts. Devices that take a stop date are started with it.
        /// </summary>
        private async void StartRealtime_Click(object sender, ExecutedRoutedEventArgs e)
        {
            var devices = new ObservableCollection<Device>(lstDevices.SelectedItems.Cast<Device>());
            var dialog = new RealtimeDialog(DialogType.RealtimeStart, devices) { Owner = this };
            if (dialog.ShowDialog() != true)
                return;

            Properties.Settings.Default.ReadingRate = dialog.SelectedInterval.Interval;
            Properties.Settings.Default.RealTimeStartDateTime = dialog.StartDate;
            Properties.Settings.Default.RealTimeEndDateTime = dialog.EndDate;
            ProcessRealTimeDevices(devices, dialog.SelectedInterval, dialog.EndDate);
            await StartRealTime(new ObservableCollection<Device>(devices.Where(a => !(a is IReadingReportingDevice))), false);
            await StartRealTime(new ObservableCollection<Device>(devices.Where(a => a is IReadingReportingDevice)), true);
        }

        /// <summary>
        /// Real time reading is stopped the way App stops it on an error; a logging device is
        /// stopped on its own thread.
        /// </summary>
        private void Stop_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.Cast<Device>().ToList())
            {
                if (!PromptPassword(device))
                    continue;
                if (device.IsRealtimeReading)
                {
                    device.StopRealtime();
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ManuallyStoppedRealTimeForDeviceFormat, device.SerialNumber, device.ID));
                    RemoveRealtimeDataset(RealtimeAlarming.RealtimeDatasets.FirstOrDefault(a => a.Dataset.Device.Equals(device)));
                }
                else if (device.IsRunning || device.IsArmed)
                {
                    device.StopAsync();
                }
            }
        }

        /// <summary>
        /// One download worker per selected device (workerDownload_DoWork), without stopping or
        /// clearing the device.
        /// </summary>
        private void Download_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.Cast<Device>().ToList())
            {
                if (!PromptPassword(device))
                    continue;
                var worker = new BackgroundWorker();
                worker.DoWork += workerDownload_DoWork;
                worker.RunWorkerCompleted += workerDownload_RunWorkerCompleted;
                busyThreads++;
                worker.RunWorkerAsync(new object[] { device, Thread.CurrentThread.CurrentCulture, false, false });
            }
        }

        private void Reset_Click(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var device in lstDevices.SelectedItems.Cast<Device>().ToList())
            {
                if (!PromptPassword(device))
                    continue;
                // A logger that fails the reset is logged as a failed start is; the program goes on.
                try
                {
                    device.Reset();
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ResetDeviceFormat, device.SerialNumber, device.ID));
                }
                catch (Exception ex)
                {
                    AppendLogError(new MTDeviceError(device, ex.GetInnerMessage()));
                }
            }
        }

        private void LCDScreenshot_Click(object sender, ExecutedRoutedEventArgs e)
        {
            new LCDScreenshotDialog(lstDevices.SelectedItem as Device) { Owner = this }.ShowDialog();
        }
        #endregion
    }
}
