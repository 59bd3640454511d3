/*
 * Handles the main window's ribbon buttons and tray events, acting mostly on the devices selected
 * in lstDevices or on log files the user picks. Device actions (locate, pressure coefficients,
 * button and LCD-unit toggles) run per selected device. Slow work runs off the UI thread, either
 * on the thread pool, on a BackgroundWorker, or on ProgressDialog's worker. Viewers open as
 * document windows in dockSite or as separate windows. The minimize-to-tray pair uses trayIcon:
 * window_StateChanged hides the window, and RestoreWindow brings it back. The fastTimeout field is
 * flipped by its ribbon button, and the button's checked state mirrors it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using VelleNix;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Wireless;
using System.Windows.Controls.Primitives;
using VelleNix.Communications;
using System.ComponentModel;
using PRIRONOR.Cloud.Common;
using System.ServiceModel;
using System.Windows.Forms;
using LORRIRIA.FileFormat;
using Microsoft.Win32;
using VelleNix.Configuration;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using System.Printing;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using PRIRONOR.Cloud.DB.API;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    {
        #region Ribbon Button Events

        private void btnMessages_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // A new read-only document window is created and activated on every click, so repeated
            // clicks open further debug message windows.
            new ReadOnlyDocumentWindow(dockSite, "Debug_Messages", "Debug_Messages", null, new DebugMessages()).Activate();
        }

        /// <summary>
        /// Click event to locate the selected devices
        /// </summary>
        private void Locate_Click(object sender, RoutedEventArgs e)
        {
            // Only selected items that implement ILocatableDevice are used; other selections are
            // skipped.
            foreach (ILocatableDevice device in lstDevices.SelectedItems.OfType<ILocatableDevice>())
            {
                // LocateOn runs on the thread pool so the UI stays responsive, and the
                // continuation runs only if that task faults.
                Task.Run(() => device.LocateOn()).ContinueWith(t =>
                {
                    // Returning true marks every inner exception as handled, so a failure is only
                    // logged and is not rethrown.
                    t.Exception?.Handle(ex =>
                    {
                        DebugOut.Write("Device Communications::lstDevices_Locate_Click(object sender, RoutedEventArgs e)",
                            "An error occurred while toggling the Locate field for Device " + Name + Environment.NewLine +
                            "Error: " + ex.GetBaseException().Message);

                        return true;
                    });
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// Click event to view radio signal strength indicator
        /// </summary>
        private void btnRSSI_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // The first provider that is a MiWiManager is used; without one the click does
            // nothing.
            MiWiManager miwiManager = Providers.Where(dev => dev is MiWiManager).OfType<MiWiManager>().FirstOrDefault();
            if (miwiManager != null)
            {
                NetworkGraphDisplay netDisplay = new NetworkGraphDisplay(miwiManager);
                new ReadOnlyDocumentWindow(dockSite, TitleBar.Instance.WirelessDiagnostics, Properties.Resources.WirelessDiagnostics, null, netDisplay).Activate();

                // The report window is built from the graph of the same display that was just
                // opened.
                GenerateReportWindow(netDisplay.Graph);
            }
        }

        /// <summary>
        /// Click event when the window state changes for minimize to tray options
        /// </summary>
        private void window_StateChanged(object sender, EventArgs e)
        {
            // The window hides to the tray only when it was minimized, the tray icon exists and
            // the setting is on; otherwise it stays minimized on the taskbar.
            if (WindowState == WindowState.Minimized && trayIcon != null && Properties.Settings.Default.MinimizeToTray)
            {
                trayIcon.Visible = true; //Show the icon in systray
                Hide(); //Hide the program itself
            }
        }

        /// <summary>
        /// Click event to restore the window to normal from a minimized state
        /// </summary>
        private void trayIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left-button double-click restores the window; other buttons are ignored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                RestoreWindow();
        }

        /// <summary>
        /// Restores the window from minimized state
        /// </summary>
        private void RestoreWindow()
        {
            // The window was hidden, so Show must come before the state is set back to Normal, and
            // the tray icon is hidden again while the window is visible.
            trayIcon.Visible = false; //Hide the icon in systray
            Show(); //Show the program itself
            Focus();
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Click event for quick timeout
        /// </summary>
        private void btnFastTimeout_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // The flag is flipped first, then copied to the clicked ribbon button so its checked
            // state matches the field.
            fastTimeout = !fastTimeout;
            (sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).IsChecked = fastTimeout;
        }

        /// <summary>
        /// Click event for the TC Converter
        /// </summary>
        private void btnTCConvert_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // Each click opens a new, non-modal converter window with its own new view model.
            var converter = new TCConverterHelper();
            converter.DataContext = new TCConverterVM();
            converter.Show();
        }

        /// <summary>
        /// Click event for the batch export
        /// </summary>
        private void BatchExport_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // A version above 0 but below 11 is refused with a message. A result of 0 or less is
            // not refused and falls through to the larger limits below.
            int excelVersion = Helpers.GetExcelVersion();
            if (excelVersion > 0)
            {
                if (excelVersion < 11)
                {
                    string message = Properties.Resources.UnsupportedExcelVersionMessage;
                    MessageBox.Show(message, Properties.Resources.UnsupportedExcelVersionTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            // The limits start from small negative offsets. For version 11 this gives 65536 - 7 =
            // 65529 rows and 256 - 2 = 254 columns. Any other version gives 1048569 rows and 16382
            // columns.
            int maxRows = -7;
            int maxCols = -2;
            if (excelVersion == 11)
            {
                maxRows += 65536;
                maxCols += 256;
            }
            else
            {
                maxRows += 1048576;
                maxCols += 16384;
            }

            // Multiselect lets several files be exported in one run.
            OpenFileDialog ofd = new OpenFileDialog();

            var fileFormat = VelleNixFileFormat.Filter;

            ofd.Filter = fileFormat;
            ofd.DefaultExt = VelleNixFileFormat.Extension;
            ofd.ValidateNames = true;
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string[] fileNames = ofd.FileNames;

                // The progress dialog cannot be cancelled and shows no percentage. The export
                // itself runs inside the delegate passed to RunWorkerThreadShowDialog.
                new ProgressDialog(Properties.OptionsRes.Exporting, false) { Owner = System.Windows.Application.Current.MainWindow, SupportsCancellation = false, CancelText = Properties.Resources.Cancel, IsIndeterminate = true }
                    .RunWorkerThreadShowDialog((s, ie) =>
                    {
                        // One generator is used for every file and log, so all worksheets go
                        // through it and are saved once at the end; it is disposed when the block
                        // exits.
                        using (IReportGenerator excelExporter = new ExcelReportGenerator())
                        {
                            ((ExcelReportGenerator)excelExporter).FileLocked += ExcelExporter_FileLocked;
                            bool reportGenerated = false;
                            foreach (string fileName in fileNames)
                            {
                                // Each file can hold several logs. For each log the file is
                                // reopened by serial number and closed again before its worksheet
                                // is created.
                                foreach (LogFile file in VelleNixFile.GetLogFiles(fileName))
                                {
                                    LogFileReport requestAndReport;
                                    using (VelleNixFile mtFile = new VelleNixFile(fileName, file.DeviceInfo.SerialNumber))
                                    {
                                        requestAndReport = mtFile.TryGetData();
                                    }

                                    // Logs without data are skipped. Save is called only if at
                                    // least one worksheet was created.
                                    if (requestAndReport.Data != null)
                                    {
                                        reportGenerated = true;

                                        // The worksheet is named by the device serial number.
                                        requestAndReport.ImportReport.ReportName = file.DeviceInfo.SerialNumber;

                                        // The limits are halved with integer division, for example
                                        // 65529 / 2 = 32764 rows and 254 / 2 = 127 columns.
                                        excelExporter.CreateWorkSheet(requestAndReport.Data, requestAndReport.ImportReport, maxRows / 2, maxCols / 2, false, false);
                                    }
                                }
                            }

                            if (reportGenerated == true)
                                excelExporter.Save();
                        }
                    }, null);
            }
        }

        /// <summary>
        /// Click event for the memory dump dialog
        /// </summary>
        private void MemoryDump_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // DoWork runs off the UI thread, so the file dialog is shown through
            // Dispatcher.Invoke. The result is passed to the completed handler as nested string
            // lists.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (innerSender, ie) =>
            {
                // Create OpenFileDialog
                OpenFileDialog openFileDlg = new OpenFileDialog();

                var fileFormat = VelleNixFileFormat.Filter;

                // Set filter for file extension and default file extension
                openFileDlg.Filter = fileFormat;
                openFileDlg.DefaultExt = VelleNixFileFormat.Extension;

                // Display OpenFileDialog by calling ShowDialog method
                DialogResult result = Dispatcher.Invoke<DialogResult>(() => openFileDlg.ShowDialog());

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = openFileDlg.FileName;

                    using (VelleNixFile mtFile = new VelleNixFile(fileName))
                    {
                        if (mtFile != null)
                        {
                            LogFileReport report = mtFile.TryGetData();

                            // If the worker was not cancelled and data was read, the report itself
                            // is used. Otherwise the first log in the file is passed to
                            // CustomDetailedMemoryDialog.AnnotateData.
                            ie.Result = !ie.Cancel && report.Data != null ? report : CustomDetailedMemoryDialog.AnnotateData(VelleNixFile.GetLogFiles(fileName).FirstOrDefault()).Data;
                            // The result stays null when the file holds neither data nor a log, so the
                            // completed handler shows nothing.
                            if (ie.Result != null)
                                ie.Result = ((LogFileReport)ie.Result).Data.ConvertAll(x => x.ToList());
                        }
                    }
                }
            };

            // The worker was started from the UI thread, so this handler runs there and can show
            // windows. An exception from DoWork arrives as ie.Error and is shown as a message.
            worker.RunWorkerCompleted += (innerSender, ie) =>
            {
                if (ie.Error != null)
                {
                    MessageBox.Show(ie.Error.Message);
                }
                else if (ie.Result != null)
                {
                    // Each row becomes an observable list of strings, and the rows are wrapped in
                    // an outer observable list for the dialog.
                    var memDmp = (from t in (List<List<string>>)ie.Result
                                  select t.ToObservable<string>()).ToObservable<IObservableList<string>>();

                    // The dialog is non-modal and topmost, so the main window stays usable while
                    // it is open.
                    CustomDetailedMemoryDialog dlg = new CustomDetailedMemoryDialog(memDmp) { Owner = this, Topmost = true, Title = "CustomDetailedMemoryDialog" };
                    dlg.Show();
                }
            };

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Reads a pasted hex dump from a dialog, splits it into device info and status flag bytes,
        /// and shows the resulting virtual device in the properties dialog.
        /// </summary>
        private void DeviceParser_Click(object sender, ExecuteRoutedEventArgs e)
        {
            try
            {
                ErrorDeviceParseDialog dlg = new ErrorDeviceParseDialog { Owner = this };
                ErrorDeviceParseVM viewModel = new ErrorDeviceParseVM(new ViewService(dlg));
                dlg.DataContext = viewModel;
                // A dialog closed without a result gives null, which GetValueOrDefault treats as
                // false, so nothing is parsed.
                bool? bResult = dlg.ShowDialog();
                if (bResult.GetValueOrDefault())
                {
                    // IsMatch succeeds if a line holds at least one hex digit anywhere. Each
                    // space-separated token is then parsed as one hex byte, so "1A 2b FF" adds
                    // 0x1A, 0x2B and 0xFF.
                    Regex validate = new Regex(@"[a-fA-F0-9]+");
                    System.Collections.Generic.List<byte> memDmp = new System.Collections.Generic.List<byte>();

                    // Lines are split on Environment.NewLine, and empty lines are dropped.
                    string[] lines = viewModel.ReportText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        if (validate.IsMatch(line))
                        {
                            string[] tokens = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int j = 0; j < tokens.Length; j++)
                            {
                                string token = tokens[j];
                                memDmp.Add(Byte.Parse(token.Trim(), System.Globalization.NumberStyles.AllowHexSpecifier));
                            }
                        }
                    }

                    // When no bytes were found, a message is shown and no device is created.
                    if (memDmp.Count == 0)
                    {
                        MessageBox.Show("No data found.", "Device Parser");
                        return;
                    }

                    // Dumps longer than 271 bytes use the first 16 bytes as device info; shorter
                    // ones use 4. For example, 300 bytes gives 16 info bytes and 284 status bytes,
                    // while 100 bytes gives 4 and 96.
                    System.Collections.Generic.List<byte> devInfo = memDmp.Count > 271 ? memDmp.Take(16).ToArray().ToList() : memDmp.Take(4).ToArray().ToList();
                    System.Collections.Generic.List<byte> statFlags = memDmp.Skip(devInfo.Count).ToList();

                    VelleNix.Device dev = VelleNix.Device.CreateVirtualDevice(devInfo.ToArray(), statFlags.ToArray());

                    DevicePropertiesDialog devPropDlg = new DevicePropertiesDialog(new[] { dev }, false) { Owner = this };
                    devPropDlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the whole flow lands here, including a token that is not a valid
                // hex byte, device creation or the dialogs, and is shown with its inner message.
                MessageBox.Show(String.Format("An error occurred while parsing memory.\nError: {0}", ExtensionMethods.GetInnerMessage(ex)), "Device Communications");
            }
        }

        /// <summary>
        /// Click event for pressure device
        /// </summary>
        private void PressureCoefficients_Click(object sender, RoutedEventArgs e)
        {
            // Only the single selected item is used; if it does not support pressure linearisation
            // the click does nothing.
            IPressureLinearisationDevice device = this.lstDevices.SelectedItem as IPressureLinearisationDevice;

            if (device == null)
                return;

            PressureCoefficientsDialog dlg = new PressureCoefficientsDialog();
            dlg.Owner = this;
            ViewService view = new ViewService(dlg);
            PressureCoefficientsVM vM = new PressureCoefficientsVM(view);
            dlg.DataContext = vM;

            // The device's current coefficients are copied into the view model by index. The view
            // model must have at least as many entries as the device, or indexing throws.
            for (int i = 0; i < device.LinearisationCoefficients.Count; i++)
            {
                vM.Coefficients[i].Value = (float)device.LinearisationCoefficients[i];
            }

            // Writing needs both an OK from the dialog and a Yes to the overwrite warning. The
            // write then runs on the progress dialog's worker thread.
            if (dlg.ShowDialog().GetValueOrDefault() && MessageBox.Show("You will not be able to change the file data collected before setting new pressure values. Are you sure you want to overwrite the data?", "Warning", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                new ProgressDialog(Properties.OptionsRes.Exporting, true) { Owner = System.Windows.Application.Current.MainWindow, Title = "Set Pressure Coefficients", IsIndeterminate = true }
                    .RunWorkerThreadShowDialog((s, ie) =>
                    {
                        // The new coefficients are set, then written to the device after it is
                        // reset.
                        for (int i = 0; i < device.LinearisationCoefficients.Count; i++)
                            device.LinearisationCoefficients[i] = vM.Coefficients[i].Value;
                        device.WriteLinearisationCoefficients(true);
                    });
        }

        /// <summary>
        /// Click event to toggle buttons blocked for all selected BTN devices
        /// </summary>
        private void BTempButtonToggle_Click(object sender, ExecuteRoutedEventArgs e)
        {
            try
            {
                // The selection is copied with ToList before the loop, and devices that are not
                // SeriesBTempDevice are skipped.
                foreach (var dev in lstDevices.SelectedItems.OfType<Device>().ToList())
                {
                    VelleNix.Definitions.SeriesBTemp.SeriesBTempDevice bToggle = dev as VelleNix.Definitions.SeriesBTemp.SeriesBTempDevice;
                    if (bToggle == null)
                        continue;

                    try
                    {
                        // The new state is the inverse of the current flag. The message reads the
                        // flag again after the toggle, so it shows the state the device now
                        // reports.
                        bToggle.ToggleButtonsBlocked(!bToggle.StatusFlags.BTempButtonsBlocked);
                        MessageBox.Show(string.Format("{0} now has Button status set to {1}.", bToggle.SerialNumber, bToggle.StatusFlags.BTempButtonsBlocked));
                    }
                    catch (Exception ex)
                    {
                        // Each device has its own catch, so one device's failure is reported by
                        // serial number and the remaining devices are still processed.
                        MessageBox.Show(bToggle.SerialNumber + Environment.NewLine + ex.GetBaseException().Message, "BTemp Button Lock Status Change Error");
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Click event to toggle LCD unit for all selected BTxx LCD devices
        /// </summary>
        private void BTempLcdUnitToggle_Click(object sender, ExecuteRoutedEventArgs e)
        {
            try
            {
                foreach (var dev in lstDevices.SelectedItems.OfType<Device>().ToList())
                {
                    VelleNix.Definitions.SeriesBTemp.SeriesBTTempLcdDevice bToggle = dev as VelleNix.Definitions.SeriesBTemp.SeriesBTTempLcdDevice;
                    if (bToggle == null)
                        continue;

                    try
                    {
                        // Celsius becomes Fahrenheit, and any other current unit becomes Celsius.
                        var tempLcdUnit = bToggle.StatusFlags.BTempLcdUnit == BTempLcdUnit.Celsius ? BTempLcdUnit.Fahrenheit : BTempLcdUnit.Celsius;
                        bToggle.ToggleLcdUnit(tempLcdUnit);
                        MessageBox.Show(string.Format("{0} now has LCD Unit status set to {1}.", bToggle.SerialNumber, bToggle.StatusFlags.BTempLcdUnit));
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported per device, and the loop goes on with the next
                        // selected device.
                        MessageBox.Show(bToggle.SerialNumber + Environment.NewLine + ex.GetBaseException().Message, "BTemp LCD Unit Change Error");
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}
