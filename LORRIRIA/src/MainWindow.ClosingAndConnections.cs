/*
 * Handles the main window's shutdown and its reaction to communication interfaces and loggers that
 * come and go. Window_Closing asks the user about running realtime readings, downloads and unsaved
 * reports, or saves modified reports silently while the window is hidden. It then stores layout,
 * tree, grid and window settings and stops devices, communications and event subscriptions.
 * OnClosed sets _isClosed, which AppendLogError, CommManager_InterfaceRemoved and
 * Device_LoggerRemoved check so that callbacks arriving after close do nothing. Interface attach
 * adds the provider to Providers on the UI thread and wires its logger events, and
 * Device_LoggerRemoved undoes a logger's presence in the device list under addRemoveLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using VelleNix;
using VelleNix.Communications;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Database;
using LORRIRIA.WCF;
using MTCommon;
using MTCommon.Extensions;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Data;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ActiproSoftware.Windows.Controls;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using LORRIRIA.PrivateLabel;
using Xceed.Wpf.Toolkit;
using System.Threading.Tasks;
using System.Text;
using System.Windows.Markup;
using PRIRONOR.Cloud.DB.API;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Cloud;
using System.Collections;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Security.AccessControl;
using System.Windows.Shell;
using System.Windows.Documents;




namespace LORRIRIA
{
    /// <summary>
    /// The main window for The Instrument Manager
    /// </summary>
    public partial class MainWindow :  ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// Any of the three confirmations below can cancel the close by setting e.Cancel and
        /// returning before anything is saved, stopped or disposed, so a cancelled close leaves the
        /// window fully running.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MTReport reportItem;

            if (Secure.IsEnabled)
            {
                Secure.TrialCheckInitialized -= new EventHandler(Secure_TrialCheckInitialized);
            }

            // A snapshot taken once. Both the realtime confirmation and the StopRealtime loop near
            // the end enumerate this copy, so changes to Devices during shutdown don't disturb
            // those loops.
            List<Device> devs = this.Devices.ToList<Device>();

            // A visible window can ask the user. A hidden one shows no dialog and instead saves
            // every modified report to the database.
            if (this.Visibility != Visibility.Hidden) //If we are not hidden
            {
                // The prompt appears only if at least one non-null device of this instance
                // (IsMine()) is realtime reading and COM-connected; any answer but Yes cancels.
                if (devs.Where(a => a != null && a.IsMine() //You can't close if any RTR devices are running
                    && a.IsRealtimeReading).Any(a => a.COMConnected))
                {
                    if (MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmCloseDuringRealTimeMessage, LORRIRIA.Properties.Resources.ConfirmCloseDuringRealTimeTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // Returns false only when a download is in progress and the user declines to
                // close.
                if (!ConfirmDownloadAndSave())
                {
                    e.Cancel = true;
                    return;
                }

                // Called without arguments, so every report document window in dockSite is
                // checked.
                if (!ConfirmMultiSave())
                {
                    e.Cancel = true;
                    return;
                }
            }
            else //We are hidden so check for open reports and save
            {
                //get open reports
                IEnumerable<ReportWindow> repWindows = this.dockSite.DocumentWindows.ToList().OfType<ReportWindow>();

                //get unsaved reports
                IEnumerable<ReportWindow> unsavedWindows = repWindows.Where(a => a.ReportItem.Modified);

                reportItem = null;

                // Each modified report is saved to the database without asking, and each save gets
                // its own audit trail entry; reportItem ends up holding only the last one.
                foreach (var a in unsavedWindows.Select(a => a.ReportItem))
                {
                    reportItem = a;

                    reportItem.Save(SaveDestination.Database);

                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, reportItem.Title));// and save to DB
                }
                
            }

            //Save the state of the directory tree for next time
            if (!System.IO.Directory.Exists(Preferences.PrefDir))
                System.IO.Directory.CreateDirectory(Preferences.PrefDir);

            //Write the tree state
            SaveTreeState(this.DirViewTree.Tree, Preferences.PrefDir + gb.A(1023732240));

            // Layout and recent documents share one try, so a failure while saving the layout also
            // skips the recent-documents write; any exception is swallowed so shutdown continues.
            try
            {
                if (Preferences.SaveLayoutOnExit)
                    (new DockSiteLayoutSerializer()).SaveToFile(Preferences.PrefDir + gb.A(1023732628), this.dockSite);//save the docking layout
                
                File.WriteAllText(Preferences.PrefDir + gb.A(1023732612), this.recentDocManager.Serialize());//for some reason the recent docs were not getting serialized when calling SaveToFile method, this seems to work however
            }
            catch
            {
            }

            //Clear all COM Providers

            interopManager.Dispose();

            //Save the grid column info for this user
            Preferences.DeviceGridColumnInfo = this.lstDevices.ColumnInfo;

            // Writes the column info just copied from lstDevices into Preferences.
            Preferences.SaveGridColumnInfo();

            // Resets permissions on the same two preference files written above for the docking
            // layout and the tree state; the recent-documents file is not included.
            Helpers.ResetFilePermissions(Preferences.PrefDir + gb.A(1023732628));
            Helpers.ResetFilePermissions(Preferences.PrefDir + gb.A(1023732240));

            Properties.Settings.Default.WindowHeight = ActualHeight;
            Properties.Settings.Default.WindowWidth = ActualWidth;

            // A minimized state is not stored, so the previous non-minimized state is kept for the
            // next start.
            if(this.WindowState != WindowState.Minimized)
            {
                // The cast relies on the WPF and WinForms enums sharing numeric values: Normal 0,
                // Minimized 1, Maximized 2, so Maximized (2) becomes FormWindowState.Maximized.
                Properties.Settings.Default.WindowState = (System.Windows.Forms.FormWindowState)this.WindowState;
            }            

            // Saved only after height, width and state have all been set.
            Properties.Settings.Default.Save();

            if(Secure.IsEnabled)
                Secure.SaveSettings();

            // Uses the snapshot from the start; devices implementing IReadingReportingDevice are
            // left as they are, and only the others have realtime stopped.
            var devsRTR = devs.Where(a => a != null && !(a is IReadingReportingDevice) && a.IsRealtimeReading);

            foreach (Device dev in devsRTR)
            {
                dev.StopRealtime();
            }
            
            delayStartTimers.Clear();
            
            // Disposed after report saving and realtime stops, both of which may still need the
            // database.
            DatabaseManager.Dispose();

            // Stop the COMSearch
            CommManager.EnabledInterfaces = 0;
            // EnabledInterfaces is set to zero first, so no interface type stays enabled when the
            // search is stopped.
            CommManager.StopCOMSearch();

            //Dispose MiWiManagers
            foreach (var miWiManager in Providers.ToList().OfType<MiWiManager>())
            {
                // Disabled before disposal; the loop runs over a ToList copy of Providers, so it
                // is unaffected if Providers changes meanwhile.
                miWiManager.Enabled = false;
                miWiManager.Dispose();
            }
            
            Secure.LogoutCurrentUser();

            LORRIRIA.Email.EmailSettingsTestTimer.Stop();

            // The handler is removed before the icon is disposed and the field is cleared.
            trayIcon.MouseDoubleClick -= trayIcon_MouseDoubleClick;

            trayIcon.Dispose();
            trayIcon = null;

            // Detaches both cloud event handlers so the cloud manager no longer calls back into
            // this window.
            CloudManager.Manager.ApiPropertyChanged -= Cloud_ApiPropertyChanged;
            CloudManager.Manager.QueryLoggerStates -= new MT4Api.QueryLoggerStatesEventHandler(Cloud_QueryLoggerStates);
        }

        /// <summary>
        /// _isClosed is set only after the base close has run; the log, interface-removal and
        /// logger-removal handlers return early once it is true.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            _isClosed = true;
        }


        /// <summary>
        /// Detects a download by searching each non-null device's Status, ignoring case, for the
        /// DownloadingNumFormat resource with one piece of text removed from it. It returns true
        /// when no status matches, or when the user answers Yes.
        /// </summary>
        private bool ConfirmDownloadAndSave()
        {
            if (Devices.Any(a => a != null && a.Status.IndexOf(VelleNix.Properties.Resources.DownloadingNumFormat.Replace(gb.A(1023676828), string.Empty), StringComparison.InvariantCultureIgnoreCase) >= 0))
            {
                if (MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmCloseDuringDownload, LORRIRIA.Properties.Resources.DownloadInProgress, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Users without the SavePrintDatasets permission get no prompt and the close proceeds.
        /// With windows null, all report document windows are used. If no report is modified the
        /// result is true; otherwise the MultisaveDialog must close with a true result, or false is
        /// returned.
        /// </summary>
        private bool ConfirmMultiSave(IEnumerable<ReportWindow> windows = null)
        {
            if (!Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets))
            {
                return true;
            }

            List<MTReport> reportsToSave = new List<MTReport>();
            
            if (windows == null)
                windows = this.dockSite.DocumentWindows.OfType<ReportWindow>();
            
            foreach (ReportWindow win in windows)
            {
                if (win.ReportItem.Modified)
                {
                    reportsToSave.Add(win.ReportItem);
                }
            }

            if (reportsToSave.Count > 0)
            {
                MultisaveDialog multisaveDlg = new MultisaveDialog();

                multisaveDlg.SetItems(reportsToSave);

                if (!multisaveDlg.ShowDialog().GetValueOrDefault())
                {
                    return false;
                }
            }

            return true;
        }


        #region CommManager Events

        /// <summary>
        /// A DeviceNotSupportedException is logged only once per ModelInformation value, tracked in
        /// alreadyWarnedModelbytes. Other exceptions name the provider's stream; if provider is not
        /// an ICOMStreamProvider, the null name formats as an empty string.
        /// </summary>
        private void CommManager_ExceptionThrown(Exception e, object provider)
        {
            if (e is DeviceNotSupportedException)
            {
                var dnse = e as DeviceNotSupportedException;

                if (!alreadyWarnedModelbytes.Contains(dnse.ModelInformation))
                {
                    alreadyWarnedModelbytes.Add(dnse.ModelInformation);

                    // Tested only inside the DeviceNotSupportedException branch, so this message
                    // applies to exceptions that passed both type checks.
                    if (e is DeviceRevisionNotSupportedException)
                        AppendLogError(new MTError(LORRIRIA.Properties.Resources.DeviceNotSupported, e, gb.A(1023732226), 
                            string.Format(LORRIRIA.Properties.Resources.DeviceRecognizedButIsNotSupportedByThisVersionOfSoftwareFormat, e.Message)));
                    else
                        AppendLogError(new MTError(LORRIRIA.Properties.Resources.ADeviceAttachedToTheSystemWasNotRecognized, e, gb.A(1023732226), e.Message));
                }
            }
            else
                AppendLogError(new MTError(string.Format(LORRIRIA.Properties.Resources.ProblemOccurredWithInterfaceFormat, (provider as ICOMStreamProvider)?.Stream.Name), e, gb.A(1023679905), e.Message));
        }

        /// <summary>
        /// A second MiWiManager is rejected with a log entry and is neither added to Providers nor
        /// wired. Any other manager is added, gets its logger handlers, and has its already
        /// attached devices replayed through Device_LoggerAttached.
        /// </summary>
        private void CommManager_InterfaceAttached(DeviceProviderBase manager)
        {           
            MiWiManager miwi = manager as MiWiManager;

            if (miwi != null && Providers.OfType<MiWiManager>().Any())
            {
                string label = PrivateLabel.PrivateLabel.LabelingInformation.GetInterfaceLabel(gb.A(1023676859));

                AppendLogError(new MTError(string.Format(LORRIRIA.Properties.Resources.OnlyOneRFCCanBeConnectedFormat, label), null, null, string.Empty));

                return;
            }

            // Invoke is synchronous, so the provider is in Providers before its logger events are
            // hooked below.
            this.Dispatcher.Invoke(new Action(() => Providers.Add((ICOMStreamProvider)manager)));

            manager.LoggerAttached += Device_LoggerAttached;
            manager.LoggerRemoved += Device_LoggerRemoved;
            // A radio or Bluetooth manager searches from its start, so loggers it found before
            // these handlers were hooked are listed here.
            foreach (Device device in manager.AttachedDevices)
                Device_LoggerAttached(device);

            // AnnounceMe is called only for an enabled MiWiManager.
            if (miwi != null && manager.Enabled)
                miwi.AnnounceMe();
        }

        /// <summary>
        /// Skipped once _isClosed is set, so no dispatcher call is made against the closed window.
        /// </summary>
        private void CommManager_InterfaceRemoved(DeviceProviderBase provider)
        {
            if (!_isClosed)
                this.Dispatcher.Invoke(new Action(() => Providers.Remove((ICOMStreamProvider)provider)));
        }
        #endregion

        #region Init and initialization


        /// <summary>
        /// ApplicationSettingsBase.Upgrade carries settings over from a previous application
        /// version. Clearing CallUpgrade makes it run once, but the flag is saved only when
        /// settings are later saved, such as on close.
        /// </summary>
        private void InitializeFile()
        {
            if (Properties.Settings.Default.CallUpgrade)
            {
                Properties.Settings.Default.Upgrade();

                Properties.Settings.Default.CallUpgrade = false;
            }
        }

        private void UpdateUIStatus(string text)
        {
            this.StatusText = text;
        }

        private void AppendLogError(string error)
        {
            AppendLogError(new MTError(error, null, null, string.Empty));
        }

        /// <summary>
        /// Ignored after close. The error goes to ErrorsVM, the error dialog is shown
        /// asynchronously if hidden, and the text is appended to the notification log. For example,
        /// Message "X" with a blank Description and no Exception writes just "X".
        /// </summary>
        public void AppendLogError(MTError error)
        {
            if (_isClosed)
                return;

            ErrorsVM.AddError(error);

            errorDlg.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!errorDlg.IsVisible)
                    errorDlg.Show();
            }));

            StringBuilder sb = new StringBuilder(); 

            sb.Append(error.Message);

            if (!string.IsNullOrWhiteSpace(error.Description))
            {
                sb.AppendLine();
                sb.Append(error.Description);
            }

            if (error.Exception != null)
            {
                sb.AppendLine();
                sb.Append(error.Exception.ToString());
            }

            // If the log write fails, the failure goes straight to ErrorsVM rather than back
            // through AppendLogError, so a broken log cannot cause repeated nested calls.
            try
            {
                notificationsLogWriter.WriteLine(sb.ToString(), false);
            }
            catch (Exception luwe)
            {
                MTError logError = new MTError(LORRIRIA.Properties.ExceptionsRes.UnableToSaveNotificationLogColon + gb.A(1023700710) + luwe.GetInnerMessage(), luwe, null, string.Empty);

                ErrorsVM.AddError(logError);
            }
        }
        #endregion

        #region Ribbon Button Clicks

        /// <summary>
        /// Builds an MTError from fixed strings and routes it through the normal AppendLogError
        /// path.
        /// </summary>
        private void btnMakeError_Click(object sender, ExecuteRoutedEventArgs e)
        {
            AppendLogError(new MTError(gb.A(1023732334), null, gb.A(1023732313), gb.A(1023732297)));
        }
        #endregion


        #region DirViewTree
        private void DatasetViewTree_ExplorerDragImport(DirectoryTreeView sender, ExplorerDragImportEventArgs e)
        {
            Import(e.Files, e.Folders);
        }

        /// <summary>
        /// DatabaseManager is reset before the import starts; the two handlers passed in drive the
        /// taskbar progress while ImportResultsDialog runs it.
        /// </summary>
        private void Import(IEnumerable<string> files, IEnumerable<string> folders, string destinationFolderPath = "")
        {
            DatabaseManager.Reset();

            ImportResultsDialog.Import(this, files, folders, destinationFolderPath, ProgressDialog_ProgressChanged, ProgressDialog_Completed);
        }

        /// <summary>
        /// Clears the taskbar indicator back to no progress and zero.
        /// </summary>
        private void ProgressDialog_Completed(object sender, EventArgs e)
        {
            this.taskbarInfo.ProgressState = TaskbarItemProgressState.None;

            this.taskbarInfo.ProgressValue = 0;
        }

        /// <summary>
        /// The state is switched to Normal only on the first change. A ProgressPercentage of 0 to
        /// 100 maps to 0.0 to 1.0, so 45 becomes 0.45.
        /// </summary>
        private void ProgressDialog_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.taskbarInfo.ProgressState != TaskbarItemProgressState.Normal)
                this.taskbarInfo.ProgressState = TaskbarItemProgressState.Normal;

            this.taskbarInfo.ProgressValue = (double)e.ProgressPercentage / 100.0;
        }
        #endregion

        #region Device OnChange Events
        /// <summary>
        /// Marshals onto the UI thread, then does everything under addRemoveLock so it cannot
        /// interleave with other add and remove work guarded by that lock.
        /// </summary>
        private void Device_LoggerRemoved(Device device)
        {
            if (_isClosed)
                return;

            if (!this.Dispatcher.CheckAccess())//if not same thread call invoke, BeginInvoke will NOT work here, not sure why
            {
                this.Dispatcher.Invoke(new Action(() => Device_LoggerRemoved(device)));

                return;
            }

            lock (addRemoveLock)
            {
                //cloud logic needs to run on its own or else MDLs need to wait until kitchen sync is done syncing this device before it can disconnect
                if (CloudExtensions.IsCloudEnabled(device))
                {
                    // Runs on a background task and before the Devices membership check, so an
                    // upload is attempted even for a device that is not in the list.
                    Task.Factory.StartNew(() =>
                    {
                        //attempt to upload, but do not stop MDL from disconnecting

                        ArrayList streams = device.GetStreamMetaData();
                        
                        CloudManager.Manager.StartUpload(device, streams);
                    });
                }

                // A device that is not in the list is only written to debug output; no selection,
                // realtime or unsubscribe work is done for it.
                if (!Devices.Contains(device))
                {
                    DebugOut.WriteLine(gb.A(1023731866), gb.A(1023733172), device.SerialNumber);
                    return;
                }

                // The selection is cleared and then rebuilt without the removed device, so other
                // selected devices stay selected.
                List<Device> selectedDevices = lstDevices.SelectedItems.OfType<Device>().ToList();

                lstDevices.SelectedIndex = -1;

                foreach (Device d in selectedDevices)
                {
                    if (d.Equals(device))
                        continue;

                    lstDevices.SelectedItems.Add(d);
                }

                MiWiDevice miwiDevice = device as MiWiDevice;

                if (miwiDevice == null)
                {
                    // Looks for any non-MiWi entry with the same serial number; only if one is
                    // found is the passed instance removed, otherwise only debug output is
                    // written.
                    Device dev = Devices.FirstOrDefault(a => a.SerialNumber == device.SerialNumber && !(a is MiWiDevice));

                    if (dev != null && !(dev is MiWiDevice))
                    {
                        // the device was connected in two places at once which is a special sceneario, the one that is removed was in the Device list then not added back in BUT the one that did the add stuck around
                        DebugOut.WriteLine(gb.A(1023731866), gb.A(1023733233), device.SerialNumber, device.GetHashCode());

                        Devices.Remove(device);
                    }
                    else
                    {
                        DebugOut.WriteLine(gb.A(1023731866), gb.A(1023733198), device.SerialNumber, device.GetHashCode());
                    }
                }
                else
                {
                    // MiWi devices of another instance are removed at once. This instance's own
                    // MiWi devices stay listed and get an offline timestamp instead.
                    if (!miwiDevice.IsMine)
                    {
                        DebugOut.WriteLine(gb.A(1023731866), gb.A(1023732994), miwiDevice.SerialNumber, miwiDevice.GetHashCode(), miwiDevice.MyEndPointAddress.LongAddress);
                        Devices.Remove(device);
                    }
                    else
                    {
                        lock (_offlineTimeoutDictionary)
                        {
                            // Only the first removal is timestamped with UTC time; later removals
                            // of the same device keep the original time.
                            if (!_offlineTimeoutDictionary.ContainsKey(miwiDevice))
                            {
                                DebugOut.WriteLine(gb.A(1023731866), gb.A(1023733074), miwiDevice.SerialNumber, miwiDevice.GetHashCode());
                                _offlineTimeoutDictionary.Add(miwiDevice, DateTime.UtcNow);
                            }
                            else
                            {
                                DebugOut.WriteLine(gb.A(1023731866), gb.A(1023732894), miwiDevice.SerialNumber, miwiDevice.GetHashCode());
                            }
                        }

                        // With WirelessNotifyOnOffline on, LOST_CONTACT gets a device error, and
                        // any other status gets a generic offline message with serial number and
                        // ID.
                        if (Properties.Settings.Default.WirelessNotifyOnOffline)
                        {
                            if (miwiDevice.OnlineStatus == enumDeviceOnlineStatus.LOST_CONTACT)
                                AppendLogError(new MTDeviceError(device, LORRIRIA.Properties.Resources.LostContactWithDevice));
                            else
                                AppendLogError(new MTError(string.Format(LORRIRIA.Properties.Resources.DeviceWentOfflineFormat, device.SerialNumber, device.ID), null, null, string.Empty));
                        }
                    }
                }
                
                //when device logs off, if it's stopped in real time mode with no communication, then show log entry
                if (device.IsRealtimeReading && !(device is IReadingReportingDevice))
                {
                    // Realtime is stopped only for devices that are not IReadingReportingDevice,
                    // and each stop is logged and written to the audit trail.
                    device.StopRealtime();

                    AppendLogError(new MTDeviceError(device, LORRIRIA.Properties.Resources.LostContactWithDeviceDuringRealTime));

                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.LostContactWithDeviceDuringRealTimeFormat, device.SerialNumber, device.ID));
                }

                // Cleanup runs for every device found in the list, whether or not it was removed
                // from Devices above.
                UnsubscribeDeviceEvents(device);

                CheckRemoveFromDelayStartQueue(device);

                lstStopDateDevices.Remove(device);
            }
        }
        #endregion
    }
}
