/*
 * Handles main-window ribbon commands for cloud download, CO2 zero calibration, battery
 * passivation tests, report properties, Excel export, the library panel, device properties and
 * graph annotations. Most commands pair a CanExecute handler with an Executed handler that does
 * the work. The CanExecute handlers gate on the current report or on the devices selected in
 * lstDevices, on Secure's trial-expiry and permission checks and, for device tools, on
 * IsTechSupportModeEnabled. The cloud download and the Excel export run through an
 * ObdaLio.ProgressDialog worker, and their failures come back through the dialog's Error property
 * or a result code and are shown in message boxes. Both copy commands end in CopyToExcel, which
 * sets sheet limits from the detected Excel version before handing off to the report.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using VelleNix;
using VelleNix.Definitions;
using Microsoft.Research.DynamicDataDisplay.Charts;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Cloud;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LORRIRIA.Security;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    public partial class MainWindow : RibbonWindow
    {
        #region Download_Menu_Methods
        private void CloudDownloadData_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Stops before any dialog opens when the account check fails.
            if (!CheckAccountConnectivity())
            {
                return;
            }

            var dialog = new CloudDownloadDialog { Owner = this };
            var vm = new CloudDownloadVM(new Helper_Classes.ViewService(dialog));
            dialog.DataContext = vm;
            // Anything but an explicit true, including a closed or cancelled dialog, ends the
            // command without downloading.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // Only devices ticked in the dialog are downloaded, and the chosen local start and end
            // times are converted to UTC before they go to the download context.
            var deviceInfos = vm.CloudDevices.Where(a => a.IsSelected).ToArray();
            var startTimeUtc = vm.StartTime.ToUniversalTime();
            var endTimeUtc = vm.EndTime.ToUniversalTime();

            var downloadedDatasets = new List<Dataset>();
            // The comparer decides which Device instances share an entry.
            var deviceChecklist = new Dictionary<Device, List<Helper_Classes.DeviceDownloadStatus>>(new DeviceEqualityComparer());
            var result = default(CloudResult);

            var progressDialog = new ObdaLio.ProgressDialog(VelleNix.Properties.Resources.Downloading, true);
            progressDialog.Title = string.Empty;
            progressDialog.SupportsCancellation = true;
            progressDialog.IsIndeterminate = false;
            progressDialog.SupportsCancellation = true;
            progressDialog.CancelText = LORRIRIA.Properties.Resources.Cancel;
            progressDialog.Owner = this;
            // The context carries everything the worker needs and collects its output, so the
            // outcome is read back from download.result after the dialog closes.
            var download = new CloudDownloadContext
            {
                owner = this,
                deviceInfos = deviceInfos,
                startTimeUtc = startTimeUtc,
                endTimeUtc = endTimeUtc,
                downloadedDatasets = downloadedDatasets,
                deviceChecklist = deviceChecklist
            };
            // A worker exception is reported here. If the dialog returns false with no Error, the
            // code goes on to check download.result.
            if (!progressDialog.RunWorkerThreadShowDialog(download.DownloadFromCloud) && progressDialog.Error != null)
            {
                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorDownloadingDataset, ExtensionMethods.GetInnerMessage(progressDialog.Error)));
                return;
            }

            result = download.result;
            if (!result.IsSuccess())
            {
                // The failure is shown as the numeric value of the CloudResult.
                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorDownloadingDataset, (int)result));
            }
        }

        #endregion

        private void ZeroAir_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var selected = this.lstDevices.SelectedItems.Cast<Device>().ToList();
            // Enabled only when at least one device is selected, tech support mode is on, the
            // trial has not expired, and every selected device implements ICO2 and is
            // COM-connected.
            e.CanExecute = selected.Count > 0 && IsTechSupportModeEnabled && !Secure.IsTrialExpired && selected.All(a => a is ICO2 && a.COMConnected);
            e.Handled = true;
        }

        private void ZeroAir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts on SelectedItem alone, so with several devices selected only that one is
            // calibrated.
            var dev = this.lstDevices.SelectedItem as ICO2;
            dev.TriggerFreshAirCalibration();
        }

        private void ZeroCO2_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var selected = this.lstDevices.SelectedItems.Cast<Device>().ToList();
            // Uses the same gate as ZeroAir_CanExecute.
            e.CanExecute = selected.Count > 0 && IsTechSupportModeEnabled && !Secure.IsTrialExpired && selected.All(a => a is ICO2 && a.COMConnected);
            e.Handled = true;
        }

        private void ZeroCO2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dev = this.lstDevices.SelectedItem as ICO2;
            dev.TriggerNitrogenCalibration();
        }

        private void BatteryPassivationTest_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var selected = this.lstDevices.SelectedItems.Cast<Device>().ToList();
            // Every selected device must be ready and report CanPerformBatteryPassivationTest.
            e.CanExecute = selected.Count > 0 && IsTechSupportModeEnabled && !Secure.IsTrialExpired && selected.All(a => a.IsReady && a.Features.CanPerformBatteryPassivationTest);
            e.Handled = true;
        }

        private void BatteryPassivationTest_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Battery passivation currently only supported on the 1000R
            var devices = this.lstDevices.SelectedItems.Cast<Device_1000R>();
            foreach (var device in devices)
            {
                // Each test starts on its own task, so the UI is not blocked and the tests run
                // side by side without being awaited.
                System.Threading.Tasks.Task.Factory.StartNew(() => device.PassivationTest());
            }
        }

        #region Report_Menu_Methods
        
        private void ReportPropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentReport != null && !Secure.IsTrialExpired;
        }

        private void ReportPropertiesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog edits CurrentReport directly through its DataContext.
            var propertiesWindow = new ReportPropertiesWindow() { DataContext = CurrentReport };
            propertiesWindow.ShowDialog();
        }

        
        private void CopyToExcelCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one child view state with time data, the CopyDataToExcel permission,
            // and a trial that has not expired.
            e.CanExecute = CurrentReport != null && CurrentReport.Children.Count > 0 && CurrentReport.Children.Where(v => v.Time.Count > 0).Any() &&
                Secure.CurrentUserHasPermission(UserPermissions.CopyDataToExcel) && !Secure.IsTrialExpired;
        }

        private void CopyToExcelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CopyToExcel(crop: false);
        }

        private void CopySelectedToExcelCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var report = CurrentReport;
            // Adds two checks to the full copy: the report must not be Statistics, and the
            // children's TimeVisibility must be on.
            e.CanExecute = report != null && report.Type != ReportType.Statistics && report.Children.Count > 0 &&
                report.Children.Where(v => v.Time.Count > 0).Any() && report.Children.TimeVisibility &&
                Secure.CurrentUserHasPermission(UserPermissions.CopyDataToExcel) && !Secure.IsTrialExpired;
        }

        private void CopySelectedToExcelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var report = CurrentReport;
            if (report != null)
            {
                var viewStates = report.Children.Where(v => v.Time.Count > 0);
                // The data span runs from the earliest first timestamp to the latest last
                // timestamp across view states that have data, all in UTC to match the selected
                // range.
                var minDate = viewStates.Min(a => a.Time.First().ToUniversalTime());
                var maxDate = viewStates.Max(a => a.Time.Last().ToUniversalTime());
                var startDate = report.Children.DateRangeVM.StartDate.ToUniversalTime();
                var endDate = report.Children.DateRangeVM.EndDate.ToUniversalTime();

                // Rejects only a range that lies wholly before or wholly after the data. For
                // example, with data from 10:00 to 12:00, a range of 08:00 to 09:00 is rejected,
                // but 09:00 to 10:30 overlaps and is exported.
                if ((startDate < minDate && endDate < minDate) ||
                    (startDate > maxDate && endDate > maxDate))
                {
                    MessageBox.Show(Properties.Resources.NoDataSelectedMessage,
                            Properties.Resources.NoDataSelectedTitle);
                    return;
                }

                CopyToExcel(crop: true);
            }
        }

        private void CopyToExcel(bool crop)
        {
            var excelVersion = Helpers.GetExcelVersion();
            // Versions from 1 to 10 are refused. A version of 0 is allowed and gets the larger
            // limits below.
            if (excelVersion > 0 && excelVersion < 11)
            {
                MessageBox.Show(Properties.Resources.UnsupportedExcelVersionMessage,
                        Properties.Resources.UnsupportedExcelVersionTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // These offsets are added to the sheet size of the detected version. For version 11
            // that gives 65536 - 7 = 65529 rows and 256 - 2 = 254 columns. Any other version gives
            // 1048576 - 7 = 1048569 rows and 16384 - 2 = 16382 columns.
            var maxRows = -7;
            var maxColumns = -2;
            if (excelVersion == 11)
            {
                maxRows += 0x10000;
                maxColumns += 0x100;
            }
            else
            {
                maxRows += 0x100000;
                maxColumns += 0x4000;
            }

            var displayChart = false;
            var continueExport = true;
            // Statistics reports skip both the column limit and the chart prompt, so they export
            // without a chart.
            if (this.CurrentReport.Type != ReportType.Statistics)
            {
                // Each child takes one column, so a report with more children than maxColumns is
                // refused before any work starts.
                if (this.CurrentReport.Children.Count > maxColumns)
                {
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.UnableToExportToExcelTooManyColumns, maxColumns),
                            Properties.Resources.ExcelColumnLimitExceededTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                MessageBoxResult displayChartResult = MessageBox.Show(Properties.Resources.ConfirmDisplayChartMessage, string.Empty, MessageBoxButton.YesNoCancel);
                // Cancel aborts the export, Yes adds a chart, and No exports the data alone.
                continueExport = displayChartResult != MessageBoxResult.Cancel;
                displayChart = displayChartResult == MessageBoxResult.Yes;
            }

            if (continueExport)
            {
                var progressDialog = new ObdaLio.ProgressDialog(LORRIRIA.Properties.Resources.ExportingEllipsis, false);
                progressDialog.Owner = Application.Current.MainWindow;
                progressDialog.SupportsCancellation = false;
                progressDialog.CancelText = LORRIRIA.Properties.Resources.Cancel;
                progressDialog.IsIndeterminate = true;
                // The report is captured before the worker starts, so the worker exports the
                // report that was current at this point.
                var report = this.CurrentReport;
                // The worker passes only maxRows to the report. The column limit has already been
                // checked above.
                progressDialog.RunWorkerThreadShowDialog((o, args) => report.CopyToExcel(maxRows, displayChart, crop));
                // The progress dialog's return value is not used. A worker failure shows up only
                // through Error.
                if (progressDialog.Error != null)
                {
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.UnableToExportToExcelFormat, progressDialog.Error.Message),
                            LORRIRIA.Properties.Resources.UnableToExport);
                }
            }
        }
        #endregion

        #region Library_Menu_Actions

        
        private void Button_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // "Library" shows or hides the library panel and is checked while it shows.
            libraryPanel.Visibility = libraryPanel.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            (sender as Button).IsChecked = libraryPanel.Visibility == Visibility.Visible;
        }

        private void ReportDevicePropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a non-empty selection made only of dataset view states that all share one
            // Dataset. An empty selection groups to a count of 0 and leaves the command disabled.
            e.CanExecute = this.CurrentReport != null && this.CurrentReport.Children != null &&
                this.CurrentReport.Children.SelectedItems != null &&
                this.CurrentReport.Children.SelectedItems.All(a => a is DatasetViewState) &&
                this.CurrentReport.Children.SelectedItems.GroupBy(a => (a as DatasetViewState).Dataset).Count() == 1 &&
                !Secure.IsTrialExpired;
        }

        private void ReportDevicePropertiesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var children = CurrentReport.Children;
            if (children.Count < 1) { return; }
            if (!(children.SelectedItem is DatasetViewState)) { return; }
            // Opens properties for the device of the primary selected item only. CanExecute has
            // already ensured that every selected item shares the same dataset.
            var device = (children.SelectedItem as DatasetViewState).Dataset.Device;
            new DevicePropertiesDialog(new Device[] { device }, false) { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog();
        }
        #endregion

        #region Annotations
        private void AddPointAnnotationCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A point annotation can be added only on an unlocked, writable graph, with exactly
            // one selected view state that has a selected point and no annotation at that index
            // yet.
            e.CanExecute = this.IsCurrentReportOfType(ReportType.Graph) &&
                !this.CurrentReport.IsLocked && this.CurrentReport.Children != null && !this.CurrentReport.IsReadOnly &&
                this.CurrentReport.Children.SelectedItems != null && this.CurrentReport.Children.SelectedItems.Length == 1 &&
                this.CurrentReport.Children.SelectedItem.SelectedIndex > -1 &&
                !this.CurrentReport.Children.SelectedItem.Annotations.ContainsKey(this.CurrentReport.Children.SelectedItem.SelectedIndex) &&
                !Secure.IsTrialExpired;
        }

        private void AddPointAnnotationCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var children = CurrentReport.Children;
            if (children.Count < 1) { return; }

            // Annotations are keyed by point index, so an existing annotation at that index is
            // left as it is.
            if (!children.SelectedItem.Annotations.ContainsKey(children.SelectedItem.SelectedIndex))
            {
                children.SelectedItem.Annotations.Add(children.SelectedItem.SelectedIndex,
                    new VSAnnotation(children.SelectedItem.SelectedIndex, string.Empty));
            }
        }

        private void AddGraphAnnotationCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsCurrentReportOfType(ReportType.Graph) &&
                !this.CurrentReport.IsLocked && !this.CurrentReport.IsReadOnly &&
                !Secure.IsTrialExpired;
        }

        private void AddGraphAnnotationCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var graph = CurrentReport as LORRIRIA.Reports.Graph.MTGraph;
            var annotation = new GraphAnnotation(string.Empty);
            var axis = graph.Chart.MainHorizontalAxis as HorizontalAxis;
            // The visible X range is held as axis doubles. ConvertFromDouble turns each end back
            // into DateTime ticks.
            var start = new DateTime((long)axis.ConvertFromDouble(graph.Chart.Visible.XMin));
            var end = new DateTime((long)axis.ConvertFromDouble(graph.Chart.Visible.XMax));
            // Halves the tick span to find the midpoint. For example, a view from 10:00 to 12:00
            // places the annotation at 11:00.
            var middle = start.AddTicks((end - start).Ticks / 2);
            // The midpoint is converted back to an axis value for X, and Y is fixed at 0.5.
            annotation.Position = new Point(axis.ConvertToDouble((double)middle.Ticks), 0.5);
            graph.Annotations.Add(annotation);
        }
        #endregion
    }
}
