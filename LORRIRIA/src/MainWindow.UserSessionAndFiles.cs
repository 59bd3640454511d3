/*
 * Handles main-window commands for the signed-in session, report files and assorted ribbon
 * actions. UIOpenFile drives opening: legacy extensions go to OpenLegacyFile when security is
 * enabled, and the rest go to UIDoOpenFile. Both detect an already-open document by comparing its
 * saved file path. CurrentReport is shared state: windows that are not reports set it to null, and
 * the re-sign, background and rename actions read it. Most user-visible changes are recorded with
 * Secure.WriteToAuditTrail, and logoutInProgress is raised only while reports close and Logout
 * fires.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.UI;
using DeviceComm;
using VelleNix;
using VelleNix.Communications;
using Microsoft.WindowsAPICodePack.Dialogs;
using ObdaLio;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Database;
using LORRIRIA.FileFormat;
using LORRIRIA.Helper_Classes;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using LORRIRIA.Security.Legacy;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA {
    public partial class MainWindow : RibbonWindow {

        #region User

        /// <summary>
        /// Subscribes to PropertyChanged on Secure.CurrentUser before showing the dialog, so every
        /// property the dialog sets is recorded by name. The user is saved and audited only when
        /// the dialog is accepted and at least one change was seen.
        /// </summary>
        private void miChangeUserInfo_Click(object sender, ExecuteRoutedEventArgs e) {
            var changes = new List<string>();
            var accountSetupDialog = new AccountSetupDialog(Secure.CurrentUser) { Owner = this};
            Secure.CurrentUser.PropertyChanged += (s, args) => changes.Add(args.PropertyName);

            if (accountSetupDialog.ShowDialog().GetValueOrDefault()) {
                if (changes.Count > 0)
                {
                    // Joins the recorded names with the culture's list separator plus a space, and
                    // the emptiness check stops a leading separator. For example,
                    // ["Email","FullName"] with "," gives "Email, FullName"; a property raised
                    // twice appears twice.
                    var editedProperties = changes.Aggregate((a, b) => a + (string.IsNullOrWhiteSpace(a) ? string.Empty : LocalizeDictionary.CurrentCulture.TextInfo.ListSeparator + " ") + b);
                    Secure.UpdateUser(Secure.CurrentUser);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.UpdatedUserFormat, Secure.CurrentUser.Username, editedProperties));
                }
            }
        }

        #endregion

        #region Logout

        /// <summary>
        /// Either confirmation returning false cancels the logout before any state changes.
        /// </summary>
        private void miLogout_Click(object sender, ExecutedRoutedEventArgs e) {
            //ask about save and/or download
            if (!ConfirmDownloadAndSave())
                return;
            //ask about workspace save and/or download
            if (!ConfirmMultiSave(null))
                return;
            logoutInProgress = true;

            //close all reports
            foreach (DocumentWindow dw in dockSite.DocumentWindows.Where(a => a is ReportWindow).ToArray())
                ((ReportWindow)dw).Close();

            WriteStatus(string.Empty);
            if (Logout != null)
                Logout(this, EventArgs.Empty);
            logoutInProgress = false;
        }

        #endregion

        #region Report Already Signed

        /// <summary>
        /// Returns true only when the report was already signed, the user holds SignReports, and a
        /// new signature succeeds. In every other case, including an unsigned report, it returns
        /// false. On Vista or later a TaskDialog with two command links is used; otherwise a Yes/No
        /// message box is shown.
        /// </summary>
        private bool CurrentReportCheckSigning(MTReport report) {
            if (report.WasSigned && Secure.CurrentUserHasPermission(UserPermissions.SignReports)) {
                if (Helpers.IsVista) {
                    var resign = new TaskDialogCommandLink("Resign", Properties.Resources.ReSign, Properties.Resources.ReSignTheReport);
                    var doNotResign = new TaskDialogCommandLink("No_Resign", Properties.Resources.LeaveIt, Properties.Resources.DonTReSignTheReport);
                    resign.Click += resign_Click;
                    doNotResign.Click += leave_Click;
                    // Making the "leave it" link the default means pressing Enter keeps the
                    // existing signature.
                    doNotResign.Default = true;
                    var td = new TaskDialog {
                        Caption = Properties.Resources.ReportAlreadySigned,
                        Text = string.Format(Properties.SecurityRes.ConfirmOverWriteSignature, report.SignedUser),
                        Icon = TaskDialogStandardIcon.Warning,
                        OwnerWindowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle
                    };
                    td.Controls.Add(resign); td.Controls.Add(doNotResign);
                    // Ok comes only from resign_Click after UIResign succeeded, so the signing
                    // already happened and only the audit entry is left to write here.
                    if (td.Show() == TaskDialogResult.Ok) {
                        Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ReSignedReportFormat, CurrentReport.Title));
                        return true;
                    }
                } else if (System.Windows.MessageBox.Show(string.Format(Properties.SecurityRes.ConfirmOverWriteSignature, report.SignedUser), Properties.Resources.ReportAlreadySigned, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes)
                {
                    var resigned = UIResign(CurrentReport);
                    if (resigned)
                        Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ReSignedReportFormat, CurrentReport.Title));
                    return resigned;
                }
            }
            return false;
        }

        /// <summary>
        /// Closing with Cancel makes td.Show() return something other than Ok, so
        /// CurrentReportCheckSigning returns false.
        /// </summary>
        private void leave_Click(object sender, EventArgs e) {
            ((sender as TaskDialogCommandLink).HostingDialog as TaskDialog).Close(TaskDialogResult.Cancel);
        }

        /// <summary>
        /// If the signature dialog is cancelled or signing fails, the TaskDialog stays open so the
        /// user can retry or choose to leave it.
        /// </summary>
        private void resign_Click(object sender, EventArgs e) {
            if (UIResign(CurrentReport))
                ((sender as TaskDialogCommandLink).HostingDialog as TaskDialog).Close(TaskDialogResult.Ok);
        }

        private bool UIResign(MTReport toSign) {
            //get user password
            var esDlg = new ElectronicSignatureDialog { Owner = this };
            // A cancelled signature dialog yields false without calling Sign; otherwise the result
            // of Sign is returned.
            return (esDlg.ShowDialog().Value) ? toSign.Sign(esDlg.Signature) : false;
        }

        #endregion

        #region Open File

        /// <summary>
        /// Shows a wait cursor for the whole batch and restores the previous override in finally.
        /// It counts successes for the final status text: with three files where one fails, the
        /// status reports 2. Cancel on the "already open" prompt aborts the remaining files without
        /// updating the status.
        /// </summary>
        public void UIOpenFile(IEnumerable<string> toOpen) {
            var opened = 0;
            var cursor = Mouse.OverrideCursor;
            try {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                foreach (var file in toOpen) {
                    WriteStatus(string.Format(Properties.Resources.LoadingFileFormat, file));
                    // The extension is upper-cased before the lookup, so SupportedExtensions is
                    // matched in upper case. Convert.ToInt32 turns the bool result into 1 or 0.
                    if (Secure.IsEnabled && LegacyFileParser.SupportedExtensions.Contains(Path.GetExtension(file).ToUpper()))  //is legacy
                    {
                        opened += Convert.ToInt32(OpenLegacyFile(file));
                    } else {
                        // Path matching is plain string equality, so the same file reached by a
                        // different spelling of its path is not detected as already open.
                        var session = dockSite.Documents.OfType<ReportWindow>().FirstOrDefault(dr => { return dr.ReportItem.LastSaveDestination == SaveDestination.File && dr.ReportItem.LastSaveLocation == file; });

                        if (session != null) {
                            switch (System.Windows.MessageBox.Show(string.Format(Properties.Resources.ConfirmReloadingOpenReport, session.ReportItem.Title), Properties.Resources.ReportAlreadyOpen, System.Windows.MessageBoxButton.YesNoCancel)) {
                                case System.Windows.MessageBoxResult.Yes:
                                    break;
                                case System.Windows.MessageBoxResult.No:
                                    // No skips only this file; the loop continues with the next
                                    // one.
                                    continue;
                                case System.Windows.MessageBoxResult.Cancel:
                                    Mouse.OverrideCursor = cursor;
                                    return;
                            }
                        }
                        if (UIDoOpenFile(file))
                            opened++;
                    }
                }
                if (opened > 0)
                    WriteStatus(string.Format(Properties.Resources.SuccessfullyLoadedFilesFormat, opened));
                else
                    WriteStatus(string.Empty);
            } finally { Mouse.OverrideCursor = cursor; }
        }

        /// <summary>
        /// Loads any native file. A collection file is added to the open collections and counts as
        /// opened, without a window, audit entry or MRU update. For a report, any window already
        /// showing that path is closed before the new one is generated. Non-critical exceptions
        /// become an error box (plus an exception log on the internal network) and a false result;
        /// critical ones propagate.
        /// </summary>
        private bool UIDoOpenFile(string file) {
            try {
                VelleNixFileFormat mtf = VelleNixFileFormat.Load(file);
                if (mtf is MTFFCollectionReport) { global::RepositoryHub.OpenCollections.Add((mtf as MTFFCollectionReport).Collection); return true; }

                //close the report if it is already open
                var oldwindow = dockSite.Documents.OfType<ReportWindow>().FirstOrDefault(dr => dr.ReportItem.LastSaveDestination == SaveDestination.File && dr.ReportItem.LastSaveLocation == file);
                oldwindow?.Close();
                // A loaded format that is neither a collection nor a report makes this cast null,
                // so the resulting exception is caught below and reported as a failed open.
                GenerateReportWindow((mtf as MTFFReport).Report);

                Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.OpenedReportFromPathFormat, (mtf as MTFFReport).Report.Title, file));
                // Only successful report opens reach the MRU list, after the audit entry.
                SaveToMRU(file);
                return true;
            } catch (Exception e) {
                if (e.IsCriticalException()) throw;
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.ErrorOpeningFileFormat, file, e.GetInnerMessage()), Properties.Resources.UnableToOpenFile, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                if (Helpers.IsNetworkInternal)
                    ErrorHandler.SerializeException(e, Helpers.GetUNCPath(@"BugReports\ExceptionLog.txt"));
                return false;
            }
        }

        /// <summary>
        /// Opens a legacy file, either an audit trail (.sat) or a report (.sdf). An already-open
        /// match returns false so the caller does not count it. Any other extension throws
        /// FileFormatException, which the catch turns into an error box and false.
        /// </summary>
        private bool OpenLegacyFile(string file) {
            DockingWindow candidate = null;
            try {
                if ((candidate = dockSite.Documents.FirstOrDefault(a => {
                    //is this file already opened?
                    var isSameFile = a.ToolTip != null && a.ToolTip is string && (a.ToolTip as string).Equals(file);
                    if (isSameFile)
                        return true;
                    if (a is LORRIRIA.Reports.Grid.ReportWindow) { return (a as LORRIRIA.Reports.Grid.ReportWindow).ReportItem.LastSaveDestination == SaveDestination.File && (a as LORRIRIA.Reports.Grid.ReportWindow).ReportItem.LastSaveLocation == file; }
                    return false;
                })) != null) {
                    //set focus
                    candidate.Activate();
                    return false;
                }

                // Lower-cased here, so ".SAT" and ".sat" are handled alike.
                switch (Path.GetExtension(file).ToLower()) {
                    //audit trail
                    case ".sat":
                        var dt = LegacyFileParser.OpenAuditTrail(file);
                        var dw = new ReadOnlyDocumentWindow(dockSite) {
                            Title = Path.GetFileName(file),
                            ToolTip = file,
                            Content = new AuditTrailGrid { DataContext = dt.DefaultView },
                            CanAttach = true
                        };
                        dw.PreviewMouseDown += dw_PreviewMouseDown;
                        dw.Activate();
                        // An audit trail window is not a report, so CurrentReport is cleared to
                        // keep report commands from acting on the previous report.
                        CurrentReport = null;
                        break;
                    //report
                    case ".sdf":
                        var report = LegacyFileParser.OpenSdf(file);
                        GenerateReportWindow(report);
                        CurrentReport = report;
                        break;
                    default: throw new System.IO.FileFormatException(new Uri(file), Properties.ExceptionsRes.UnrecognizedFileFormat);
                }
                return true;
            } catch (Exception e) {
                if (e.IsCriticalException()) throw;
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.ErrorOpeningFileFormat, file, e.GetInnerMessage()), Properties.Resources.UnableToOpenFile, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                if (Helpers.IsNetworkInternal)
                    ErrorHandler.SerializeException(e, Helpers.GetUNCPath(@"BugReports\ExceptionLog.txt"));
                return false;
            }
        }

        #endregion

        #region Close

        private void miCloseCurrent_Click(object sender, RoutedEventArgs e) {
            // First throws InvalidOperationException when no report window satisfies
            // IsCurrentReportWindow.
            dockSite.DocumentWindows.OfType<ReportWindow>().First(IsCurrentReportWindow).Close();
        }

        #endregion

        #region Collections
        private void CreateCollection_Click(object sender, ExecuteRoutedEventArgs e) {
            // Creates the folder under the report root with the localized default name; marking
            // the event handled stops further routing of the command.
            DatabaseManager.CreateFolder(DatabaseManager.RPTRoot, LORRIRIA.Properties.Resources.NewCollection, true);
            e.Handled = true;
        }
        #endregion

        #region View

        private void RefreshAll_Click(object sender, RoutedEventArgs e) {
            // Each wireless manager announces itself before devices are refreshed.
            foreach (var comPort in CommManager.Providers.OfType<MiWiManager>())
                comPort.AnnounceMe();
            foreach (Device device in lstDevices.Items) {
                // Busy devices are skipped. A MiWiDevice is refreshed only if IsMine is set. Any
                // other device is skipped while realtime reading, unless it implements
                // IReadingReportingDevice. For example, a plain device with IsRealtimeReading true
                // makes the inner test true, its negation false, and it is not refreshed.
                if (!device.IsBusy && !(device is MiWiDevice ? !(device as MiWiDevice).IsMine : (!(device is IReadingReportingDevice) && device.IsRealtimeReading)))
                    device.RefreshAsync();
            }
        }

        #endregion

        #region Tabs Focus

        private void twDevices_MouseDown(object sender, MouseButtonEventArgs e) {
            // Together with tabDevices_Focused this keeps the devices tool window and the Devices
            // ribbon tab selected together in both directions.
            ribbon.SelectedTab = tabDevices;
        }

        private void twDevices_GotMouseCapture(object sender, RoutedEventArgs e) {
        }

        private void twDevices_GotKeyboardFocus(object sender, RoutedEventArgs e) {
        }

        private void tabDevices_Focused(object sender, RoutedEventArgs e) {
            twDevices.IsSelected = true;
        }

        #endregion

        #region RealtimeAlert

        private void btnShowAlarmLog_Click(object sender, RoutedEventArgs e) {
            RealtimeAlarming.ShowLog();
        }

        #endregion

        #region ErrorViewer

        private void btnErrors_Click(object sender, ExecuteRoutedEventArgs e) {
            // errorDlg is a reused instance shown modelessly; opening it clears the active-errors
            // indicator.
            errorDlg.Owner = this;
            errorDlg.Show();
            errorDlg.BringIntoView();
            ErrorsVM.HasActiveErrors = false;
        }

        #endregion

        #region Background Options
        private void ButtonMoreBackgroundColors_Click(object sender, ExecuteRoutedEventArgs e) {
            // Only graph reports have a background brush; the picker starts from the current solid
            // colour, and the audit entry is written only when a colour is accepted.
            if (CurrentReport is LORRIRIA.Reports.Graph.MTGraph) {
                var cpd = new ColorPickerDialog((((CurrentReport as LORRIRIA.Reports.Graph.MTGraph).BackgroundBrush) as SolidColorBrush).Color);
                if (cpd.ShowDialog().GetValueOrDefault()) {
                    (CurrentReport as LORRIRIA.Reports.Graph.MTGraph).BackgroundBrush = new SolidColorBrush(cpd.SelectedColor);
                    Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.ChangedBackgroundColorOfGraphFormat, CurrentReport.Title));
                }
            }
        }

        #endregion

        #region TestBoard

        private void btnTestW_Click(object sender, ExecuteRoutedEventArgs e) {
            VelleNix.Testing.TestBoardWChannels();
        }

        #endregion

        #region Docking Customizations

        private void dockSite_WindowContextMenu(object sender, DockingMenuEventArgs e) {
            // Adds Rename only to the tab menu of report windows.
            if (e.Window is LORRIRIA.Reports.Grid.ReportWindow && e.Kind == DockingMenuKind.TabContextMenu) {
                var rename = new System.Windows.Controls.MenuItem();
                rename.Header = Properties.Resources.Rename;
                rename.Click += RenameReport_Click;
                e.Menu.Items.Insert(3, rename);
                // Both inserts target index 3, so the separator ends at 3 and Rename is pushed to
                // 4, just after it.
                e.Menu.Items.Insert(3, new System.Windows.Controls.Separator());
            }
        }

        private void RenameReport_Click(object sender, RoutedEventArgs e) {
            // Renames CurrentReport, prefilled with its title; the title changes only when the
            // dialog is accepted.
            var rename = new InputDialog(Properties.Resources.EnterNewReportNameColon, Properties.Resources.EnterNewReportName, CurrentReport.Title);
            if (rename.ShowDialog().Value)
                CurrentReport.Title = rename.Input;
        }
        #endregion

        #region Help

        /// <summary>
        /// Picks a localized help file beside the labelled one, falling back to the base name. The
        /// culture segment is the full IETF tag when it contains "LAB", otherwise the two-letter
        /// language code. A topic comes from the command parameter or the current screen tip's
        /// HelpUri, prefixed by that culture as a folder; with neither, the help opens at its
        /// start.
        /// </summary>
        private void HelpCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            var hf = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.HelpFileName; // original help file
            var currentCulture = LocalizeDictionary.Instance.Culture.IetfLanguageTag.Contains(@"LAB") ? LocalizeDictionary.Instance.Culture.IetfLanguageTag : LocalizeDictionary.Instance.Culture.TwoLetterISOLanguageName;
            // Every dot is replaced: "Help.chm" with culture "it" becomes "Help_it.chm", but
            // "My.Help.chm" becomes "My_it.Help_it.chm".
            var hf_loc = hf.Replace(".", "_" + currentCulture + ".");

            hf = File.Exists(hf_loc) ? hf_loc : hf;

            // Missing help is checked after the fallback, so the message appears only when the
            // base file is also absent.
            if (!File.Exists(hf))
                System.Windows.MessageBox.Show(Properties.Resources.HelpMissingMsg, Properties.Resources.HelpMissingTitle);
            else {
                if (e.Parameter is string)
                    System.Windows.Forms.Help.ShowHelp(null, hf, System.Windows.Forms.HelpNavigator.Topic, System.IO.Path.Combine(currentCulture, e.Parameter.ToString()));
                else if (ActiproSoftware.Windows.Controls.Ribbon.UI.ScreenTipService.CurrentScreenTip != null && ActiproSoftware.Windows.Controls.Ribbon.UI.ScreenTipService.CurrentScreenTip.HelpUri != null)
                    System.Windows.Forms.Help.ShowHelp(null, hf, System.Windows.Forms.HelpNavigator.Topic, System.IO.Path.Combine(currentCulture, ScreenTipService.CurrentScreenTip.HelpUri.OriginalString));
                else
                    System.Windows.Forms.Help.ShowHelp(null, hf);
            }
        }

        #endregion

        #region Import Export

        /// <summary>
        /// Lets the user pick a target folder, then exports every dataset there; errors from the
        /// export are shown with their message instead of propagating.
        /// </summary>
        private void btnExportOldDatasets_Click(object sender, ExecuteRoutedEventArgs e) {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = LORRIRIA.Properties.Resources.SelectFolder;
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                DirectoryInfo directory = new DirectoryInfo(fbd.SelectedPath);

                // Drive roots and folders with the ReadOnly or System attribute are refused before
                // any export starts.
                if (directory.FullName == directory.Root.FullName || (directory.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly || (directory.Attributes & FileAttributes.System) == FileAttributes.System) {
                    System.Windows.MessageBox.Show(LORRIRIA.Properties.Resources.CannotExportToTheSelectedFolder);
                    return;
                }

                try {
                    string path = fbd.SelectedPath;
                    DatabaseManager.MassExport(path);
                } catch (Exception ex) {
                    System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.UnableToSaveToFolderFormat, ex.Message), LORRIRIA.Properties.Resources.UnableToSave);
                }
            }
        }


        /// <summary>
        /// Imports every file in the chosen folder whose extension is exactly ".mtr4". The
        /// comparison is ordinal and case-sensitive, so ".MTR4" is skipped. Each file's bytes are
        /// deserialized to a DatasetHelper, expanded with GetPopulatedDataset and handed to
        /// ImportDataset.
        /// </summary>
        private void btnImportDatasets_Click(object sender, ExecuteRoutedEventArgs e) {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = LORRIRIA.Properties.Resources.SelectFolder;
            fbd.ShowNewFolderButton = false;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                DirectoryInfo directory = new DirectoryInfo(fbd.SelectedPath);
                foreach (var file in directory.EnumerateFiles()) {
                    if (file.Extension != @".mtr4")
                        continue;
                    var oldLoggedData = SerializerHelper.DeserializeFromDB((File.ReadAllBytes(file.FullName))) as DatasetHelper;
                    var newLoggedData = oldLoggedData.GetPopulatedDataset();
                    DatabaseManager.ImportDataset(newLoggedData, null);
                }
            }
        }

        #endregion

        #region Test Exception

        /// <summary>
        /// Always throws, for exercising exception handling. The message appends the ASCII text of
        /// a 127-byte buffer in which each byte equals its own index.
        /// </summary>
        private void btnThrow_Click(object sender, ExecuteRoutedEventArgs e) {
            var bytes = new byte[127];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)i;
            var pippo = System.Text.Encoding.ASCII.GetString(bytes);
            throw new DivideByZeroException("ThisIsADivideByZeroException:" + pippo);
        }

        #endregion

       #region WirelessDiagnostics

        private void btnWirelessDiag_Click(object sender, ExecuteRoutedEventArgs e) {
            // Only the first wireless manager found is diagnosed; with none, a message is shown
            // and nothing opens.
            var miwiPort = Providers.OfType<MiWiManager>().FirstOrDefault();
            if (miwiPort == null) {
                System.Windows.MessageBox.Show(LORRIRIA.Properties.Resources.NoWirelessInterfacesConnected);
                return;
            }

            // The diagnostics view gets a view model built on that port and is hosted in a
            // read-only document window.
            var wdw = new ReadOnlyDocumentWindow(dockSite, "WirelessDiagnostics", LORRIRIA.Properties.Resources.WirelessDiagnostics, null, new LORRIRIA.Wireless.WirelessDiagnostics() { DataContext = new LORRIRIA.Wireless.WirelessDiagnosticsViewModel(miwiPort) });
            wdw.PreviewMouseDown += dw_PreviewMouseDown;
            wdw.Activate();
            // As with the audit trail window, a non-report document clears CurrentReport.
            CurrentReport = null;
        }

        #endregion
    }
}
