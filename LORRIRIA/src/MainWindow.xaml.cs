/*
 * Main ribbon window: the constructor builds the window from XAML, then connects every routed
 * command to its handlers, then sets up a notification-area icon. InitializeCommands pairs each
 * command with an Executed handler and usually a CanExecute handler, so WPF enables or disables
 * the matching ribbon and menu items by itself. The device handlers read the selected item from
 * lstDevices and ask the user for input on the UI thread. The slow device write then runs inside a
 * ProgressDialog's worker thread, and the dialog's Error decides which message box is shown.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Themes;
using Window = System.Windows.Window;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using ObdaLio;
using LORRIRIA.Controls;

namespace LORRIRIA {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow {
        /// <summary>
        /// InitializeComponent runs first, so the named XAML elements such as lstDevices exist and
        /// Title already holds its XAML value when the tray icon copies it.
        /// </summary>
        public MainWindow() {
            InitializeComponent();
            // Commands are bound before the tray icon is created, so they are in place by the time
            // the window is first shown.
            InitializeCommands();

            // Shown in the notification area while the window is minimized there (MinimizeToTray).
            trayIcon = new System.Windows.Forms.NotifyIcon {
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location),
                Text = Title
            };
            // The icon is only created here and not made visible; the double-click handler is
            // attached once, for the whole life of the window.
            trayIcon.MouseDoubleClick += trayIcon_MouseDoubleClick;
        }

        #region Commands
        /// <summary>
        /// Bindings are added to the window's own CommandBindings, so a command routed from any
        /// element inside the window reaches these handlers. Where a binding has an Executed
        /// handler but no CanExecute handler, WPF treats the command as always enabled.
        /// </summary>
        void InitializeCommands() {
            // Commands not tied to a UI element are registered first, before the window's own
            // bindings.
            RegisterNonUICommands();

            // The fully qualified name picks WPF's built-in commands, while the bare
            // ApplicationCommands name refers to another class that also holds SaveAsMTFF,
            // SaveAsDB and the rest. Help has no CanExecute handler, so it is always enabled.
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.Help, new ExecutedRoutedEventHandler(HelpCmdExecuted)));
            // Open and the two import commands share Generic_CanExecute, so they are enabled and
            // disabled together.
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.Open, miOpen_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.Save, miSave_Click, SaveCommand_CanExecute));
            // SaveAs and SaveAsMTFF run the same handler, so a plain Save As goes through
            // miSaveAsMTFF_Click.
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.SaveAs, miSaveAsMTFF_Click, SaveAs_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.SaveAsMTFF, miSaveAsMTFF_Click, SaveAs_CanExecute));
            // SaveAsDB has its own handler but shares SaveAs_CanExecute with the other save-as
            // commands.
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.SaveAsDB, miSaveAsDB_Click, SaveAs_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.ImportFiles, miImportFiles_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.ImportFolders, miImportFolders_Click, Generic_CanExecute));
            // Export and ExportToCSV open the report's save dialog, which offers Excel and CSV;
            // ExportToPDF writes the report's printed pages to a PDF file.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Export, miExportToCSV_Click, GenericReportCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.ExportToPDF, miExportToPDF_Click, GenericReportCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.ExportToCSV, miExportToCSV_Click, GenericReportCommand_CanExecute));
            // Print, QuickPrint and PrintPreview all use PrintCommand_CanExecute, so the three are
            // always enabled or disabled as a group.
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.Print, miPrint_Click, PrintCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.QuickPrint, miQuickPrint_Click, PrintCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.PrintPreview, ShowPrintPreview, PrintCommand_CanExecute));
            // Close runs miCloseCurrent_Click and is enabled by the same report check as the
            // export commands.
            this.CommandBindings.Add(new CommandBinding( System.Windows.Input.ApplicationCommands.Close, miCloseCurrent_Click, GenericReportCommand_CanExecute));
            // Options and Exit have no CanExecute handler, so WPF keeps them enabled at all times.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Options, miOptions_Click));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Exit, menuExit_Click));
            // The workflow, alarm, unit and monitor commands all share Generic_CanExecute.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Workflows, ManageWorkflows_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.AlarmRules, ManageRealtimeAlarmRules_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.AlarmLog, btnShowAlarmLog_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.EngineeringUnits, ManageEngineeringUnits_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding( ApplicationCommands.ShowCommunicationsMonitor, MonitorCommunications_Click, Generic_CanExecute));

            // Each device command below has its own CanExecute handler, so each one decides for
            // itself when it is enabled.
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.Claim, Claim_Click, Claim_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.Release, Release_Click, Release_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.Locate, Locate_Click, Locate_CanExecute));
            // DefaultStart only gets a CanExecute check here: it is the Home tab's Start menu, whose
            // items CustomStart, QuickStart, RealtimeStart and BatchStart below start the devices.
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.DefaultStart, null, StartCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.CustomStart, Start_Click, CustomStartCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.QuickStart, QuickStart_Click, QuickStartCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.RealtimeStart, StartRealtime_Click, RealtimeStartCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.BatchStart, BatchStart_Click, BatchStartCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.Stop, Stop_Click, StopCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.Download, Download_Click, DownloadCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.Reset, Reset_Click, ResetCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( DeviceCommands.Properties, DeviceProperties_Click, PropertiesCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.ApplyEngineeringUnit, cmiApplyEngineeringUnits_Click, ApplyEngineeringUnitCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.LCDScreenshot, LCDScreenshot_Click, LCDScreenshotCommand_CanExecute));
            // ProgramSerial, UpdateFirmwareManual and WritePressureCoefficients write to the
            // selected device. The first two handlers follow below.
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.ProgramSerial, ProgramSerial_Click, ProgramSerial_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.UpdateFirmwareManual, UpdateFirmwareManual_Click, UpdateFirmwareManual_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.WritePressureCoefficients, PressureCoefficients_Click, PressureCoefficients_CanExecute));

            // Cloud, zeroing and battery test commands, each with its own Executed and CanExecute
            // pair.
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.CloudAddDevice, CloudAddDevice_Executed, CloudAddDevice_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.CloudRemoveDevice, CloudRemoveDevice_Executed, CloudRemoveDevice_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.CloudViewData, CloudViewData_Executed, CloudViewData_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.CloudDownloadData, CloudDownloadData_Executed, CloudDownloadData_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.ZeroAir, ZeroAir_Executed, ZeroAir_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.ZeroCO2, ZeroCO2_Executed, ZeroCO2_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  DeviceCommands.PerformBatteryPassivationTest, BatteryPassivationTest_Executed, BatteryPassivationTest_CanExecute));

            // Graph tools; each command has its own CanExecute handler.
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.CursorSelect, CursorSelectCommand_Executed, CursorSelectCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( GraphCommands.BoxZoom, BoxZoomCommand_Executed, BoxZoomCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( GraphCommands.HorizontalZoom, HorizonalZoomCommand_Executed, HorizonalZoomCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( GraphCommands.VerticalZoom, VerticalZoomCommand_Executed, VerticalZoomCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding( GraphCommands.ZoomAll, ZoomAllCommand_Executed, ZoomAllCommand_CanExecute));
            // ApplyDefaultBackgroundColor, ApplyDefaultLineColor and ApplyChannelGrouping are bound
            // with a null Executed handler, so this window only controls whether they are enabled.
            // ApplyUnit is the Graph tab's unit menu, whose items are the current report's unit
            // commands, so it too only gets a CanExecute check.
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyDefaultBackgroundColor, null, ApplyDefaultBackgroundColorCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyBackgroundColor, ApplyBackgroundColorCommand_Executed, ApplyBackgroundColorCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyUnit, null, ApplyUnitCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyDefaultLineColor, null, ApplyDefaultLineColorCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyLineColor, ApplyLineColorCommand_Executed, ApplyLineColorCommand_CanExecute));
            // Timeslice and its time-scale selection are separate commands, each with its own
            // handlers.
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.Timeslice, Timeslice_Executed, Timeslice_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.TimesliceSelectTimeScale, TimesliceSelectTimeScale_Execute, TimesliceSelectTimeScale_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.SetScale, SetScale_Executed, SetScale_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.LockVertical, LockVertical_Executed, LockVertical_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.HorizontalAutoscroll, HorizontalAutoscroll_Executed, HorizontalAutoscroll_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ManageAxes, ManageAxes_Executed, ManageAxes_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ApplyChannelGrouping, null, ApplyChannelGroupingCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ManageValueLines, ManageValueLinesCommand_Executed, ManageValueLinesCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  GraphCommands.ManageTimeMarkers, ManageTimeMarkersCommand_Executed, ManageTimeMarkersCommand_CanExecute));

            // The new and generate report commands all use Generic_CanExecute.
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.NewGraph, NewGraphCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.NewGrid, NewGridCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.NewStatistics, NewStatisticsCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.GenerateGraph, GenerateGraphCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.GenerateGrid, GenerateGridCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.GenerateStatistics, GenerateStatisticsCommand_Executed, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ManageStatistics, ManageStatisticsCommand_Executed, ManageStatisticsCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ManageMathChannels, ManageMathChannelsCommand_Executed, ManageMathChannelsCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.SelectLikeChannels, SelectLikeChannelsCommand_Executed, SelectLikeChannelsCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ReportProperties, ReportPropertiesCommand_Executed, ReportPropertiesCommand_CanExecute));
            // ExportToExcel and ExportSelectedToExcel run the CopyToExcel handlers.
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ExportToExcel, CopyToExcelCommand_Executed, CopyToExcelCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ExportSelectedToExcel, CopySelectedToExcelCommand_Executed, CopySelectedToExcelCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.SetCoolingFlags, SetCoolingFlags_Executed, SetCoolingFlags_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.ReportDeviceProperties, ReportDevicePropertiesCommand_Executed, ReportDevicePropertiesCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.AddPointAnnotation, AddPointAnnotationCommand_Executed, AddPointAnnotationCommand_CanExecute));
            // This binding uses GraphCommands even though it sits among the report commands. It is
            // still added to the same window, so it routes the same way.
            this.CommandBindings.Add(new CommandBinding( GraphCommands.AddGraphAnnotation, AddGraphAnnotationCommand_Executed, AddGraphAnnotationCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  ReportCommands.RemoveChannel, RemoveChannelCommand_Executed, RemoveChannelCommand_CanExecute));

            // Sign, Lock and Unlock each have their own enablement check.
            this.CommandBindings.Add(new CommandBinding(SecureCommands.Sign, SignCommand_Executed, SignCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(SecureCommands.Lock, LockCommand_Executed, LockCommand_CanExecute));
            this.CommandBindings.Add(new CommandBinding(SecureCommands.Unlock, UnlockCommand_Executed, UnlockCommand_CanExecute));
            // ChangePassword, LogOut and SecuritySettings share Generic_CanExecute.
            this.CommandBindings.Add(new CommandBinding(  SecureCommands.ChangePassword, miChangePassword_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  SecureCommands.LogOut, miLogout_Click, Generic_CanExecute));
            this.CommandBindings.Add(new CommandBinding(  SecureCommands.SecuritySettings, miSecuritySettings_Click, Generic_CanExecute));
        }
        #endregion

        #region Device
        /// <summary>
        /// Asks for a new serial number and writes it to the selected device.
        /// </summary>
        private void ProgramSerial_Click(object sender, ExecutedRoutedEventArgs e) {
            // The as cast gives null when nothing is selected or the item is not a
            // VelleNix.Device. Either way the command then does nothing.
            var device = lstDevices.SelectedItem as VelleNix.Device;
            if (device == null)
                return;

            // The dialog opens holding the device's current serial number, and Owner keeps it tied
            // to this window.
            var input = new InputDialog(Properties.Resources.SerialColon, Commands.Device_ProgramSerial, device.SerialNumber) { Owner = this };
            // ShowDialog returns a nullable bool, so both false and null count as cancel.
            if (input.ShowDialog() != true)
                return;

            // The text box belongs to the UI thread, so the text is read before the worker starts.
            var serialNumber = input.Input;
            // Indeterminate, because the serial write reports no percentage.
            var progress = new ProgressDialog(VelleNix.Properties.Resources.WritingSerialNumber, false) { Owner = this, IsIndeterminate = true };
            // An error box appears only when the run returns false and Error is set; a false
            // result with no Error shows nothing. GetBaseException shows the innermost exception's
            // message; for example, a wrapper around an I/O failure shows the I/O message.
            if (!progress.RunWorkerThreadShowDialog((s, we) => device.WriteSerialNumber(serialNumber)) && progress.Error != null)
                MessageBox.Show(progress.Error.GetBaseException().Message, VelleNix.Properties.ExceptionsRes.UnableToWriteSerialNumber, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Sends a firmware file the user picks to the selected device.
        /// </summary>
        private void UpdateFirmwareManual_Click(object sender, ExecutedRoutedEventArgs e) {
            // Same selection check as ProgramSerial_Click: a missing or non-device selection ends
            // the command quietly.
            var device = lstDevices.SelectedItem as VelleNix.Device;
            if (device == null)
                return;

            // Only Cancel stops here. Closing the OKCancel box from its title bar also returns
            // Cancel.
            if (MessageBox.Show(Properties.Resources.FirmwareUpgradeMessage, Properties.Resources.FirmwareUpgrade, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                return;

            // The filter is the localized description, a bar, then *.mtfw, which makes one
            // description and pattern pair. DereferenceLinks makes a chosen shortcut resolve to
            // the file it points to.
            var ofd = new OpenFileDialog {
                Title = Properties.Resources.ChooseAFirmwareUpgradeFile,
                DereferenceLinks = true,
                Filter = Properties.Resources.FirmwareFilesFileFilter + "|*.mtfw"
            };
            // Anything other than true means no file was chosen.
            if (ofd.ShowDialog(this) != true)
                return;

            // The path is copied to a local before the worker starts, so the worker never touches
            // the dialog.
            var fileName = ofd.FileName;
            // No IsIndeterminate here, so the dialog can show the percentage the worker reports.
            var progress = new ProgressDialog(Properties.Resources.UpdatingFirmwareEllipsis, true) { Owner = this };
            // The return value is ignored; the outcome is read from progress.Error afterwards.
            progress.RunWorkerThreadShowDialog((s, we) => {
                // The dialog passes its BackgroundWorker as the sender, and the cast is needed to
                // call ReportProgress.
                var worker = (System.ComponentModel.BackgroundWorker)s;
                // Passes on only the device's percentage, which the worker carries over to the
                // dialog on the UI thread.
                System.ComponentModel.ProgressChangedEventHandler report = (ps, pe) => worker.ReportProgress(pe.ProgressPercentage);
                // The handler is attached inside the worker, so only progress from this update is
                // forwarded.
                device.ProgressChanged += report;
                try {
                    // The using block closes the file even when UpdateFirmware throws.
                    using (var firmware = System.IO.File.OpenRead(fileName))
                        device.UpdateFirmware(firmware, false);
                }
                finally {
                    // Detaching in finally keeps the device from forwarding later progress to a
                    // worker that has already finished, whether the update worked or failed.
                    device.ProgressChanged -= report;
                }
            });

            // Success rests only on Error being null. Unlike ProgramSerial_Click, the failure
            // message uses the exception's own Message, not its base exception.
            if (progress.Error == null)
                MessageBox.Show(Properties.Resources.FirmwareUpgradeSuccess, Properties.Resources.FirmwareUpgradeSuccessTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(string.Format(Properties.Resources.FirmwareErrorFormat, progress.Error.Message), Properties.Resources.FirmwareUpgradeFailed, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion
    }
}
