using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Reports;
using VelleNix.Units;
using PRIRONOR;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.DB.API;
using PRIRONOR.SystemLocations;
using PRIRONOR.UX.Helper;
using ObdaLio;
using LORRIRIA.Cloud;
using LORRIRIA.DeviceConfiguration.Shared.ViewModels;
using LORRIRIA.DeviceConfiguration.Shared.Views;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow {

        /// <summary>
        /// Finishes a multiple-device download on a thread-pool thread, because both callers here
        /// queue it with QueueUserWorkItem. That is why every ribbon, cursor and message step is
        /// sent through Dispatcher.Invoke, and the import itself runs on the worker. The devices
        /// are wrapped in fresh DeviceDownloadStatus objects, imported as graph reports, and the
        /// leftovers are reported as unclaimed, fast or busy, empty, and already imported.
        /// </summary>
        private void FinishAddDevicesAfterDownload(System.Threading.CancellationToken ct, List<VelleNix.Device> devices)
        {
            // Both callers pass CancellationToken.None, so this throw only matters for a caller
            // with a real token. It happens before the ribbon changes, so a cancelled call leaves
            // the screen as it was.
            ct.ThrowIfCancellationRequested();

            Dispatcher.Invoke(() => UpdateRibbonMenu(RibbonGroupVisibility.Modal));
            List<string> unclaimed;

            // The status list is kept in a local rather than built inline because IsDupe is read
            // from these same objects after ImportData, to build the duplicates message.
            var deviceStatuses = devices.Select(d => new DeviceDownloadStatus(d)).ToList();

            // Passing true makes every new report open as a graph rather than a grid. ImportData
            // sends its own status writes to the dispatcher, so it can run on this worker thread.
            ImportData(deviceStatuses, true, out unclaimed);

            Dispatcher.Invoke(() => { this.Cursor = Cursors.Arrow; });
            Dispatcher.Invoke(() => UpdateRibbonMenu(RibbonGroupVisibility.Home));

            // These two lists are matched against the exact status strings that ImportData writes,
            // so the texts must stay identical in both places or the messages below are never
            // shown. A device that ImportData marks as a legacy download failure matches neither
            // list and gets no message here.
            List<string> fastOrBusyDevices = devices.Where(b => b.Status == "Download failed due to Fast Sample Rate or device busy").Select(b => b.SerialNumber).ToList();
            List<string> noDataDevices = devices.Where(c => c.Status == "Device does not contain data").Select(d => d.SerialNumber).ToList();
            // Duplicates are read from the status objects, and ImportData skips them before it
            // disposes and clears the device, so d.Device is still set for every entry picked
            // here.
            List<string> dupes = deviceStatuses.Where(c => c.IsDupe == true).Select(d => d.Device.SerialNumber).ToList();

            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
            Dispatcher.Invoke(() => ribbon.InvalidateArrange());

            // All messages come from one dispatcher call, in a fixed order: unclaimed, then fast
            // or busy, then no data, then duplicates. Each MessageBox is modal, so they appear one
            // after another.
            Dispatcher.Invoke(() =>
            {
                DisplayUnclaimedDevices(unclaimed);
                if (fastOrBusyDevices.Count > 0)
                {
                    // Aggregate with no seed throws on an empty sequence, so it only runs behind
                    // the Count > 0 check. For example, the serials "A1" and "B2" become "A1,B2".
                    string aggregatedfastOrBusyDevices = fastOrBusyDevices.Aggregate((a, b) => a + "," + b);
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.CannotDownloadFromDevicesListFormat, aggregatedfastOrBusyDevices), LORRIRIA.Properties.Resources.NoDataToDownload);
                }
                if (noDataDevices.Count > 0)
                {
                    string aggregatedNoDataDevices = noDataDevices.Aggregate((a, b) => a + "," + b);
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.NoDataToDownloadDevicesListFormat, aggregatedNoDataDevices), LORRIRIA.Properties.Resources.NoDataToDownload);
                }
                if (dupes.Count > 0)
                {
                    string dupesString = dupes.Aggregate((a, b) => a + "," + b);
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, dupesString), LORRIRIA.Properties.Resources.DataAlreadyImported);
                }
            });
        }

        /// <summary>
        /// Wraps the device in a PressureCoefficientsVM and shows the editor as a dialog owned by
        /// this window.
        /// </summary>
        private void OpenPressureCoefficientsEditor(VelleNix.IPressureLinearisationDevice device)
        {
            PressureCoefficientsVM vm = new PressureCoefficientsVM(device);
            var window = new PressureCoefficientsView()
            {
                DataContext = vm,
                Owner = this
            };
            // ShowDialog blocks until the editor closes. This is what lets MakePressureLinear
            // handle one selected device at a time and pair each dialog open with a close.
            window.ShowDialog();
        }

        /// <summary>
        /// Imports data from the selected loggers as graph reports. The work is posted to the
        /// dispatcher rather than done inline, so it runs later on the UI thread and can touch the
        /// cursor and ribbon directly.
        /// </summary>
        private void AddLogger()
        {
            ValidDeviceCheck(false);

            // If the stored event args came from a control inside any top-level ribbon item, the
            // method returns before changing the cursor or ribbon. So a call that starts from
            // within the ribbon does nothing here.
            if (ribbon.Items.OfType<Visual>().Any(v => VisualTreeHelper.IsAncestorOf(v, eventArgs.OriginalSource as DependencyObject)))
                return;

            // UpdateRibbonMenu always ends by setting the arrow cursor, including for Modal, so
            // this wait cursor is replaced as soon as the next line runs.
            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);
            // The delegate holds the whole import. The catch clauses below swallow interface,
            // connection, null-reference and argument exceptions, and any other exception escapes
            // after the finally block has run.
            Action tempAction = delegate
            {
                try
                {
                    List<Device> selected;
                    do
                    {
                        // A null or empty selection skips everything, and the finally block still
                        // returns the ribbon to Home.
                        selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
                        // Runs only when the first selected device has no configuration dialog
                        // open. The outer loop body runs once, and a caught exception ends it
                        // early.
                        if (selected != null && selected.Count > 0 && (EditConfigurationRollBack.HasFlag(selected.First().SerialNumber) == false))
                        {
                            // The selected devices are refreshed with the current time before
                            // their data is imported.
                            App.LocalSettings.DeviceCache.UpdateDevices(selected, DateTime.Now, this);
                            List<string> unclaimed;

                            var deviceStatus = selected.Select(d => new DeviceDownloadStatus(d)).ToList();

                            // Duplicates are skipped inside ImportData. Every other entry has its
                            // dataset and device disposed and set to null there, so only duplicate
                            // entries keep a device to read afterwards.
                            ImportData(deviceStatus, true, out unclaimed);

                            this.Cursor = Cursors.Arrow;
                            // The Tree tab chosen here does not last, because the finally block
                            // below always switches to Home after it.
                            UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                            List<string> dupes = deviceStatus.Where(d => d.IsDupe == true).Select(d => d.Device.SerialNumber).ToList();

                            Dispatcher.Invoke((Action)delegate
                            {
                                // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
                                ribbon.InvalidateArrange();

                                DisplayUnclaimedDevices(unclaimed);
                                if (dupes.Count > 0)
                                {
                                    string dupesString = dupes.Aggregate((a, b) => a + "," + b);
                                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, dupesString), LORRIRIA.Properties.Resources.DataAlreadyImported);
                                }
                            });
                        }
                    } while (false);
                }
                catch (VelleNix.InterfaceException) { }
                catch (VelleNix.ConnectionException) { }
                catch (NullReferenceException) { }
                catch (ArgumentException) { }
                finally
                {
                    // Runs after success, after a swallowed exception and after an escaping one,
                    // so the ribbon and cursor are always put back when the delegate ends.
                    UpdateRibbonMenu(RibbonGroupVisibility.Home);
                    this.Cursor = Cursors.Arrow;
                }
            };

            // Background priority puts this delegate behind higher-priority dispatcher work that
            // is already queued, such as layout and rendering. The ribbon change made above can
            // therefore take effect before the import starts blocking the UI thread.
            Dispatcher.BeginInvoke(tempAction, DispatcherPriority.Background);
        }

        /// <summary>
        /// Backs up each child of the report and writes an audit entry. When copy is true, the user
        /// picks a folder first, and the children are backed up to that folder.
        /// </summary>
        public void BackupReport(MTReport report, bool copy)
        {
            // Stays null when copy is false or when the folder dialog is not confirmed with OK. In
            // both cases each child receives null.
            string copyFolder = null;
            if (copy)
            {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = fbd.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    copyFolder = fbd.SelectedPath;
                }
            }

            // Only the children are backed up, so a report without children only writes the audit
            // entry. An exception from any child stops the loop, skips the audit entry, and shows
            // the exception's inner message.
            try
            {
                foreach (MTReport child in report.Children)
                {
                    child.BackupReport(copyFolder);
                }

                // The copy flag, not whether a folder was chosen, decides which audit text is
                // written. If the dialog was dismissed, the new-location text is formatted with a
                // null folder, which string.Format renders as empty.
                if (copy)
                {
                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.BackedUpReportToNewLocationFormat, report.Title, copyFolder));
                }
                else
                {
                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.BackedUpReportFormat, report.Title));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.UnexpectedErrorBackingUp +
                    Environment.NewLine +
                    ex.GetInnerMessage());
            }
        }

        /// <summary>
        /// Shows one message listing the unclaimed serial numbers. An empty list shows nothing.
        /// </summary>
        public void DisplayUnclaimedDevices(List<string> devices)
        {
            if (devices.Count > 0)
            {
                // Joins the serials with commas. For example, "S1", "S2" and "S3" become
                // "S1,S2,S3".
                string unclaimed = devices.Aggregate((a, b) => a + "," + b);
                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.TherIsSomeNotClaimedDeviceFormat, unclaimed), LORRIRIA.Properties.Resources.NotClaimedDevice);
            }
        }

        /// <summary>
        /// Opens the pressure coefficients editor for each selected device in turn. Unlike
        /// AddLogger, this runs synchronously on the calling thread.
        /// </summary>
        private void MakePressureLinear()
        {
            // The statuses are refreshed before the selection is read, so the device tree shows
            // current states while the editors are open.
            ValidDeviceCheck(false);

            if (ribbon.Items.OfType<Visual>().Any(v => VisualTreeHelper.IsAncestorOf(v, eventArgs.OriginalSource as DependencyObject)))
                return;

            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            try
            {
                // Each selected device is cast to IPressureLinearisationDevice in the loop below.
                // A device that does not implement it raises InvalidCastException, which the
                // general catch writes to debug output before the cursor and ribbon are restored.
                List<Device> selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
                if (selected != null && selected.Count > 0)
                {
                    // Return if the configuration window is already open for the device
                    foreach (var device in selected)
                    {
                        if (EditConfigurationRollBack.HasFlag(device.SerialNumber) == true)
                        {
                            return;
                        }
                    }

                    // update sample rates, units, and delay
                    App.LocalSettings.DeviceCache.UpdateDevices(selected, DateTime.Now, this);

                    // Launch configuration on each
                    // Return if the configuration is cancelled (ie., on any device)
                    foreach (var device in selected)
                    {
                        ((VelleNix.IPressureLinearisationDevice)device).Load();

                        // DialogOpened is called twice for each device. If the first call returns
                        // null, the whole method returns with the Tree tab shown, and no editor
                        // opens for this device or any later one.
                        if (EditConfigurationRollBack.DialogOpened(device.SerialNumber) == null)
                        {
                            this.Cursor = Cursors.Arrow;
                            UpdateRibbonMenu(RibbonGroupVisibility.Tree);

                            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
                            ribbon.InvalidateArrange();
                            return;
                        }

                        // Only this second result is kept, and it is handed to DialogClosed once
                        // the editor has closed. This keeps each open paired with one close.
                        var p = EditConfigurationRollBack.DialogOpened(device.SerialNumber);

                        OpenPressureCoefficientsEditor(device as VelleNix.IPressureLinearisationDevice);

                        // Runs only after ShowDialog has returned. If the editor throws, this call
                        // is skipped and the exception goes to the catch below.
                        EditConfigurationRollBack.DialogClosed(p);
                    }
                }
            }

            catch (Exception error)
            {
                // Every exception in the loop, including casts and editor failures, is only
                // written to debug output. Execution then falls through to the same cursor and
                // ribbon reset used on success.
                Debug.WriteLine(error);
            }

            this.Cursor = Cursors.Arrow;

            UpdateRibbonMenu(RibbonGroupVisibility.Tree);

            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
            ribbon.InvalidateArrange();
        }

        /// <summary>
        /// Rewrites the Status text of every wallet device from its current state. When type is
        /// given, only devices whose runtime type equals it exactly are updated, so subclasses are
        /// skipped. ignoreIsInvalid decides whether non-valid states are always written as
        /// descriptions or go through the finer rules below.
        /// </summary>
        public void ValidDeviceCheck(bool ignoreIsInvalid, Type type = null)
        {
            foreach (Device device in Globals.Wallet.Devices)
            {
                // The type test uses GetType equality, not "is", so passing a base type matches
                // only devices of exactly that type.
                if (type == null || device.GetType() == type)
                {
                    // A Valid state is written through GetDescription for the device's type. The
                    // state is fetched again on each comparison and each write rather than being
                    // stored once.
                    if (Globals.Wallet.TryGetStateFromDevice(device) == StateCode.Valid)
                    {
                        if (Globals.Wallet.TryGetStateFromDevice(device) == StateCode.CommunicationError || Globals.Wallet.TryGetStateFromDevice(device) == StateCode.NotAccessible)
                        {
                            device.Status = Globals.Wallet.TryGetStateFromDevice(device).ToString();
                        }
                        else
                        {
                            device.Status = Globals.Wallet.TryGetStateFromDevice(device).GetDescription(device.GetType());
                        }
                    }
                    else if (Globals.Wallet.TryGetStateFromDevice(device) == StateCode.ENotReady && device.DeviceType == DeviceType.Mx100)
                    {
                        // An ENotReady Mx100 gets an empty status. This branch is tested before
                        // ignoreIsInvalid, so it applies in both modes.
                        device.Status = String.Empty;
                    }
                    else
                    {
                        // With ignoreIsInvalid false, a status of "Configured" survives an
                        // ENotReady state. For example, if the status is "Configured" and the
                        // state is ENotReady, nothing changes. If the status is "Idle", it becomes
                        // the enum name of ENotReady.
                        if (!ignoreIsInvalid)
                        {
                            if (Globals.Wallet.TryGetStateFromDevice(device) == StateCode.ENotReady)
                            {
                                //06MAR2019
                                // Preventing this method from setting a device's status to ErrorNotReady when ActiveX is opened, device settings are changed, and ActiveX is closed,
                                // Otherwise, the user would have to download data from the device in order to update the device's status to a readable state.

                                if (device.Status != "Configured")
                                {
                                    // Uses ToString, so the status shows the raw enum name rather
                                    // than a description for the device's type.
                                    device.Status = Globals.Wallet.TryGetStateFromDevice(device).ToString();
                                }

                            }
                            else if (!EditConfigurationRollBack.ExitingDialog(device.SerialNumber))
                            {
                                // States other than ENotReady are only written while ExitingDialog
                                // returns false for the device's serial. CommunicationError and
                                // NotAccessible show their enum names, and every other state shows
                                // its description.
                                if (Globals.Wallet.TryGetStateFromDevice(device) == StateCode.CommunicationError || Globals.Wallet.TryGetStateFromDevice(device) == StateCode.NotAccessible)
                                {
                                    device.Status = Globals.Wallet.TryGetStateFromDevice(device).ToString();
                                }
                                else
                                {
                                    device.Status = Globals.Wallet.TryGetStateFromDevice(device).GetDescription(device.GetType());
                                }
                            }
                        }
                        else
                        {
                            // With ignoreIsInvalid true, every non-valid state except the Mx100
                            // ENotReady case is written as its description, with no check on
                            // dialogs or on an existing "Configured" status.
                            device.Status = Globals.Wallet.TryGetStateFromDevice(device).GetDescription(device.GetType());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns download results into report windows and device status texts. The checks run in a
        /// fixed order: duplicate, no data, not claimed, then fast or busy. The first one that
        /// matches ends the handling of that entry. Only entries that pass all four are split into
        /// reports and then disposed.
        /// </summary>
        public void ImportData(List<DeviceDownloadStatus> downloadResults, bool graphReport, out List<string> unclaimed)
        {
            // The out list is created before the loop, so callers always receive a list, empty
            // when nothing was unclaimed. They can pass it straight to DisplayUnclaimedDevices.
            unclaimed = new List<string>();

            foreach (var result in downloadResults)
            {
                // Duplicates get no status change and are not disposed. This leaves their Device
                // set, so callers can read its serial number afterwards.
                if (result.IsDupe == true)
                    continue;

                // Status writes go through Dispatcher.Invoke because most callers run this on a
                // pool thread. When called from the UI thread, Invoke runs the delegate at once.
                if (result.Result.HasErrorCode(RESULT.NODATA))
                {
                    Dispatcher.Invoke((Action)delegate
                    {
                        if (result.Device.IsLegacy)
                        {
                            result.Device.Status = "Download failed due to legacy device";
                        }
                        else
                        {
                            result.Device.Status = "Device does not contain data";
                        }
                    });
                    continue;
                }
                else if (result.Result.HasErrorCode(RESULT.NOTCLAIMED))
                {
                    // The status text must match what callers compare against. An unclaimed device
                    // is both marked and added to the out list, which callers show through
                    // DisplayUnclaimedDevices.
                    Dispatcher.Invoke((Action)delegate
                    {
                        result.Device.Status = "Device not claimed";
                    });
                    // Only NOTCLAIMED entries reach this list. No-data and busy entries are
                    // reported by their status text instead.
                    unclaimed.Add(result.Device.SerialNumber);
                    continue;
                }
                else if (result.Result.HasErrorCode(RESULT.FAST) || (result.Result.ErrorCode == ErrorCode.RESOURCE_BUSY))
                {
                    // The fast case is found with HasErrorCode, while the busy case compares
                    // ErrorCode for equality. Either one gives the same status, which
                    // FinishAddDevicesAfterDownload matches word for word.
                    Dispatcher.Invoke((Action)delegate
                    {
                        result.Device.Status = "Download failed due to Fast Sample Rate or device busy";
                    });
                    continue;
                }

                // Splits the dataset into report files. currentReport starts as null for each
                // download result.
                List<MTFFReport> reports = result.Dataset.Split().ToList();
                MTReport currentReport = null;

                // Passes the caller's graphReport choice on. ImportReport may still fall back to
                // grids for very wide reports.
                ImportReport(reports, graphReport, ref currentReport);
                try
                {
                    // Once its reports are imported, the dataset and device are disposed and
                    // cleared on the status object. After this, callers must not read Device or
                    // Dataset from non-duplicate entries. A disposal failure is only written to
                    // debug output.
                    result.Dataset.Dispose();
                    result.Dataset = null;
                    result.Device.Dispose();
                    result.Device = null;
                }
                catch (Exception error)
                {
                    Debug.WriteLine(error);
                }
            }
        }

        /// <summary>
        /// Turns each report file into a saved file and a new report window, unless the data is
        /// added to an earlier download. A report wider than the row limit is broken into children,
        /// and those are imported recursively as grids.
        /// </summary>
        private void ImportReport(List<MTFFReport> reports, bool graphReport, ref MTReport currentReport)
        {
            foreach (MTFFReport file in reports)
            {
                currentReport = null;
                MTReport report = file.Report;
                // Compares the column count minus one with DataTable1048576.RowLimit. Only reports
                // above that limit are broken up.
                if (report.Data.Columns.Count - 1 > DataTable1048576.RowLimit)
                {
                    report.BreakupReport();
                    // Each child becomes a new MTFFReport built from its own file and report.
                    List<MTFFReport> split = report.Children.Select(r => new MTFFReport(r.File, r)).ToList();
                    // The recursive call always passes false, so the pieces of a split report open
                    // as grids even when the caller asked for graphs.
                    ImportReport(split, false, ref currentReport);
                }
                else
                {
                    // When the DataCollector setting is true, an unsplit report is neither saved
                    // nor shown here.
                    if (Properties.Settings.Default.DataCollector == false)
                    {
                        // If an earlier downloaded report matches, the new data is added to it and
                        // the report is registered in ReportsMap under its file. No new window
                        // opens.
                        MTReport prevReport = FindDownloadedDataSource(report);
                        if (prevReport != null)
                        {
                            AppendData(prevReport, report);
                            ReportsMap.Add(prevReport.File as MTFFReport, prevReport);
                            report = prevReport;
                        }
                        else
                        {
                            // A report with no earlier match is saved to its file before any
                            // window is built for it.
                            report.File.Save();

                            if ((currentReport is MTGraph || currentReport is MTGrid) && currentReport.DescriptionDetails.StartTime == report.DescriptionDetails.StartTime && currentReport.DescriptionDetails.StopTime == report.DescriptionDetails.StopTime && !currentReport.Children.Any())
                            {
                                currentReport.AddChild(report);
                            }
                            else
                            {
                                // graphReport only picks the window type for new windows: a graph
                                // when true, a grid when false.
                                if (graphReport)
                                {
                                    currentReport = new MTGraph(report);
                                }
                                else
                                {
                                    currentReport = new MTGrid(report);
                                }

                                // The window is built from the new MTGraph or MTGrid wrapper, not
                                // from the raw report.
                                GenerateReportWindow(currentReport);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs its ribbon, dialog and status steps on the dispatcher. The one caller shown calls
        /// it from inside Dispatcher.Invoke, so the cursor line after the block also runs on the UI
        /// thread there.
        /// </summary>
        private void AfterDownloadFromDevice(Device device)
        {
            Dispatcher.Invoke(() =>
            {
                ribbon.InvalidateArrange();
                EditConfigurationRollBack.ClearDialog(device.SerialNumber);
                ValidDeviceCheck(false);
                UpdateRibbonMenu(RibbonGroupVisibility.Home);
            });

            // Set after the dispatcher block, so UpdateRibbonMenu's own arrow cursor has already
            // been applied by then.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Opens a configuration dialog for each selected device, one at a time. launchDialog picks
        /// the built-in dialog when true. When false, the device is loaded and the dialog is looked
        /// up in the add-in map by the device type name.
        /// </summary>
        private void EditConfigureDevice(bool launchDialog)
        {
            ValidDeviceCheck(false);
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            try
            {
                // Same guard as MakePressureLinear: if any selected device already has a
                // configuration dialog flagged, the method returns before any device is updated.
                List<Device> selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
                if (selected != null && selected.Count > 0)
                {
                    // Return if the configuration window is already open for the device
                    foreach (var device in selected)
                    {
                        if (EditConfigurationRollBack.HasFlag(device.SerialNumber) == true)
                        {
                            return;
                        }
                    }

                    // update sample rates, units, and delay
                    App.LocalSettings.DeviceCache.UpdateDevices(selected, DateTime.Now, this);

                    // Launch configuration on each
                    // Return if the configuration is cancelled (ie., on any device)
                    foreach (var device in selected)
                    {
                        // Loading happens only on the add-in path. The built-in dialog is shown
                        // without this Load call.
                        if (!launchDialog)
                        {
                            device.Load();
                        }

                        if (EditConfigurationRollBack.DialogOpened(device.SerialNumber) == null)
                        {
                            this.Cursor = Cursors.Arrow;
                            UpdateRibbonMenu(RibbonGroupVisibility.Tree);

                            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
                            ribbon.InvalidateArrange();
                            return;
                        }

                        var p = EditConfigurationRollBack.DialogOpened(device.SerialNumber);

                        // If the add-in map has no entry for the device type name, no dialog
                        // opens, but DialogOpened and DialogClosed are still both called for the
                        // device.
                        if (launchDialog)
                        {
                            LaunchConfigurationDialog(device);
                        }
                        else if (AddInManager.Instance.OpenConfigDialogMap.TryGetValue(device.DeviceType.ToString(), out var openDialogFunc))
                        {
                            // The add-in function receives the two integer arguments exactly as
                            // written here, along with the device.
                            openDialogFunc(17, 1966150, device);
                        }

                        // Runs only when the dialog call returns normally. An exception skips it
                        // and goes to the catch.
                        EditConfigurationRollBack.DialogClosed(p);
                    }
                }
            }
            catch (Exception error)
            {
                // Every failure is written to debug output only. The cursor and ribbon reset after
                // the try runs either way.
                Debug.WriteLine(error);
            }

            this.Cursor = Cursors.Arrow;

            UpdateRibbonMenu(RibbonGroupVisibility.Tree);

            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
            ribbon.InvalidateArrange();
        }

        /// <summary>
        /// Deletes all logs on the selected devices, posted to the dispatcher at background
        /// priority in the same way as AddLogger.
        /// </summary>
        private void DeleteLogger()
        {
            ValidDeviceCheck(false);

            if (ribbon.Items.OfType<Visual>().Any(v => VisualTreeHelper.IsAncestorOf(v, eventArgs.OriginalSource as DependencyObject)))
                return;

            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);
            Action tempAction = delegate
            {
                // Read outside the try, but a null result only fails at ForEach inside the try,
                // and that NullReferenceException is swallowed.
                List<Device> selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
                try
                {
                    // ForEach stops at the first exception, so the devices after a failed one keep
                    // their logs.
                    selected.ForEach(device => device.DeleteAllLogs());
                }
                catch (VelleNix.InterfaceException) { }
                catch (VelleNix.ConnectionException) { }
                catch (NullReferenceException) { }
                catch (ArgumentException) { }
                finally
                {
                    // Runs on the UI thread already, so Invoke runs inline. The statuses are
                    // refreshed so the tree shows the devices after deletion.
                    Dispatcher.Invoke((Action)delegate
                    {
                        ValidDeviceCheck(false);
                        UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                    });
                    this.Cursor = Cursors.Arrow;
                }
            };
            Dispatcher.BeginInvoke(tempAction, DispatcherPriority.Background);
        }

        /// <summary>
        /// Keeps only selected devices whose exact runtime type is listed as cloud-compatible,
        /// refreshes them, and hands them to SetDevicesCloudStatus.
        /// </summary>
        private void CloudEnable()
        {
            this.Cursor = Cursors.Wait;
            this.UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            // Contains on GetType matches exact types only, so a subclass of a listed type is
            // dropped.
            List<Device> selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet).Where(d => CloudManager.Manager.EnableCloudCompatibleDeviceTypes.Contains(d.GetType())).ToList();

            App.LocalSettings.DeviceCache.UpdateDevices(selected, DateTime.Now, this);

            // Returns as soon as the background work is queued. The cloud calls finish later on a
            // pool thread.
            SetDevicesCloudStatus(selected);
        }

        /// <summary>
        /// Adds the devices to the shared cloud queue and then, on a pool thread, checks their
        /// units and the account device limit before adding each compatible logger to the cloud
        /// account. Every exit path removes the selection from the queue, so devices queued by
        /// other calls stay in it.
        /// </summary>
        private void SetDevicesCloudStatus(IEnumerable<Device> selected)
        {
            DebugOut.WriteLine(TAG, "Setting device cloud status for selected devices: {0}", selected.Select(d => d.SerialNumber));
            // The devices are queued before the count is taken, so the count below already
            // includes this selection as far as the queue's Count reflects it.
            _devicesToCloud.AddMany(selected);

            // _devicesToCloud queue is a shared resource.  That means any devices adding to it count towards it.  Therefore, we need to take into
            // account the queue count, and be in sync with the cloud 
            int currentDeviceCount = _devicesToCloud.Count + _devicesToCloud.CountEnqueuable(eliminateDuplicates: false);
            // Read on the calling thread, together with the count, before the worker starts.
            // Changes to the queue or the limit after this point are not seen by the check.
            uint maxDeviceCount = CloudManager.Manager.MaxNumberDevices;
            // Runs on a pool thread. Message boxes and dialogs go through Dispatcher.Invoke, while
            // the cloud calls and queue changes run directly on the worker.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                // check for device compatibility
                // first collect all supported unit types from VelleNix Cloud
                // this may take a bit of time, because we need to wait for CloudConnection to occur,
                // which oftentimes times out the first time.  We'll try 20 times, spacing it out 0.1 s
                VelleNix.Units.UnitType[] supportedUnits = null;
                const int maxWaitMilliseconds = 2000;
                int waitIntervalMilliseconds = 100; // check every 100 ms
                // Polls at most 20 times (2000 / 100) and sleeps 100 ms after each empty answer,
                // so the worst-case wait is about two seconds. If no attempt returns a non-empty
                // list, the last answer is what the unit checks below use, with null read as empty.
                for (int ms = 0; ms < maxWaitMilliseconds; ms += waitIntervalMilliseconds)
                {
                    // Keeps the last answer even when it is null or empty. If every attempt is
                    // empty, the supported list becomes empty below.
                    supportedUnits = CloudManager.Manager.GetSupportedUnitTypes();
                    if (supportedUnits != null && supportedUnits.Length > 0)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(waitIntervalMilliseconds);
                }
                // Turns null into an empty array so the Contains checks below cannot fail. With an
                // empty list, every device that has at least one channel counts as incompatible.
                supportedUnits = supportedUnits ?? new VelleNix.Units.UnitType[0];
                
                List<Tuple<Device, List<Unit>>> incompatibleConfigs = new List<Tuple<Device, List<Unit>>>();
                List<Device> compatibleDevices = new List<Device>();
                // Test each device's unit types against the supported list.
                // if it doesn't have a supported unit, collect the device in incompatibleConfigs and its unit type in incompatibleUnits list
                // otherwise, put it in compatibleDevices
                foreach (var d in selected) 
                {
                    // collect incompatible unit types
                    List<Unit> incompatibleUnits = new List<Unit>();
                    // A single unsupported channel makes the whole device incompatible. A device
                    // with no channels has nothing to reject and counts as compatible.
                    foreach (var c in d.Channels)
                    {
                        Unit u = c.SensorUnit;
                        // Matching uses the unit's Type, so two channels with the same type but
                        // different units are treated alike.
                        if (supportedUnits.Contains(u.Type))
                        {
                            continue;
                        }
                        incompatibleUnits.Add(u);
                    }
                    // check if any incompatible units are added
                    if (incompatibleUnits.ListAny())
                    {
                        // Each incompatible device keeps the units that failed, for the messages
                        // below.
                        incompatibleConfigs.Add(new Tuple<Device, List<Unit>>(d, incompatibleUnits));
                    }
                    else
                    {
                        compatibleDevices.Add(d);
                    }
                }

                // Remove all incompatible devices from our queue to update cloud status
                _devicesToCloud.RemoveMany(incompatibleConfigs.Select(t => t.Item1));
                // Builds one tab-indented line for each distinct unit type, using the first unit's
                // TypeCode. For example, units of types P, P and T give a P line and a T line.
                // Aggregate has no seed, so it throws when given no units.
                Func<IEnumerable<Unit>, string> getUnitList = u => u.GroupBy(unit => unit.Type).Select(g => "\t" + g.First().TypeCode + "\r\n").Aggregate((a, b) => a + b);

                // bail and warn user if all devices are configured incorrectly
                if (!compatibleDevices.ListAny())
                {
                    // Distinct is applied to Unit objects, but getUnitList groups them by type
                    // again, so each type appears once in the message.
                    var units = incompatibleConfigs.SelectMany(t => t.Item2).Distinct();

                    Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show(LORRIRIA.Properties.CloudRes.AllDevicesNotCompatible + getUnitList(units),
                            LORRIRIA.Properties.CloudRes.DevicesNotCompatible);
                    });

                    // remove selected from our eligible list, but leave the
                    // others in our waitng queue in case they can be processed later.
                    _devicesToCloud.RemoveMany(selected);
                    // With no compatible devices, the limit check and the cloud calls are both
                    // skipped.
                    return;
                }

                // if queue is full, bail and warn user
                if (currentDeviceCount + selected.Count() > maxDeviceCount)
                {
                    // The dialog shows the limit read before the worker started and is owned by
                    // this window, so it has to be built on the UI thread.
                    Dispatcher.Invoke(() =>
                    {
                        var windowMessage = new CloudAccountMessageBox() { Owner = this };
                        CloudAccountMessageVM vm = new CloudAccountMessageVM(
                            new Helper_Classes.ViewService(windowMessage),
                            LORRIRIA.Properties.CloudRes.CannotEnableCloudMonitoring,
                            string.Format(LORRIRIA.Properties.CloudRes.CannotCloudEnableCountExceededFormat, maxDeviceCount));
                        windowMessage.DataContext = vm;
                        windowMessage.ShowDialog();
                    });

                    // remove selected from our eligible list, but leave the
                    // others in our waitng queue in case they can be processed later.
                    _devicesToCloud.RemoveMany(selected);
                    // When the limit would be passed, no device from this selection is added,
                    // including the compatible ones.
                    return;
                }

                // Cloud the compatible devices
                foreach (var device in compatibleDevices)
                {
                    // Each device has its own try, so one failure does not stop the others, and
                    // the finally block always takes that device out of the queue.
                    try
                    {
                        DebugOut.WriteLine(TAG, "Adding device {0} to cloud", device.SerialNumber);
                        // Runs on the worker thread, so this call blocks only the pool thread, not
                        // the window.
                        var result = CloudManager.Manager.AddLoggerToMyAccount(device);

                        // A success is audited. A failure that HandleGenericCloudResult does not
                        // handle is logged as an error entry.
                        if (result.IsSuccess())
                        {
                            Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.EnabledCloudForDeviceFormat, device.ToDisplayString()));
                        }
                        else if (!this.HandleGenericCloudResult(result, true))
                        {
                            DebugOut.WriteLine(TAG, "Adding device {0} to cloud failed with: {1}", device.SerialNumber, result);
                            // Stays empty unless the result is AddNoChange, which gets the
                            // device-limit text as its sub-error.
                            string subErrorMessage = string.Empty;

                            // Alert the user if the computer's VelleNix Cloud account is already at its device limit.
                            if (result == CloudResult.AddNoChange)
                            {
                                // The cloud returns AddNoChange in this case, and it is the only
                                // result given a sub-error text.
                                subErrorMessage = LORRIRIA.Properties.CloudRes.DeviceLimitExceeded;
                            }

                            MTError error = new MTError(string.Format(LORRIRIA.Properties.CloudRes.UnableToEnableCloudFormat, device.ToDisplayString())
                                .AddCloudResultCode(result), subError: subErrorMessage);

                            // Called straight from the worker thread, not through the dispatcher.
                            this.AppendLogError(error);
                        }
                    }
                    catch (Exception error)
                    {
                        DebugOut.WriteLine(TAG, "Adding device {0} to cloud failed with: {1}", device.SerialNumber, error.GetInnerMessage());
                        MTError cloudError = new MTError(string.Format(LORRIRIA.Properties.CloudRes.UnableToEnableCloudFormat, device.ToDisplayString()), error,
                            string.Empty, error.GetInnerMessage());
                        this.AppendLogError(cloudError);
                    }
                    finally
                    {
                        // Removes the device whether the add succeeded, returned a failure, or
                        // threw.
                        this._devicesToCloud.Remove(device);
                    }
                }

                // List the incompatible devices to the user.
                if (incompatibleConfigs.ListAny())
                {
                    // Each incompatible device is shown with its display text followed by its unit
                    // list, and the entries are separated by newlines.
                    string incompatibleDeviceList = string.Join(Environment.NewLine, incompatibleConfigs.Select(config => config.Item1.ToDisplayString() + getUnitList(config.Item2)));
                    Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show(string.Format(LORRIRIA.Properties.CloudRes.SomeDevicesNotCompatibleFormat, incompatibleDeviceList),
                            LORRIRIA.Properties.CloudRes.DevicesNotCompatible);
                    });
                }
                // remove selected from our eligible list, but leave the
                // others in our waitng queue in case they can be processed later.
                _devicesToCloud.RemoveMany(selected);
            });
        }

        /// <summary>
        /// Removes the selected cloud-compatible devices from the cloud account on a pool thread,
        /// one by one. It has no unit or limit checks.
        /// </summary>
        private void CloudDisable()
        {
            // A lazy query: it is enumerated once by AddMany here and again on the worker, and
            // both runs filter the same list from GetSelected.
            var selected = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet).Where(d => CloudManager.Manager.EnableCloudCompatibleDeviceTypes.Contains(d.GetType()));
            _devicesToUncloud.AddMany(selected);
            // Each device is removed from _devicesToUncloud in its own finally block, so the queue
            // empties even when calls fail.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                foreach (var device in selected)
                {
                    // Set before the try, so the variable has a value when the call throws. It is
                    // only read inside the try.
                    CloudResult result = CloudResult.NotConfigured;
                    try
                    {
                        DebugOut.WriteLine(TAG, "Removing device {0} from cloud", device.SerialNumber);
                        result = CloudManager.Manager.RemoveLoggerFromMyAccount(device);

                        // Success writes an audit entry. An unhandled failure is logged together
                        // with the cloud result code.
                        if (result.IsSuccess())
                        {
                            Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.DisabledCloudForDeviceFormat, device.ToDisplayString()));
                        }
                        else if (!this.HandleGenericCloudResult(result, true))
                        {
                            DebugOut.WriteLine(TAG, "Removing device {0} from cloud failed with: {1}", device.SerialNumber, result);
                            MTError error = new MTError(string.Format(LORRIRIA.Properties.CloudRes.UnableToDisableCloudFormat, device.ToDisplayString()).AddCloudResultCode(result));
                            this.AppendLogError(error);
                        }
                    }
                    catch (Exception error)
                    {
                        DebugOut.WriteLine(TAG, "Removing device {0} from cloud failed with: {1}", device.SerialNumber, error.GetInnerMessage());
                        MTError cloudError = new MTError(string.Format(LORRIRIA.Properties.CloudRes.UnableToDisableCloudFormat, device.ToDisplayString()), error,
                            string.Empty, error.GetInnerMessage());
                        this.AppendLogError(cloudError);
                    }
                    finally
                    {
                        // Runs for success, failure and exceptions alike.
                        _devicesToUncloud.Remove(device);
                    }
                }
            });
        }

        /// <summary>
        /// Casts the combined state to LoggerState and reuses the overload below.
        /// </summary>
        public LorririaBool IsActionNecessary(LoggerCombinedState ls, LORRIRIA.State state, TaskRequiredState tr)
        {
            return IsActionNecessary((LoggerState)ls, state, tr);
        }

        /// <summary>
        /// Returns true when a row of TaskRequired.TaskTable() matches the starting state, the
        /// required task state and the logger state, and false, converted to LorririaBool, when no
        /// row matches.
        /// </summary>
        public LorririaBool IsActionNecessary(LoggerState ls, LORRIRIA.State state, TaskRequiredState tr)
        {
            LoggerState newLS;
            // The expression combines WaitingToStart with the rest of ls, so newLS has the same
            // flags as ls on both branches.
            if (ls.HasFlag(LoggerState.WaitingToStart))
            {
                newLS = LoggerState.WaitingToStart | (ls & ~(LoggerState.WaitingToStart));
            }
            else
            {
                newLS = ls;
            }

            // A row matches when its LoggerState shares a flag with ls other than WaitingToStart,
            // or is Any. An Any row only counts when newLS is also Any. Both must agree on
            // WaitingToStart. Example: with ls = Logging|WaitingToStart, a row of plain Logging
            // fails the last test, while a row of Logging|WaitingToStart matches.
            return (from action in TaskRequired.TaskTable()
                    where action.StartingState == state
                    where action.TaskRequiredState == tr
                    where (((ls & ~(LoggerState.WaitingToStart)) & action.LoggerState) != 0) || action.LoggerState == LoggerState.Any
                    where action.LoggerState != LoggerState.Any || newLS == LoggerState.Any
                    where newLS.HasFlag(LoggerState.WaitingToStart) == action.LoggerState.HasFlag(LoggerState.WaitingToStart)
                    select true).FirstOrDefault();
        }

        /// <summary>
        /// Null does nothing. Otherwise each call opens a separate window with a new default style,
        /// shown without blocking and then activated.
        /// </summary>
        public void GenerateReportWindow(MTReport report)
        {
            if (report != null)
            {
                // Every window gets its own style object, so style changes in one window do not
                // reach another.
                MTReportStyle style = new MTReportStyle();

                Window win = new ReportWindow(report, style);
                // Show returns at once, so several reports can be open side by side, unlike the
                // dialogs elsewhere in this class.
                win.Show();
                win.Activate();
            }
        }
        /// <summary>
        /// Imports the device files named in App.DownloadFiles, but only when the first entry is
        /// "devices". Any other first entry, or no entries at all, returns without doing anything.
        /// </summary>
        private void DownloadMultipleFiles()
        {
            ValidDeviceCheck(false);

            // A null or empty array returns after the status refresh, without changing the cursor
            // or ribbon.
            if (App.DownloadFiles == null || App.DownloadFiles.Length == 0)
            {
                return;
            }

            // The marker is compared exactly, so case or spacing differences skip the whole
            // import.
            if (App.DownloadFiles[0] == "devices")
            {
                List<DeviceDownloadStatus> downloadResults = new List<DeviceDownloadStatus>();
                List<string> unclaimed = new List<string>();
                // Each entry after the marker is split on '|' into two parts. Only the first part
                // is used to build a download status.
                var filePairs = App.DownloadFiles.Skip(1).Select(r => Tuple.Create(r.Split('|')[0], r.Split('|')[1]));
                // All entries are imported on one pool thread, one after another, and the screen
                // changes come only after the last one.
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    foreach (var pair in filePairs)
                    {
                        // The status is built from the first part of the entry's pair. Each entry
                        // needs a '|', or reading the second part throws while the query is
                        // enumerated on the worker.
                        var deviceStatus = new DeviceDownloadStatus(pair.Item1);
                        ImportData(new List<DeviceDownloadStatus>() { deviceStatus }, true, out unclaimed);

                        downloadResults.Add(deviceStatus);
                    }

                    // These lines run on the pool thread after all entries have been imported.
                    // The cursor, ribbon and messages are sent to the dispatcher.
                    Dispatcher.Invoke(() => { Cursor = Cursors.Arrow; });

                    Dispatcher.Invoke(() => UpdateRibbonMenu(RibbonGroupVisibility.Home));
                    Dispatcher.Invoke(() => DisplayUnclaimedDevices(unclaimed));

                    // Duplicates still have their Device, because ImportData skips them before
                    // disposing, so reading SerialNumber is valid here.
                    var dupes = downloadResults.Where(d => d.IsDupe == true).Select(d => d.Device.SerialNumber).ToList();
                    if (dupes.Count > 0)
                    {
                        Dispatcher.Invoke((Action)delegate
                        {
                            string dupesString = dupes.Aggregate((a, b) => a + "," + b);
                            MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, dupesString), LORRIRIA.Properties.Resources.DataAlreadyImported);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Imports the single device file at App.DevicePath on a pool thread. A null or empty path
        /// returns after the status refresh.
        /// </summary>
        private void DownloadDeviceFile()
        {
            ValidDeviceCheck(false);

            if (string.IsNullOrEmpty(App.DevicePath))
            {
                return;
            }

            // Created on the calling thread. Only ImportData runs against it on the worker.
            var result = new DeviceDownloadStatus(App.DevicePath);
            // The cursor, ribbon and unclaimed steps are called directly from the pool thread
            // here. Only the duplicate message goes through the dispatcher.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                List<string> unclaimed = new List<string>();
                ImportData(new List<DeviceDownloadStatus>() { result }, true, out unclaimed);

                Cursor = Cursors.Arrow;
                UpdateRibbonMenu(RibbonGroupVisibility.Home);
                DisplayUnclaimedDevices(unclaimed);

                // A duplicate is skipped by ImportData and not disposed, so its device serial can
                // still be shown.
                if (result.IsDupe == true)
                {
                    Dispatcher.Invoke((Action)delegate
                    {
                        MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, result.Device.SerialNumber), LORRIRIA.Properties.Resources.DataAlreadyImported);
                    });
                }
            });
        }

        /// <summary>
        /// Opens the report file at App.ReportPath in up to three windows, as the open settings
        /// choose. It also sets LORRIRIAGlobals.IsFile, which AwaitDatasetView polls until a report
        /// window becomes active.
        /// </summary>
        private void DownloadReportFile()
        {
            // Set before the path check, so the flag is raised even when no file is opened. Only
            // AwaitDatasetView clears it here.
            LORRIRIAGlobals.IsFile = true;

            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            if (!String.IsNullOrEmpty(App.ReportPath))
            {
                // Files that do not load as an MTFFReport open no window. The ribbon and cursor
                // are still restored.
                MTFFBase fileFormat = VelleNixFileFormat.Load(App.ReportPath);
                MTFFReport report = fileFormat as MTFFReport;

                if (report != null)
                {
                    MTReport currentReport = null;
                    // The three settings chain: grid is built from the graph and statistics from
                    // the last window built. For example, with graph off and grid and statistics
                    // on, the grid comes from the file and the statistics from that grid.
                    Boolean showGraph = Properties.Settings.Default.ShowGraphOnOpen;
                    Boolean showGrid = Properties.Settings.Default.ShowGridOnOpen;
                    Boolean showStats = Properties.Settings.Default.ShowStatisticsOnOpen;

                    if (showGraph)
                    {
                        currentReport = new MTGraph(report.Report);
                        GenerateReportWindow(currentReport);
                    }

                    // With all three settings off, no window opens, but the loaded report is still
                    // disposed.
                    if (showGrid)
                    {
                        if (currentReport == null)
                        {
                            currentReport = new MTGrid(report.Report);
                        }
                        else
                        {
                            currentReport = new MTGrid(currentReport);
                        }
                        GenerateReportWindow(currentReport);
                    }

                    if (showStats)
                    {
                        if (currentReport == null)
                        {
                            currentReport = new MTStatisticsView(report.Report);
                        }
                        else
                        {
                            currentReport = new MTStatisticsView(currentReport);
                        }
                        GenerateReportWindow(currentReport);
                    }
                    // Runs after every window has been built from the loaded report or from the
                    // previous wrapper.
                    report.Dispose();
                }
            }

            // UpdateRibbonMenu also sets the arrow cursor, so the line after it repeats that.
            UpdateRibbonMenu(RibbonGroupVisibility.Home);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shows the download dialog if none is in use, then sends the selection to
        /// _DispatchDownloadHelper. graphReport is passed through unchanged.
        /// </summary>
        private void DoDownload(bool graphReport)
        {
            // animate device dialog before we even knew if there were any devices
            // available to download from.  The device download dialog has a minimum
            // time it remains visible to prevent it from flashing on screen and
            // giving the illusion that something went wrong, or that it's doing something
            // very quickly.
            if (this.DownloadingDataWindow == null ||
                this.DownloadingDataWindow.DataContext == null)
            {
                // A window that already has a DataContext is reused. DownloadData builds one for
                // multiple selections before calling here, and that one is kept.
                List<Device> toDownload = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet).ToList();
                this.DownloadingDataWindow = new DownloadingData(this, toDownload);
                this.DownloadingDataWindow.ShowDeviceCommDialog();
            }
            // The dialog is built from GetSelected, but the download uses GetOnlySelected, which
            // also carries the start and length for a series range.
            DeviceSelectionResult result = App.LocalSettings.DeviceCache.GetOnlySelected(HostWallet.Wallet);
            this._DispatchDownloadHelper(result, graphReport);
        }

        /// <summary>
        /// Selects the ribbon tab for a visibility value. Modal has no branch, so the tab stays
        /// where it is. Every call ends with the arrow cursor, whichever value is passed.
        /// </summary>
        public void UpdateRibbonMenu(RibbonGroupVisibility visibility)
        {
            // Touches ribbon controls, so callers on pool threads have to reach it through the
            // dispatcher.
            if (visibility == RibbonGroupVisibility.Home)
            {
                ribbon.SelectedTabItem = tabHome;
            }
            else if (visibility == RibbonGroupVisibility.Tree)
            {
                ribbon.SelectedTabItem = lvDeviceTree;
            }
            else if (visibility == RibbonGroupVisibility.MultipleTree)
            {
                ribbon.SelectedTabItem = lvMultiDeviceTree;
            }
            else if (visibility == RibbonGroupVisibility.Report)
            {
                ribbon.SelectedTabItem = tabReport;
            }
            else if (visibility == RibbonGroupVisibility.Worksheet)
            {
                ribbon.SelectedTabItem = RibbonTabModal;
            }

            // Because this runs on every call, a wait cursor set before UpdateRibbonMenu(Modal)
            // does not last past that call.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Makes the focused docking window active and refreshes the tabs. If the start page is
        /// active, the report tabs are disabled and the ribbon leaves the Report tab.
        /// </summary>
        public void DockingWindowGotFocus(FrameworkElement window)
        {
            // A null window keeps the current active window, but the flags, tabs and backstage
            // items below are refreshed anyway.
            if (window != null)
            {
                ReportsContainer.ActiveWindow = window as ActiproSoftware.Windows.Controls.Docking.DockingWindow;
            }

            // Turn off bools that indicate the File Menu has been opened via the left button
            // (Indicates which tab should open if one is deactivated)
            FileViewButtonFlag = false;
            DataViewButtonFlag = false;
            AlarmsViewButtonFlag = false;
            SettingsViewButtonFlag = false;

            tabReport.InvalidateArrange();
            lvDeviceTree.InvalidateArrange();
            tabHome.InvalidateArrange();
            BackstageTabItems();

            // Only the Design tab is re-enabled for other windows. Backup, Data and Worksheet stay
            // as they were until some other code changes them.
            if (ReportsContainer.ActiveWindow == ReportStart)
            {
                this.tabItemDesign.IsEnabled = false;
                this.tabItemBackup.IsEnabled = false;
                this.tabItemData.IsEnabled = false;
                this.tabItemWorksheet.IsEnabled = false;

                if (ribbon.SelectedTabItem == tabReport)
                    UpdateRibbonMenu(RibbonGroupVisibility.Home);
            }
            else
                this.tabItemDesign.IsEnabled = true;
        }

        /// <summary>
        /// Prompts the user for a file name to save the report window.
        /// </summary>
        private void SaveReportWindow()
        {
            // The active window has to be a ReportWindow. Otherwise the cast gives null and
            // reading ReportItem throws.
            MTReport report = (ReportsContainer.ActiveWindow as ReportWindow).ReportItem;

            string defaultFileName = (report != null) ? report.Title : string.Empty;
            // The second argument is true for every report that is not a grid. The dialog result
            // may be empty, which Save treats as a cancel.
            string fileName = new AppHelper().SaveDialog(defaultFileName, !(report is MTGrid));

            // prompt is true here, so saving under the extension tested in Save asks the user
            // first.
            Save(fileName, true);
        }

        /// <summary>
        /// Attempts to save the report window to the specified file name.
        /// Asks user to keep or overwrite LORRIRIA file type if a invalid file name is given.
        /// </summary>
        /// <param name="fileName">File name to save report window as</param>
        /// <param name="prompt">True to prompt user if file name is wrong type, false to save as LORRIRIA file type</param>
        private void Save(string fileName, bool prompt = false)
        {
            // An empty name returns before the cursor or ribbon change, so a cancelled dialog
            // leaves the screen as it was.
            if (String.IsNullOrEmpty(fileName))
            {
                return;
            }

            MTReport report = (ReportsContainer.ActiveWindow as ReportWindow).ReportItem;
            string extension = Path.GetExtension(fileName);

            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            // Equals is an ordinal, case-sensitive comparison with the second ordered extension
            // key, so the same extension in another case does not prompt. With prompt false, the
            // default, the question is never asked.
            if (extension.Equals(LORRIRIAGlobals.ReportsExportsExtensions.OrderedFileExtensionKeys[1]) && prompt)
            {
                var messageBoxResult = MessageBox.Show(Properties.Resources.InvalidFileName, Properties.Resources.SaveGrid, MessageBoxButton.YesNo);

                // Yes clears the report's File before saving to the chosen name. No restores the
                // worksheet tab and saves nothing.
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    report.File = null;
                }
                else
                {
                    this.UpdateRibbonMenu(RibbonGroupVisibility.Worksheet);
                    this.Cursor = Cursors.Arrow;
                    return;
                }
            }

            // Every path that reaches here leaves the worksheet tab selected afterwards.
            report.Save(fileName);

            this.UpdateRibbonMenu(RibbonGroupVisibility.Worksheet);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Checks for unsaved changes in report windows and prompts to save any unsaved reports.
        /// </summary>
        /// <param name="all">Indicates whether all reports or only the active report is to be saved.</param>
        /// <returns>If all is true, returns true whenever any window is open to continue the process of closing all reports windows.
        /// If all is false, returns whether the current report window is saved.</returns>
        private bool SaveReportsVerify(bool all = false)
        {
            // Starts as false, so with all true it only becomes true after at least one unsaved
            // report has been asked about and not cancelled. If every report is already saved, the
            // method returns false.
            bool closing = false;

            if (all)
            {
                // The count is taken again on each pass, so it reflects the current number of
                // docking windows.
                for (int i = 0; i < ReportsContainer.DockingWindows.Count(); i++)
                {
                    DockingWindow window = ReportsContainer.DockingWindows[i];

                    // Windows that are not ReportWindow, and saved reports, are passed over
                    // without a prompt.
                    if (window is ReportWindow && !(window as ReportWindow).ReportItem.Saved)
                    {
                        string title = (window as ReportWindow).ReportItem.Title;

                        MessageBoxImage icon = MessageBoxImage.Warning;
                        MessageBoxButton button = MessageBoxButton.YesNoCancel;
                        MessageBoxResult result = MessageBox.Show(this, Properties.Resources.SaveChangesToReportQuery + Environment.NewLine + title, Properties.Resources.ProgramName, button, icon, MessageBoxResult.Yes);

                        // Yes activates the window before saving, because SaveReportWindow always
                        // saves the active window. No saves nothing but still counts toward
                        // closing.
                        if (result == MessageBoxResult.Yes)
                        {
                            ReportsContainer.ActiveWindow = (window as ReportWindow);
                            this.SaveReportWindow();
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            this.Cursor = Cursors.Arrow;
                            UpdateRibbonMenu(RibbonGroupVisibility.Worksheet);
                            closing = false;
                            break;
                        }

                        // Reached after Yes or No. For example, with two unsaved reports answered
                        // No and then Cancel, the loop breaks with closing false.
                        closing = true;
                    }
                }
            }
            else
            {
                // With any docking windows open, the active window has to be a ReportWindow, or
                // the cast in the check below gives null and throws.
                var desktopWindows = ReportsContainer.DockingWindows;

                // For the active report only, an unsaved report is offered a save first. True
                // means the close goes on, and Cancel gives false.
                if (desktopWindows.Count > 0 && !(ReportsContainer.ActiveWindow as ReportWindow).ReportItem.IsSaved())
                {
                    MessageBoxResult result = MessageBox.Show(this, Properties.Resources.SaveChangesToReportQuery + Environment.NewLine + (ReportsContainer.ActiveWindow as ReportWindow).ReportItem.Title, Properties.Resources.ProgramName, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning, MessageBoxResult.Yes);
                    if (result == MessageBoxResult.Yes)
                    {
                        this.SaveReportWindow();
                    }
                    // Yes followed by a cancelled save dialog still gives true, so the close goes
                    // on without a save.
                    closing = result != MessageBoxResult.Cancel;
                }
                else
                {
                    closing = true;
                }
            }
            this.Cursor = Cursors.Arrow;
            UpdateRibbonMenu(RibbonGroupVisibility.Worksheet);
            return closing;
        }

        /// <summary>
        /// Imports the given devices synchronously on the calling thread and touches the cursor and
        /// ribbon directly, so it has to run on the UI thread. Its one caller here posts it through
        /// the dispatcher.
        /// </summary>
        private void DownloadAndGenerateReport(IEnumerable<VelleNix.Device> devices, bool graphReport)
        {
            var deviceStatuses = devices.Select(d => new DeviceDownloadStatus(d)).ToList();
            List<string> unclaimed;
            // Dupes are read from the same status list afterwards, since IsDupe is set on those
            // objects.
            this.ImportData(deviceStatuses, graphReport, out unclaimed);
            this.Cursor = Cursors.Arrow;
            UpdateRibbonMenu(RibbonGroupVisibility.Home);
            DisplayUnclaimedDevices(unclaimed);

            // Duplicate entries keep their device, so the serial numbers can be read after the
            // import.
            var dupes = deviceStatuses.Where(d => d.IsDupe == true).Select(d => d.Device.SerialNumber).ToList();
            if (dupes.Count > 0)
            {
                string dupesString = dupes.Aggregate((a, b) => a + "," + b);
                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DataAlreadyImportedDevicesListFormat, dupesString), LORRIRIA.Properties.Resources.DataAlreadyImported);
            }
        }

        /// <summary>
        /// Downloads from every wallet device on USB or a local comm channel and builds reports
        /// from the data. The work is posted to the dispatcher at background priority, like
        /// AddLogger.
        /// </summary>
        private void DownloadAllDevices(bool graphReport)
        {
            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);
            var tempAction = (Action)delegate
            {
                try
                {

                    var devicesAvailable = new List<Device>();
                    // The list is taken before devices are marked as claimed. The second query
                    // after the loop reads the wallet again for the download.
                    devicesAvailable = Globals.Wallet.GetDevices().Where(d => d.ConnectionType == Device.ConnectionTypes.USB || d.ConnectionType == Device.ConnectionTypes.LocalCommChannel).ToList();

                    // Already on the UI thread, so Invoke runs at once and the dialog shows before
                    // any device is loaded.
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        this.DownloadingDataWindow = new DownloadingData(this, devicesAvailable.Where(d => d.ConnectionType == Device.ConnectionTypes.USB || d.ConnectionType == Device.ConnectionTypes.LocalCommChannel));
                        this.DownloadingDataWindow.ShowDeviceCommDialog();
                    });

                    devicesAvailable.ForEach(delegate(Device device)
                    {
                        try
                        {
                            // Devices already "Claimed" or "Inactive" are left alone. Any other
                            // status is set to "Claimed" before loading. A failure on one device
                            // is written to debug output and the others still load.
                            if (device.LoggerStatus != "Claimed" && device.LoggerStatus != "Inactive")
                            {
                                device.LoggerStatus = "Claimed";
                                device.Load();
                            }
                        }
                        catch (Exception error)
                        {
                            Debug.WriteLine(error);
                        }
                    });

                    var availableDevices = new List<Device>();
                    // The wallet is read again after loading, so the download uses whatever USB
                    // and local-channel devices it lists at that moment.
                    availableDevices = Globals.Wallet.GetDevices().Where(d => d.ConnectionType == Device.ConnectionTypes.USB || d.ConnectionType == Device.ConnectionTypes.LocalCommChannel).ToList();
                    this.DownloadAndGenerateReport(availableDevices, graphReport);
                }
                catch (VelleNix.InterfaceException) { }
                catch (VelleNix.ConnectionException) { }
                catch (NullReferenceException) { }
                catch (ArgumentException) { }
                finally
                {
                    // Always runs, so the ribbon returns to Home even when one of the four
                    // swallowed exception types stopped the download.
                    UpdateRibbonMenu(RibbonGroupVisibility.Home);
                    this.Cursor = Cursors.Arrow;
                }
            };

            Dispatcher.BeginInvoke(tempAction, DispatcherPriority.Background);
        }

        #region StopLogger Methods

        /// <summary>
        /// Stops only the first selected device and ends on the Tree tab.
        /// </summary>
        private void StopLogger()
        {
            ValidDeviceCheck(false);
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);
            // A null first device matches neither type test in _StopLogger, so nothing is stopped.
            Device device = App.LocalSettings.DeviceCache.GetFirstSelected(HostWallet.Wallet);
            this._StopLogger(device);
            this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
        }

        /// <summary>
        /// Picks the stop action by device type. Other types are ignored.
        /// </summary>
        private void _StopLogger(Device device)
        {
            // A2100 is tested first, so an A2100 is reset even if it would also pass the
            // multipoint test.
            if (device is A2100)
            {
                device.ResetDevice();
            }
            else if (device is MultiPointDevice)
            {
                StopMultiPointDevice(device as MultiPointDevice);
            }
        }

        /// <summary>
        /// Tries to stop the device, retrying once after any exception other than
        /// MTconnectException. A failure shows a message and runs the standard stop query with the
        /// device serial and the fixed code and text below.
        /// </summary>
        private void StopMultiPointDevice(MultiPointDevice device)
        {
            // A null device does nothing, because each stop and query call is guarded by the null
            // check.
            try
            {
                if (device != null)
                    device.StopDevice();
            }
            catch (MTconnectException error)
            {
                // For connection errors, the exception message is always added to the warning.
                string userMessage = Environment.NewLine + error.Message;
                MessageBox.Show("Unable to Stop Device. " + userMessage,
                    "Stop Device", MessageBoxButton.OK, MessageBoxImage.Warning);
                // The query gets the fixed code and text as written, together with the serial.
                if (device != null)
                    FnQuery.StandardStopDeviceQuery(-20101, "Attempts to stop the device have failed.", device.SerialNumber);
            }
            catch
            {
                // Recovery attempt for Boot Errors.
                // Stop may not know it was running if boot has been interrupted
                try
                {
                    // The retry uses the same call, and its failure is handled by the inner catch,
                    // not the one above.
                    if (device != null)
                        device.StopDevice();
                }
                catch (Exception error)
                {
                    string userMessage = string.Empty;
                    // The exception text is shown only when it equals the resource error message.
                    // Any other text gives the plain message.
                    if (error.Message == LORRIRIA.Properties.DeviceCommRes.DrErrorMessage)
                    {
                        userMessage = Environment.NewLine + error.Message;
                    }

                    MessageBox.Show("Unable to Stop Device." + userMessage,
                    "Stop Device", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (device != null)
                        FnQuery.StandardStopDeviceQuery(-20101, "Attempts to stop the device have failed.", device.SerialNumber);
                }
            }
        }

        /// <summary>
        /// Shows the download dialog for the selected devices, then stops each one in turn on the
        /// calling thread. It ends on the multiple-device tab.
        /// </summary>
        private void StopLoggerMultiple()
        {
            IEnumerable<Device> devices = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
            // The dialog is shown before the statuses are refreshed and before any device is
            // stopped.
            this.DownloadingDataWindow = new DownloadingData(this, devices);
            this.DownloadingDataWindow.ShowDeviceCommDialog();

            ValidDeviceCheck(false);
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);
            // A failure that escapes _StopLogger for one device stops the loop, so later devices
            // are not stopped.
            foreach (Device device in devices)
            {
                this._StopLogger(device);
            }

            this.Cursor = Cursors.Arrow;
            UpdateRibbonMenu(RibbonGroupVisibility.MultipleTree);
        }

        #endregion Methods

        #region StartLogger Methods

        /// <summary>
        /// Starts only the first selected device. The result of _StartLogger is not used.
        /// </summary>
        private void StartLogger()
        {
            ValidDeviceCheck(false);

            this.Cursor = Cursors.Wait;
            UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            // A null device fails every type test in _StartLogger, and the logging check then
            // reads LoggerStatus on it.
            Device device = App.LocalSettings.DeviceCache.GetFirstSelected(HostWallet.Wallet);
            this._StartLogger(device);

            // Return cursor back to normal
            this.Cursor = Cursors.Arrow;

            // Bring ribbon back to device tree
            UpdateRibbonMenu(RibbonGroupVisibility.Tree);

            // need to explicitly call this as well; otherwise the ribbon buttons don't enable properly
            ribbon.InvalidateArrange();
        }

        /// <summary>
        /// Starts each selected device in turn, after the same ribbon-source guard as AddLogger.
        /// </summary>
        private void StartLoggerMultiple()
        {
            if (ribbon.Items.OfType<Visual>().Any(v => VisualTreeHelper.IsAncestorOf(v, eventArgs.OriginalSource as DependencyObject)))
                return;

            IEnumerable<Device> devices = App.LocalSettings.DeviceCache.GetSelected(HostWallet.Wallet);
            this.DownloadingDataWindow = new DownloadingData(this, devices);
            this.DownloadingDataWindow.ShowDeviceCommDialog();

            this.ValidDeviceCheck(false);
            this.UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            foreach (Device device in devices)
            {
                // The tab is set again after the loop, so the end state is the multiple-device tab
                // whatever each start returns.
                if (this._StartLogger(device))
                {
                    // Bring ribbon back to device tree
                    UpdateRibbonMenu(RibbonGroupVisibility.MultipleTree);
                }
            }
            this.Cursor = Cursors.Arrow;
            UpdateRibbonMenu(RibbonGroupVisibility.MultipleTree);
        }

        /// <summary>
        /// Returns true when the device was handed to a start action or is not logging. Returns
        /// false when it is still logging, including after the force-start prompt. An A2100 with no
        /// series goes to the new-event prompt before the logging check.
        /// </summary>
        private bool _StartLogger(Device device)
        {
            // Event has already been downloaded for this series, user is wanting to start WAITING!
            if (device is A2100 && (device as A2100).GetSeriesCount() == 0)
            {
                Dispatcher.Invoke(() => { StartNewEvent(device as A2100); });
                return true;
            }

            // A device that is not logging and is none of A2100, MultiPointDevice or GTxDevice
            // returns true without any action.
            if (this.FnIsStillLogging(device) == false)
            {
                // A2100 and multipoint devices are started directly. A GTx device opens its
                // configuration dialog on the UI thread instead.
                if ((device is A2100) || (device is MultiPointDevice))
                {
                    this.FnStartLogger(device);
                }
                else if (device is GTxDevice)
                {
                    Dispatcher.Invoke(() => { this.LaunchConfigurationDialog(device); });
                }
                return true;
            }
            else if ((device is A2100 || device is ITSLogger) && this.FnIsWaitingToStart(device))
            {
                // Only A2100 and ITSLogger devices that are waiting to start get the force-start
                // prompt. Other logging devices just return false.
                this.QueryForceStart(device);
            }

            return false;
        }

        /// <summary>
        /// Parses the status text into a LoggerState and returns true when all of its flags lie
        /// within WaitingToStart and Logging.
        /// </summary>
        private bool FnIsStillLogging(Device device)
        {
            // Enum.HasFlag with a zero value always returns true, so a status that parses to zero
            // also counts as still logging.
            return (LoggerState.WaitingToStart | LoggerState.Logging).HasFlag(device.LoggerStatus.GetLoggerState());
        }

        /// <summary>
        /// Compares the status with the "WaitingToStart" text converted for the device's model, so
        /// the same state can read differently on different models.
        /// </summary>
        private bool FnIsWaitingToStart(Device device)
        {
            return device.LoggerStatus == ("WaitingToStart").ConvertStatus((device as VelleNix.Device).ModelInformation.Model);
        }

        /// <summary>
        /// Starts the device and, on a connection error, picks a follow-up from the exact status
        /// text. Exceptions of other types are not caught here.
        /// </summary>
        private void FnStartLogger(Device device)
        {
            try
            {
                if (device != null)
                    device.StartDevice();
            }
            catch (VelleNix.MTconnectException error)
            {

                // Only the final fallback message uses this text. The follow-up queries above it
                // get the device instead.
                string userMessage = Environment.NewLine + error.Message;
                // + binds tighter than ==, so each test compares against the whole string, for
                // example "Fast," followed by the converted simulation text. A status of "Fast"
                // goes to the fast-rate query.
                if (device.LoggerStatus == "Battery,Fast" ||
device.LoggerStatus == "Fast" ||
device.LoggerStatus == "Battery,Fast,"
 + ("Simulation").ConvertStatus((device as VelleNix.Device).ModelInformation.Model) ||
device.LoggerStatus == "Fast,"
 + ("Simulation").ConvertStatus((device as VelleNix.Device).ModelInformation.Model) ||
device.LoggerStatus == "Battery,"
 + ("Simulation").ConvertStatus((device as VelleNix.Device).ModelInformation.Model))
                    QueryOptionsForQueryQueryFast(device);
                else if (device.LoggerStatus == "Battery" ||
                    device.LoggerStatus == "Munro,Battery" ||
                    device.LoggerStatus == "Battery error")
                    QueryOptionsForQueryQueryBatteryError(device);
                else if ((device is A2100) && (!LoggerState.Busy.HasFlag(device.LoggerStatus.GetLoggerState())))
                {
                    // Reached only for an A2100 whose parsed state is not within the Busy flags
                    // and whose status matched neither the fast nor the battery texts.
                    QueryOptionsForQueryAlarmsNotSaved(device);
                }
                else
                {
                    // Used for every case the status texts above do not match.
                    MessageBox.Show("Unable to Start Device. " + userMessage,
                        "Device Start Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Asks whether to start a device that is waiting to start. Only an OK answer starts it.
        /// </summary>
        public void QueryForceStart(Device device)
        {
            var resultQuery = new CustomMessageBox()
            {
                MessageTitle = LORRIRIA.Properties.Resources.QueryForceStart,
                MessageBoxButton = MessageBoxButton.OKCancel,
                MessageImageSource = Utilities.FindResourceImage("information"),
                OKLabel = LORRIRIA.Properties.Resources.StartNow,
                Message = LORRIRIA.Properties.Resources.QueryForceStartMessage
            }.ShowDialog();
            // ShowDialog returns a nullable bool, so a closed dialog (null) and Cancel (false)
            // both skip the start.
            if (resultQuery == true)
                FnForceStart(device);
        }

        /// <summary>
        /// Starts the device with the true flag. A failure is written to debug output only.
        /// </summary>
        public void FnForceStart(Device device)
        {
            try
            {
                // The user gets no message if this throws.
                device.StartDevice(true);
            }
            catch (Exception error)
            {
                Debug.WriteLine(error);
            }
        }
        #endregion Methods

        #region RealtimeView Methods

        /// <summary>
        /// Opens a real-time dataset for the device and reads once from it as a check. The dataset
        /// is kept only if that read succeeds.
        /// </summary>
        private void BeginRealtimeJob(Device device)
        {
            RealtimeDataset dataset;
            try
            {
                // The dataset uses no cancellation and the add-in's real-time download function.
                dataset = new RealtimeDataset(device, false, System.Threading.CancellationToken.None, AddInManager.Instance.RealTimeDataDownloadFunc);
                List<double[]> dataValues;
                List<DateTime> dataDate;

                // The values and dates read here are thrown away. The call only confirms that
                // reading works before the dataset is stored.
                dataset.GetRealtimeData(250, out dataDate, out dataValues);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetInnerMessage(), "Real-Time Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A failed creation or read shows the inner message and returns, so RealtimeDatasets
            // only holds datasets that read successfully.
            RealtimeDatasets.Add(dataset);
        }

        /// <summary>
        /// Opens a dial window for the real-time dataset behind the active single-device report. It
        /// returns early when the active window does not have the needed view model or the report
        /// covers more than one device.
        /// </summary>
        private void OpenRealtimeDial()
        {
            AwaitDatasetView();
            // The active window is dereferenced before any null check, so this requires some
            // window to be active.
            var vm = ReportsContainer.ActiveWindow.DataContext as ReportWindowVM;
            if (vm == null) return;
            var report = ReportsContainer.ActiveWindow as ReportWindow;
            var reportVM = report.DataContext as ReportWindowVM;
            if (reportVM == null || report == null) return;
            var mtReport = reportVM.ReportItem;
            // Reports with more than one device get no dial.
            if (mtReport == null || mtReport.DescriptionDetails.Devices.Count() > 1) return;
            // The report needs a DatasetViewState child whose Dataset matches a stored real-time
            // dataset. Otherwise First throws InvalidOperationException, so BeginRealtimeJob must
            // have added it first.
            var dataset = RealtimeDatasets.First(rD => rD.Dataset.Equals((mtReport.Children.OfType<DatasetViewState>().First()).Dataset));
            var realtimeDialWindow = new RealTimeDialWindowView()
            {
                ShowInTaskbar = false,
                Owner = Window.GetWindow(this),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                DataContext = new RealTimeDialWindowVM(dataset.Device, dataset)
            };
            realtimeDialWindow.Show();
        }

        #endregion RealtimeView Methods

        #region DownloadSingleFiles dispatch Methods

        /// <summary>
        /// Blocks until LORRIRIAGlobals.IsFile is cleared, which happens only once an exact
        /// ReportWindow is active. On that pass it also brings the window forward and picks the
        /// worksheet tab for grids or the report tab otherwise.
        /// </summary>
        private void AwaitDatasetView()
        {
            // If no ReportWindow ever becomes active, the loop does not end.
            while (LORRIRIAGlobals.IsFile)
            {
                Dispatcher.Invoke(() =>
                {

                    ValidDeviceCheck(false);
                    this.Activate();
                    // GetType equality means a subclass of ReportWindow never clears the flag.
                    if (this.ReportsContainer.ActiveWindow != null && this.ReportsContainer.ActiveWindow.GetType() == typeof(ReportWindow))
                    {
                        this.ReportsContainer.ActiveWindow.Activate();
                        lvDeviceTree.InvalidateArrange();
                        tabHome.InvalidateArrange();
                        UpdateRibbonMenu((ReportsContainer.ActiveWindow.DataContext as ReportWindowVM).ReportItem is MTGrid ? RibbonGroupVisibility.Worksheet : RibbonGroupVisibility.Report);
                        LORRIRIAGlobals.IsFile = false;
                    }

                });
                // Called on the UI thread, Invoke runs inline and this sleep holds the window
                // between passes.
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Downloads each selected device into its entry in the download dialog's list, closes the
        /// dialog and imports the results. Each device's outcome is recorded as a dataset and a
        /// result, and a failure on one device does not stop the others.
        /// </summary>
        private void DoDownloadSingle()
        {
            ValidDeviceCheck(false);
            // The dialog list is built from these same devices, so every lookup by device below
            // finds an entry. A device missing from the list would make First throw.
            DeviceSelectionResult selection = App.LocalSettings.DeviceCache.GetOnlySelected(HostWallet.Wallet);
            this.DownloadingDataWindow = new DownloadingData(this, selection.Devices);
            this.DownloadingDataWindow.ShowDeviceCommDialog();
            foreach (Device device in selection.Devices)
            {
                try
                {
                    // Legacy devices get a message and a FAIL entry with no dataset, and are not
                    // downloaded.
                    if ((device as VelleNix.Device).IsLegacy)
                    {
                        device.MessageBoxContentEnqueue(string.Format(LORRIRIA.Properties.Resources.LegacyDeviceNotSupportedFormat, device.ToDisplayString(), device.ApplicationName));
                        this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = null;
                        this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.FAIL;
                        continue;
                    }

                    // An A2100 with series is downloaded in full and then cut to the selected run
                    // range.
                    if ((device is A2100) && (device as A2100).GetSeriesCount() > 0)
                    {
                        MultiSeriesDataset dataset = (device as A2100).DownloadData(DateTime.MinValue, DateTime.MaxValue, true, false) as MultiSeriesDataset;
                        if (dataset != null)
                        {
                            long selectionStart = selection.StartDate;
                            uint selectionLength = selection.Length;
                            // Keeps runs from start up to but not including start plus length. For
                            // example, start 3 and length 2 keep runs 3 and 4. A length of 0 keeps
                            // none here.
                            dataset = dataset.Split().Where(d => d.SeriesRunNumber >= selectionStart && d.SeriesRunNumber < (selectionStart + selectionLength)).ToList().Merge();
                        }
                        this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = dataset;
                        this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.OK;

                    }
                    else
                        try
                        {
                            // If the boot check is false, the device is not downloaded.
                            // TryConfigurationCommit runs instead and the entry is left as it was.
                            if (FnCheckBootFailure(device))
                            {
                                var dataset = (device as VelleNix.Device).DownloadData(DateTime.MinValue, DateTime.MaxValue, true, false);

                                // When the limits check is true, the whole method returns at once.
                                // The remaining devices, the dialog close and the import are all
                                // skipped.
                                if (FnCheckTemperatureLimits(device))
                                {
                                    return;
                                }
                                else
                                {
                                    this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = dataset;
                                    this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.OK;
                                    device.BackupAllFiles();
                                }
                            }

                            else
                            {
                                // This path sets no Dataset or Result on the entry.
                                TryConfigurationCommit(device);
                            }

                        }
                        catch (InvalidOperationException ex)
                        {
                            // An InvalidOperationException counts as OK with no data.
                            this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = null;
                            this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.OK;
                        }
                        catch (Exception ex)
                        {
                            // Any other failure on one device shows the error and marks only that
                            // entry FAIL, so the loop goes on.
                            MessageBox.Show(ex.GetInnerMessage(), LORRIRIA.Properties.Resources.DownloadError, MessageBoxButton.OK, MessageBoxImage.Warning);
                            this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = null;
                            this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.FAIL;
                        }
                }
                catch (Exception ex)
                {
                    // Failures outside the inner try reach here, including those from legacy
                    // handling and from the series download.
                    if (ex is MTconnectException)
                    {

                        MTconnectException mtEx = ex as MTconnectException;
                        // An OS_ERROR closes the dialog and returns, so the remaining devices and
                        // the import are skipped.
                        if (mtEx.ErrorCode == ErrorCode.OS_ERROR)
                        {
                            this.DownloadingDataWindow.Close();
                            return;
                        }
                        else
                        {
                            MessageBox.Show(ex.GetInnerMessage(), LORRIRIA.Properties.Resources.DownloadError, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }

                    // Every failure that reaches the outer catch, whatever its type, leaves the
                    // entry as FAIL with no dataset.
                    this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = null;
                    this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.FAIL;
                }
            }

            // Closed before the import, but the import still reads the dialog's list afterwards.
            if (this.DownloadingDataWindow != null)
            {
                this.DownloadingDataWindow.InvokeClose();
            }

            // Imports every entry in the dialog list, including entries with no dataset, which the
            // import skips.
            ImportDataAfterDownload();

            this.Cursor = Cursors.Arrow;
        }

        #endregion DownloadSingleFiles dispatch Methods

        #region DownloadingDataWindow Methods

        /// <summary>
        /// Downloads the selection without graph reports. No devices returns to the Tree tab, one
        /// device goes straight to DoDownload, and several get their own download dialog first.
        /// </summary>
        private void DownloadData()
        {
            ValidDeviceCheck(false);

            if (this.ribbon.Items.OfType<Visual>().Any(v => VisualTreeHelper.IsAncestorOf(v, this.eventArgs.OriginalSource as DependencyObject)))
                return;

            this.Cursor = Cursors.Wait;
            this.UpdateRibbonMenu(RibbonGroupVisibility.Modal);

            var selection = App.LocalSettings.DeviceCache.GetOnlySelected(HostWallet.Wallet);

            // The early return leaves the cursor as UpdateRibbonMenu set it, which is the arrow.
            if (selection.Devices.Count() < 1)
            {
                this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                return;
            }

            // For one device, DoDownload makes the dialog itself.
            if (selection.Devices.Count() == 1)
            {
                this.DoDownload(false);
                return;
            }

            var devices = selection.Devices;
            // The third argument is false for this multiple-device dialog. DoDownload then reuses
            // the window as long as it has a DataContext.
            this.DownloadingDataWindow = new DownloadingData(this, devices, false);
            this.DownloadingDataWindow.ShowDeviceCommDialog();
            this.DoDownload(false);
        }

        /// <summary>
        /// Sends one device through the legacy, multi-series or single-device import. Several
        /// devices go to the multiple-device path. Single-device failures are logged, shown and
        /// followed by closing the dialog and returning to the Tree tab.
        /// </summary>
        private void _DispatchDownloadHelper(DeviceSelectionResult selection, bool graphReport)
        {
            DebugOut.WriteLine(TAG, "Beginning download for {0} devices", selection.Devices.Count());
            // Count is called on the selection twice here, once for the log line and once for this
            // test.
            if (selection.Devices.Count() == 1)
            {
                Device device = selection.Devices.First();
                try
                {
                    // A legacy device is never downloaded. The dialog closes and the method
                    // returns after the message is queued.
                    if (device.IsLegacy)
                    {
                        device.MessageBoxContentEnqueue(string.Format(LORRIRIA.Properties.Resources.LegacyDeviceNotSupportedFormat, device.ToDisplayString(), device.ApplicationName));
                        this.DownloadingDataWindow.InvokeClose();

                        Cursor = Cursors.Arrow;
                        this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                        return;
                    }

                    // Only an A2100 with series uses the selection's start and length. Every other
                    // device imports whatever the dialog already holds for it.
                    if ((device is A2100) && (device as A2100).GetSeriesCount() > 0)
                    {
                        this._DispatchMultiSeriesDeviceDownload(device as A2100, selection.StartDate, selection.Length, graphReport);
                    }
                    else
                    {
                        this.ImportSingleDeviceDataAfterDownload(device, graphReport);
                    }
                }
                catch (InterfaceException error)
                {
                    // The dialog closes before the error is logged and shown.
                    this.DownloadingDataWindow.InvokeClose();
                    DebugOut.WriteLine(TAG, "Error downloading single device: {0}", error.GetInnerMessage());

                    MTError interfaceErr = new MTError(LORRIRIA.Properties.DeviceCommRes.DrErrorMessage, error, error.HelpLink, error.GetInnerMessage());
                    AppendLogError(interfaceErr);

                    //Give form time to catch up before alerting to avoid 'cross threading' issue
                    Thread.Sleep(250);

                    // The not-detected text is converted for the model, so the check below allows
                    // for model-specific wording.
                    string notDetectedStatus = VelleNix.LoggerStatus.NotDetected;
                    string notDetected = notDetectedStatus.ConvertStatus(device.ModelInformation.Model);

                    // A device that is detached or not detected gets no message box, only the
                    // logged error.
                    if (device.LoggerStatus != notDetected && device.LoggerStatus != "Detached" && device.LoggerStatus != "Device not detected")
                    {
                        MessageBox.Show(LORRIRIA.Properties.DeviceCommRes.DrErrorMessage + Environment.NewLine + error.GetInnerMessage(),
                            LORRIRIA.Properties.DeviceCommRes.DownloadError, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    Cursor = Cursors.Arrow;
                    UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                }
                catch (Exception err)
                {
                    // The error is reported for every exception type that reaches this handler.

                    string mes = err.GetInnerMessage();


                    // Users may have noticed that there were long waiting periods for getting to the post download dialog... try that
                    // VelleNix.LoggerBootingException
                    // VelleNix.LoggerLockedException
                    // VelleNix.LoggerMemoryException
                    if (err is VelleNix.LoggerBootingException)
                    {
                        // Boot, locked and memory failures each get their own resource text and
                        // help text around the original message. Every other exception is logged
                        // as it stands.
                        MTError bootErr = new MTError(LORRIRIA.Properties.DeviceCommRes.BootError +
                                Environment.NewLine +
                                err.Message +
                                Environment.NewLine +
                                LORRIRIA.Properties.DeviceCommRes.BootErrorHelp, err, err.HelpLink, err.GetInnerMessage());

                        AppendLogError(bootErr);
                    }
                    else if (err is VelleNix.LoggerLockedException)
                    {
                        MTError lockedErr = new MTError(LORRIRIA.Properties.DeviceCommRes.LockedError +
                                Environment.NewLine +
                                err.Message +
                                Environment.NewLine +
                                LORRIRIA.Properties.DeviceCommRes.LockedErrorHelp, err, err.HelpLink, err.GetInnerMessage());

                        AppendLogError(lockedErr);
                    }
                    else if (err is VelleNix.LoggerMemoryException)
                    {
                        MTError memoryErr = new MTError(LORRIRIA.Properties.DeviceCommRes.MemoryError +
                                Environment.NewLine +
                                err.Message +
                                Environment.NewLine +
                                LORRIRIA.Properties.DeviceCommRes.MemoryErrorHelp, err, err.HelpLink, err.GetInnerMessage());

                        AppendLogError(memoryErr);
                    }
                    else
                    {
                        // Exceptions of any other type are passed to AppendLogError unchanged.
                        AppendLogError(err);
                    }

                    // Alarm summary failures use the Actipro message box with the balloon image.
                    // All others use the standard error box.
                    if (err is VelleNix.AlarmSummaryDataException)
                    {
                        VelleNix.ActiproMessageBox.Show(this, err.GetInnerMessage(),
                            LORRIRIA.Properties.Resources.DownloadError, MessageBoxButton.OK,
                            FindResource("BallonImage") as ImageSource);
                    }
                    else
                    {
                        MessageBox.Show(Properties.DeviceCommRes.DrErrorMessage + Environment.NewLine + mes,
                        LORRIRIA.Properties.Resources.DownloadError, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // Closed after the message, so the message appears while the dialog is still
                    // open.
                    this.DownloadingDataWindow.InvokeClose();

                    Cursor = Cursors.Arrow;
                    UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                }
            }
            else
            {
                // Devices from legacy checks to import are handled in the multiple-device path.
                this._DispatchMultipleDevicesDownload(selection.Devices, graphReport);
            }
        }

        /// <summary>
        /// Downloads several devices. More than one A2100 with series stops the download. Exactly
        /// one sends only that device through the multi-series path. Otherwise every non-legacy
        /// device is downloaded and the rest finishes on a pool thread. The dialog closes on every
        /// path except the first.
        /// </summary>
        private void _DispatchMultipleDevicesDownload(IEnumerable<VelleNix.Device> devices, bool graphReport)
        {
            // Counts A2100 devices that have at least one series. That count picks the branch
            // below.
            var multiSeriesDevice = devices.Where(device => (device is A2100) && (device as A2100).GetSeriesCount() > 0).ToList();

            // The early return skips the dialog close at the end of the method.
            if (multiSeriesDevice.Count > 1)
            {
                MessageBox.Show(LORRIRIA.Properties.DeviceCommRes.MultiselectSeriesDownload,
                    LORRIRIA.Properties.DeviceCommRes.DownloadError,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                UpdateRibbonMenu(RibbonGroupVisibility.MultipleTree);
                Cursor = Cursors.Arrow;
                return;
            }
            else if (multiSeriesDevice.Count == 1)
            {
                // Only this one device is downloaded, and the other selected devices are ignored.
                // Start and length stay 0, so every series is kept.
                this._DispatchMultiSeriesDeviceDownload(multiSeriesDevice[0] as A2100, graphReport: graphReport);
            }
            else
            {
                foreach (var device in devices)
                {
                    // Legacy devices are marked FAIL in the dialog list but are still passed to
                    // FinishAddDevicesAfterDownload below with the rest.
                    if (device.IsLegacy)
                    {
                        device.MessageBoxContentEnqueue(String.Format(LORRIRIA.Properties.Resources.LegacyDeviceNotSupportedFormat, device.ToDisplayString(), device.ApplicationName));
                        DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset = null;
                        DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Result = Result.FAIL;
                    }
                    else
                    {
                        // The returned dataset is not kept here. FinishAddDevicesAfterDownload
                        // builds new statuses from the devices themselves.
                        device.DownloadData(DateTime.MinValue, DateTime.MaxValue, true, false);
                    }
                }

                // QueueUserWorkItem returns at once, so this wait cursor and the arrow after it
                // are both set before the background import finishes.
                Cursor = Cursors.Wait;
                UpdateRibbonMenu(RibbonGroupVisibility.Modal);

                // The import, status messages and ribbon reset all happen later on the pool
                // thread.
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    DebugOut.WriteLine("_DispatchMultipleDevicesDownload", "Background processing started for finishing adding downloaded devices");
                    this.FinishAddDevicesAfterDownload(System.Threading.CancellationToken.None, devices.ToList());
                    DebugOut.WriteLine("_DispatchMultipleDevicesDownload", "Background processing completed for finishing adding downloaded devices");
                });

                // Set straight after queuing, so the arrow returns while the background import is
                // still running.
                Cursor = Cursors.Arrow;
            }

            // Reached on the single multi-series path and on the multiple-device path.
            this.DownloadingDataWindow.InvokeClose();
        }

        /// <summary>
        /// Downloads every series from the A2100, optionally keeps a run range, saves the result to
        /// a local or cloud database, and imports it. With the default length of 0, all series are
        /// kept.
        /// </summary>
        private void _DispatchMultiSeriesDeviceDownload(A2100 device, long start = 0, uint length = 0, bool graphReport = false)
        {
            try
            {
                // A download that is not a MultiSeriesDataset becomes null. It is then neither
                // filtered nor saved, but it is still passed to ImportData.
                MultiSeriesDataset dataset = device.DownloadData(DateTime.MinValue, DateTime.MaxValue, true, false) as MultiSeriesDataset;
                if (dataset != null)
                {
                    // Keeps runs from start up to but not including start plus length. For
                    // example, start 5 and length 3 keep runs 5, 6 and 7.
                    if (length != 0)
                    {
                        dataset = dataset.Split().Where(d => d.SeriesRunNumber >= start && d.SeriesRunNumber < (start + length)).ToList().Merge();
                    }
                    // Large datasets go to the local database. For example, with a limit of 1000
                    // samples, 1500 samples are saved locally. Sharing with the storage limit
                    // reached also goes local, and anything else goes to the cloud.
                    if (dataset.GetNumberOfSamplesAsLong() > Properties.Settings.Default.CloudSampleLimit || (App.LocalSettings.WalletShareEnabled && CloudHelper.CheckStorageCapacity() == CloudAccountMessageBox.StorageLimitHit))
                        dataset.SaveToLocalDatabase(device);
                    else
                        dataset.SaveToCloudDatabase();
                }

                // The unclaimed list is thrown away, so an unclaimed device gets its status text
                // but no message.
                ImportData(new List<DeviceDownloadStatus>() { new DeviceDownloadStatus(device, dataset) }, graphReport, out var _);

                Cursor = Cursors.Arrow;
                UpdateRibbonMenu(RibbonGroupVisibility.Home);
            }
            catch (Exception error)
            {
                // Any failure here, including in ImportData, is written to debug output and shown
                // to the user, and the cursor and ribbon are put back.
                Debug.WriteLine(error);
                MessageBox.Show(error.GetInnerMessage(), LORRIRIA.Properties.Resources.DownloadError, MessageBoxButton.OK, MessageBoxImage.Warning);
                Cursor = Cursors.Arrow;
                UpdateRibbonMenu(RibbonGroupVisibility.Home);
            }
        }

        /// <summary>
        /// Updates the device's state from its downloaded dataset, imports it, and then on the UI
        /// thread restores the screen, reports unclaimed devices and offers to rename any entry
        /// with a new name.
        /// </summary>
        private void ImportSingleDeviceDataAfterDownload(Device device, bool graphReport)
        {
            // Without a dialog list, the state and time updates are skipped, but the import below
            // still reads the list.
            if (this.DownloadingDataWindow != null &&
                this.DownloadingDataWindow.DownloadingDataList != null)
            {
                // Takes the device's entry from the dialog list. First throws if the device has no
                // entry.
                VelleNix.Dataset deviceData = this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset;
                if (deviceData != null)
                {
                    VelleNix.LoggerStateType loggerState = deviceData.LoggerState;
                    // A -1 from Diff marks the device as changed, 1 records the new logger state
                    // type, and any other value leaves the status alone.
                    int diff = loggerState.Diff(device);

                    Dispatcher.Invoke(() =>
                    {
                        switch (diff)
                        {
                            case -1:    // error is implied
                                device.Status = LoggerStatus.DeviceChanged;
                                break;
                            case 1:
                                MarkLoggerStateType(device, loggerState);
                                break;
                            default:
                                break;
                        }
                    });
                    // The device time is set to now, and the dataset is then checked for
                    // temperature or time errors with the true flag.
                    this.DeviceCache_UpdateDeviceTime(device, DateTime.Now);
                    this.CheckTemptimeForErrors(deviceData, true);
                }
                else if (device is A2100)
                {
                    // Only an A2100 without data is marked as having none. Other devices keep
                    // their status.
                    device.Status = LoggerStatus.NoDataAvailable;
                }
            }

            List<string> unclaimed;

            // A null dataset here reaches ImportData, whose result checks decide what happens to
            // it.
            this.ImportData(new List<DeviceDownloadStatus>() { new DeviceDownloadStatus(device, this.DownloadingDataWindow.DownloadingDataList.Where(d => d.Device == device).First().Dataset) }, graphReport, out unclaimed);

            // Everything after the import is grouped in one dispatcher call, so the restore, the
            // unclaimed message and the rename dialog run in that order on the UI thread.
            Dispatcher.Invoke(() =>
            {
                this.AfterDownloadFromDevice(device);

                DisplayUnclaimedDevices(unclaimed);

                // Only entries with NewNameSet are offered for renaming, each as an old and new
                // name pair.
                var renameList = DownloadingDataWindow.DownloadingDataList
                    .Where(i => i.NewNameSet == true).Select(i => new Tuple<string, string>(i.DeviceName, i.NewDeviceName)).ToList();

                if (renameList.Count > 0)
                {
                    var nameQuery = new NameQuery(renameList)
                    {
                        Owner = this
                    };
                    nameQuery.ShowDialog();
                }
            });
        }

        /// <summary>
        /// Records the logger state and time for each downloaded entry, refreshes the backup
        /// toggle, and then finishes the import on a pool thread for the entries that got data.
        /// </summary>
        private void ImportDataAfterDownload()
        {
            if (this.DownloadingDataWindow != null &&
                this.DownloadingDataWindow.DownloadingDataList != null)
            {
                foreach (var d in this.DownloadingDataWindow.DownloadingDataList)
                {
                    // An A2100 with no dataset or no series is marked as having no data and
                    // skipped.
                    if (d.Device is A2100 && (d.Dataset == null || ((A2100)d.Device).GetSeriesCount() == 0))
                    {
                        d.Device.Status = LoggerStatus.NoDataAvailable;
                        continue;
                    }
                    // Other devices without a dataset are skipped with no status change.
                    if (d.Dataset == null)
                    {
                        continue;
                    }
                    //A2100 device logger state is not updated after a download, this will update the 
                    //status after downloads are complete
                    MarkLoggerStateType(d.Device, d.Dataset.LoggerState);
                    // An A2100's time is set ahead by a delay worked out over all A2100 entries.
                    // For example, a delay of 30 sets the time to now plus 30 seconds. Other
                    // devices get now.
                    if (d.Device is A2100)
                    {
                        // Entries are picked by exact type equality with A2100, so subclasses are
                        // left out of the delay.
                        int delay = FnGetLongestWaitLastSample(DownloadingDataWindow.DownloadingDataList.Where(sp => sp.Device.GetType() == typeof(A2100)).Select(sp => sp.Device as A2100));
                        this.DeviceCache_UpdateDeviceTime(d.Device, DateTime.Now.AddSeconds(delay));
                    }
                    else
                    {
                        this.DeviceCache_UpdateDeviceTime(d.Device, DateTime.Now);
                    }
                    this.CheckTemptimeForErrors(d.Dataset);
                }
                // The backup toggle is refreshed on the dispatcher after every entry has been
                // handled.
                this.Dispatcher.Invoke((Action)delegate
                {
                    BackupToggleStatus();
                });
            }

            // A lazy query. It is read on the worker by ToList, after this method has returned.
            var availableDevices = this.DownloadingDataWindow.DownloadingDataList.Where(g => g.GotData).Select(g => g.Device);
            // Only devices whose entries have GotData are imported, on a pool thread.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                this.FinishAddDevicesAfterDownload(System.Threading.CancellationToken.None, availableDevices.ToList());
            });
        }

        /// <summary>
        /// For when to start a new recording for an A2100 device
        /// </summary>
        /// <param name="device"></param>
        public static void StartNewEvent(A2100 device)
        {
            // With an event pending, a warning is shown and nothing starts. Waiting and Appending
            // tasks get the event text, and any other task gets the alarm event text.
            if (device.IsEventPending())
            {
                if (device.TaskRequest == EventTask.Waiting || device.TaskRequest == EventTask.Appending)
                {
                    MessageBox.Show(LORRIRIA.Properties.DeviceCommRes.EventPending, LORRIRIA.Properties.DeviceCommRes.EventPure, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    MessageBox.Show(LORRIRIA.Properties.DeviceCommRes.AlarmEventPending, LORRIRIA.Properties.DeviceCommRes.EventAlarm, MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                return;
            }

            // Starts the new event only on Yes. The method is static, so it uses no window state.
            if (MessageBox.Show(LORRIRIA.Properties.DeviceCommRes.Event, LORRIRIA.Properties.DeviceCommRes.NewEvent, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                device.StartDevice(new A2100StartOption(EventTask.StartNewEvent));
            }
        }

        /// <summary>
        /// Sets the backup button texts from the DataCollector and AutoBackup settings and enables
        /// the buttons.
        /// </summary>
        private void CheckDownloadMode()
        {
            // The loop body does not use the device, so each pass writes the same values. An empty
            // wallet leaves the buttons unchanged.
            foreach (Device device in Globals.Wallet.Devices)
            {
                //part of case 11892 to modify btn based on settings
                if (Properties.Settings.Default.DataCollector == true)
                {
                    ribbonBackupReportButton.GalleryTopItemText = LORRIRIA.Properties.Resources.UploadReport;
                    ribbonBackupReportButton.IsEnabled = true;
                }
                else
                {
                    ribbonBackupReportButton.GalleryTopItemText = LORRIRIA.Properties.Resources.BackupReport;
                    ribbonBackupReportButton.IsEnabled = true;

                    //part of case 13780 to modify btn based on settings
                    if (Properties.Settings.Default.AutoBackup == true)
                    {
                        // The text offers the opposite of the current setting: Disable when
                        // AutoBackup is on, Enable when it is off.
                        ribbonSaveBackupReportButton.GalleryTopItemText = LORRIRIA.Properties.Resources.DisableAutoBackupReport;
                        ribbonSaveBackupReportButton.IsEnabled = true;
                    }
                    else
                    {
                        ribbonSaveBackupReportButton.GalleryTopItemText = LORRIRIA.Properties.Resources.EnableAutoBackupReport;
                        ribbonSaveBackupReportButton.IsEnabled = true;
                    }

                    ribbonCopyReportButton.GalleryTopItemText = LORRIRIA.Properties.Resources.CopyReport;
                    ribbonCopyReportButton.IsEnabled = true; //case 14362
                }
            }

        }

        #endregion DownloadingDataWindow Methods

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the ribbonMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnRibbonMenuChange(object sender, System.Windows.RoutedEventArgs e)
        {
            // The sender has to be a RibbonButton, or this cast throws.
            RibbonButton menu = (RibbonButton)sender;
            if (menu.Tag != null)
            {
                // Only the tag "2" does anything. Every other tag, and a null tag, leaves the
                // ribbon unchanged.
                if (menu.Tag.ToString() == "2")
                {
                    //Sets tab to Device Tree tab if a device filter is applied.
                    if (App.isFiltered)
                    {
                        this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                        menuApplyFilter.Header = LORRIRIA.Properties.Resources.clear_device_filter;
                    }
                    //Otherwise, sets tab to Device Tree Tab if devices are selected.
                    else if (this.deviceTree.HasSelectedDevices)
                        this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
                    else
                        this.UpdateRibbonMenu(RibbonGroupVisibility.Home);
                    // The file menu is closed only in the "2" branch.
                    RibbonMainMenu.SetIsOpened(this.RibbonButtonFile, false);
                }
            }

        }

        /// <summary>
        /// Refreshes device statuses and picks a ribbon tab after the tree selection changes. An
        /// active ReportWindow takes priority, then selected devices, then the start page. If none
        /// applies, the tab stays the same.
        /// </summary>
        private void OnTreeControlSelectionChanged(object sender, System.EventArgs e)
        {
            // An issue with Selected devices being the Tile Item View and Selected Group after a Tree Control Selection Change (17331)
            // Fix included in launching the configuration dialog after a selected tile has been set (app.cs, Deserialize()). App LocalSettings does not have its Tile and Group Selected objects filled before the code from the testing section is reached to deserialize the devicecache
            // Resolves right click issues in ActiproLoadingExtensions.cs (and following the loop in that method) (17364, 17380, #17458)
            App.LocalSettings.IsLoading = false;

            // IsLoading is cleared before this check, so it is cleared even for changes that are
            // ignored.
            if (this.isIgnoringChanges)
                return;

            this.ValidDeviceCheck(false);
            // With a ReportWindow active, the tree selection is not used: a selected report item
            // gives Report, and otherwise Home.
            if (this.ReportsContainer.ActiveWindow != null && this.ReportsContainer.ActiveWindow is ReportWindow)
            {
                if (((this.ReportsContainer.ActiveWindow as ReportWindow).DataContext as ReportWindowVM).IsItemSelected)
                    this.UpdateRibbonMenu(RibbonGroupVisibility.Report);
                else
                    this.UpdateRibbonMenu(RibbonGroupVisibility.Home);
            }
            else if (this.deviceTree.HasSelectedDevices)
                this.UpdateRibbonMenu(RibbonGroupVisibility.Tree);
            else if (this.ReportStart.DataContext != null)
                this.UpdateRibbonMenu(RibbonGroupVisibility.Home);
        }

        private void OnCloseDocumentWindow(object sender, CancelEventArgs e)
        {
            // The window close is cancelled unless the check returns true. The report is only
            // cleared and disposed when the close goes on.
            e.Cancel = !this.SaveReportsVerify();

            // The check above looks only at the active window's report, which may not be the
            // window being closed.
            if (!e.Cancel && sender is ReportWindow)
            {
                var report = (sender as ReportWindow).ReportItem;
                report.ClearReport();
                report.Dispose();
                // Runs right after the report is cleared and disposed, and only when the close
                // goes on.
                GC.Collect();
            }
        }

        /// <summary>
        /// Asks about unsaved work and, if the close may go on, hides the window and disposes its
        /// report. The window is hidden, not closed.
        /// </summary>
        private void CloseReportWindow(ReportWindow window)
        {
            bool save = false;

            // Both branches check only the active report, since SaveReportsVerify treats all as
            // false unless true is passed.
            if (ReportsContainer.MDIDocumentWindowCount == 1)
            {
                save = SaveReportsVerify();
            }
            else
            {
                save = SaveReportsVerify(all: false);
            }

            // A cancelled prompt leaves the window visible and its report undisposed.
            if (save)
            {
                try
                {
                    // Hide and Dispose failures are only written to debug output.
                    window.Hide();
                    window.ReportItem.Dispose();
                }
                catch (Exception error)
                {
                    System.Diagnostics.Debug.WriteLine(error);
                }
            }
        }

        /// <summary>
        /// Checks the active report before a document window closes. It then makes the tabbed host
        /// active when the last window goes, and closes and disposes the closing window's content.
        /// </summary>
        private void OnCloseMDIDonumentWindow(object sender, ActiproSoftware.Windows.CancelEventArgs e)
        {
            // Both branches pass all as false, so only the active report is checked either way.
            if (this.ReportsContainer.DockingWindows.Count() > 1)
            {
                e.Cancel = !this.SaveReportsVerify(all: false);
            }
            else
            {
                e.Cancel = !this.SaveReportsVerify();
            }

            if (!e.Cancel)
            {
                // The count here still includes the window being closed, so 1 means it is the last
                // one.
                if (this.ReportsContainer.DockingWindows.Count() == 1)
                {
                    // Without a tabbed host, the worksheet tab is selected instead.
                    var desktop = this.ReportsContainer.TabbedMdiHost;

                    if (desktop != null)
                    {
                        this.ReportsContainer.ActiveWindow = desktop;
                    }
                    else
                    {
                        this.UpdateRibbonMenu(RibbonGroupVisibility.Worksheet);
                    }
                }
            }

            // Runs only when the close goes on and the sender is a LORRIRIADocumentWindow.
            if (!e.Cancel && sender is LORRIRIADocumentWindow)
            {
                var desktopWindow = (sender as LORRIRIADocumentWindow);
                desktopWindow.ContentMDIDockingWindow.RemoveFromParentDockingContainer();
                desktopWindow.ContentMDIDockingWindow.Close();
                // Content that is not a LORRIRIADataView is closed but not disposed here, even
                // when it is disposable.
                if (desktopWindow.ContentMDIDockingWindow.Content is IDisposable && desktopWindow.ContentMDIDockingWindow.Content is LORRIRIADataView)
                    (desktopWindow.ContentMDIDockingWindow.Content as LORRIRIADataView).Dispose();
                GC.Collect();
            }
        }

        #endregion Event Handlers
    }
}
