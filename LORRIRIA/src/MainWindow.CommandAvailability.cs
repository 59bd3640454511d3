/*
 * Decides whether each of the main window's routed commands is enabled, based on the open report,
 * the devices selected in lstDevices, the current user's permissions and the trial state. It also
 * gives the standard application commands their ribbon icons and localized text. Several start
 * checks reuse one another on the same CanExecuteRoutedEventArgs: each helper overwrites
 * e.CanExecute, so a caller must read the value right after each call. Custom start builds on the
 * quick start result, batch start builds on custom start, and the combined start check runs all
 * three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using VelleNix;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Security;
using LORRIRIA.Wireless;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Builds one ribbon UI provider for each standard ApplicationCommands entry and binds its
        /// Label to a localized string, and its Description too for print, print preview, close and
        /// help. It then registers every provider with RibbonCommandUIManager. The help provider is
        /// created without an icon.
        /// </summary>
        private void RegisterNonUICommands()
        {
            RibbonCommandUIProvider openProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/open.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(openProvider, nameof(Commands.Open_Load), "Label");
            RibbonCommandUIProvider saveProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/save.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(saveProvider, nameof(Commands.Save_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(saveProvider, "", "");
            RibbonCommandUIProvider saveAsProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/save_as.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(saveAsProvider, nameof(Commands.SaveAs_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(saveAsProvider, "", "");
            RibbonCommandUIProvider printProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/print.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(printProvider, nameof(Commands.Print_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(printProvider, nameof(Commands.Print_ToolTip), "Description");
            RibbonCommandUIProvider printPreviewProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/print_preview.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(printPreviewProvider, nameof(Commands.PrintPreview_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(printPreviewProvider, nameof(Commands.PrintPreview_ToolTip), "Description");
            RibbonCommandUIProvider closeProvider = new RibbonCommandUIProvider(string.Empty, "/VelleNix.VelleNixInterface;component/images/ribbon/close.ico", "");
            LocalizationHelpers.BindLocalizedStringToObject(closeProvider, nameof(Commands.Close_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(closeProvider, nameof(Commands.Close_ToolTip), "Description");
            RibbonCommandUIProvider helpProvider = new RibbonCommandUIProvider();
            LocalizationHelpers.BindLocalizedStringToObject(helpProvider, nameof(Commands.Help_Load), "Label");
            LocalizationHelpers.BindLocalizedStringToObject(helpProvider, nameof(Commands.Help_ToolTip), "Description");
            RibbonCommandUIManager.Register(ApplicationCommands.Open, openProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.Save, saveProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.SaveAs, saveAsProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.Print, printProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.PrintPreview, printPreviewProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.Close, closeProvider);
            RibbonCommandUIManager.Register(ApplicationCommands.Help, helpProvider);
        }

        /// <summary>
        /// Needs neither a report nor a selection; the command is enabled whenever the trial has
        /// not expired.
        /// </summary>
        private void Generic_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !Secure.IsTrialExpired;
        }

        private void SelectLikeChannelsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The && chain short-circuits, so the null check on CurrentReport guards every later
            // Children access. The selected item must be a DatasetViewState, and the Executed
            // handler's as-cast depends on that.
            e.CanExecute = CurrentReport != null && CurrentReport.Children.Count > 0 && CurrentReport.Children.SelectedItem != null && CurrentReport.Children.SelectedItem is DatasetViewState && !Secure.IsTrialExpired;
        }

        private void SelectLikeChannelsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The as-cast yields a DatasetViewState here because the matching CanExecute handler
            // requires SelectedItem to be one.
            var item = CurrentReport.Children.SelectedItem as DatasetViewState;
            // The selected item is skipped and the other selections are kept. Only views with the
            // same sensor unit type and channel index are added.
            foreach (DatasetViewState childViewState in CurrentReport.Children.OfType<DatasetViewState>().Where(d => d != item && d.ViewBaseUnit.Type == item.ViewBaseUnit.Type && d.ChannelIndex == item.ChannelIndex))
                childViewState.IsSelected = true;
        }

        private void ManageMathChannelsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Math channels need a report with at least one child that is neither locked nor
            // read-only; a locked report with three children stays disabled.
            e.CanExecute = CurrentReport != null && CurrentReport.Children.Count > 0 && CurrentReport.IsLocked == false && CurrentReport.IsReadOnly == false && !Secure.IsTrialExpired;
        }

        private void ManageMathChannelsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MathChannelProperties exprWndw = new MathChannelProperties(CurrentReport);
            // Setting Owner ties the modal editor to the main window, and ShowDialog blocks until
            // the editor closes.
            exprWndw.Owner = this;
            bool? result = exprWndw.ShowDialog();
        }

        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is enabled only when the report has unsaved changes, the user may save or print
            // datasets, and no child is an RSSIViewState.
            e.CanExecute = (CurrentReport != null && Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets) && CurrentReport.Modified && !CurrentReport.Children.Any(rssi => rssi is RSSIViewState));
        }

        private void SaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike Save, SaveAs does not need unsaved changes, but the report must not be
            // read-only.
            e.CanExecute = (CurrentReport != null && !CurrentReport.IsReadOnly && Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets) && !CurrentReport.Children.Any(rssi => rssi is RSSIViewState));
        }

        private void GenericReportCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentReport != null && !Secure.IsTrialExpired;
        }

        private void PrintCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentReport != null && Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets) && !CurrentReport.IsReadOnly && !Secure.IsTrialExpired;
        }

        /// <summary>
        /// Each helper overwrites e.CanExecute, so its result is copied into a local before the
        /// next call. For example, custom false, quick true and realtime false give true while the
        /// trial is active. Custom start calls quick start itself, so custom can be true only when
        /// quick is also true.
        /// </summary>
        private void StartCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            CustomStartCommand_CanExecute(sender, e);
            var custom = e.CanExecute;

            QuickStartCommand_CanExecute(sender, e);
            var quick = e.CanExecute;

            RealtimeStartCommand_CanExecute(sender, e);
            var realtime = e.CanExecute;

            e.CanExecute = (custom || quick || realtime) && !Secure.IsTrialExpired;
            e.Handled = true;
        }

        private void CustomStartCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A device whose ReadingRate is null counts as 0 seconds, so any selected device with
            // no positive rate disables custom start even when quick start would allow it.
            var selected = lstDevices.SelectedItems.Cast<Device>().ToList();

            QuickStartCommand_CanExecute(sender, e);
            e.CanExecute = e.CanExecute && selected.All(d => (d.ReadingRate?.Seconds ?? 0) > 0);
            e.Handled = true;
        }

        private void QuickStartCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IList<Device> list = lstDevices.SelectedItems.Cast<Device>().ToList();
            // Counts selected devices whose stream hardware name matches the live battery
            // constant; a device with a null Stream counts as not live.
            var liveCount = list.Count(m => m.Stream == null ? false : m.Stream.HardwareName.Equals(Constants.LiveBatteryStreamHardwareName));

            // The selection must be all live devices or none of them: with 3 devices selected and
            // 1 live, liveCount is neither 0 nor 3, so the command is disabled. Every selected
            // device must also be ready, not running, armed or reading in realtime, and owned by
            // this client (IsMine).
            e.CanExecute = list.Count > 0 && ((Secure.CurrentUserHasPermission(UserPermissions.StartStopDevice) && !Secure.IsTrialExpired) && (liveCount == 0 || liveCount == list.Count)) &&
                list.All(d => d.IsReady && !d.IsRunning && !d.IsArmed && d.IsMine() && !(d.IsRealtimeReading));
            e.Handled = true;
        }

        private void BatchStartCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            CustomStartCommand_CanExecute(sender, e);
            // Batch start adds one rule to custom start: no selected device may be a MiWiDevice.
            e.CanExecute = e.CanExecute && (lstDevices.SelectedItems.Cast<Device>().All(d => !(d is MiWiDevice)) && !Secure.IsTrialExpired);
        }

        private void RealtimeStartCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IList<Device> list = lstDevices.SelectedItems.Cast<Device>().ToList();
            var liveCount = list.Count(m => m.Stream == null ? false : m.Stream.HardwareName.Equals(Constants.LiveBatteryStreamHardwareName));

            // Every device must be ready, support realtime and not already be reading in realtime,
            // and the live-battery all-or-none rule applies as in quick start. A wireless device
            // must also be owned and idle. A wired device that is running or armed may join only
            // if it does not require a stop on download, its rate is at least 2 seconds and wrap
            // is off, so a running wired device at 1 second is refused.
            e.CanExecute = list.Count > 0 && (Secure.CurrentUserHasPermission(UserPermissions.Realtime) && !Secure.IsTrialExpired) &&
                (liveCount == 0 || liveCount == list.Count) && list.All(d => d.IsReady && d.Features.RealTime.SupportsRealTime && !(d.IsRealtimeReading) &&
                (!(d.Features.IsWireless) || (d.IsMine() && !d.IsRunning && !d.IsArmed)) &&
                (!(d.IsRunning || d.IsArmed) || (!d.Features.RequiresStopOnDownload && (d.ReadingRate?.Seconds ?? 0) >= 2 && !d.IsWrapEnabled)));
            e.Handled = true;
        }

        private void StopCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Device> deviceList = lstDevices.SelectedItems.Cast<Device>();
            // Uses Any rather than All, so one stoppable device in the selection enables Stop.
            // Because && binds tighter than ||, a running or armed device must not be busy, but a
            // device reading in realtime qualifies even while busy; it must still be connected and
            // owned.
            e.CanExecute = deviceList.Count() > 0 && Secure.CurrentUserHasPermission(UserPermissions.StartStopDevice) && deviceList.Any(d => d.COMConnected && d.IsMine() && ((d.IsRunning || d.IsArmed) && !d.IsBusy || d.IsRealtimeReading));
            e.Handled = true;
        }

        private void DownloadCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Device> deviceList = lstDevices.SelectedItems.Cast<Device>();
            // Also uses Any: at least one device must be ready, hold data, not be reading in
            // realtime, have a positive rate and be owned. If that device is running or armed, it
            // additionally needs a pushbutton, must not require a stop on download, needs a rate
            // of at least 2 seconds and must have wrap disabled.
            e.CanExecute = deviceList.Count() > 0 && (Secure.CurrentUserHasPermission(UserPermissions.DownloadData) && !Secure.IsTrialExpired) &&
                deviceList.Any(d => d.IsReady && d.HasData && !d.IsRealtimeReading &&
                (d.ReadingRate?.Seconds ?? 0) > 0 && d.IsMine() &&
                (!(d.IsRunning || d.IsArmed) || (d.Features.PushbuttonType != Device.DevicePushbuttonType.NotAvailable && !d.Features.RequiresStopOnDownload && (d.ReadingRate?.Seconds ?? 0) >= 2 && !d.IsWrapEnabled)));
            e.Handled = true;
        }
    }
}
