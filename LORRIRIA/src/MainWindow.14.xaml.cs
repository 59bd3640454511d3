/*
 * Main ribbon window logic that restores saved window state, layout and recent datasets at
 * startup, registers for device, plug-and-play, settings and culture events, and keeps the device
 * list current. A one-second dispatcher timer drops wireless devices that have not been heard from
 * within the configured number of minutes and refreshes running devices shortly after their stop
 * date passes. Startup state flows through Properties.Settings.Default and files under
 * Preferences.PrefDir. The open reports, current report and status text are reachable through
 * static helpers that look up Application.Current.MainWindow.
 */
namespace LORRIRIA
{
    using ActiproSoftware.Products.Docking;
    using ActiproSoftware.Windows.Controls.Bars;
    using ActiproSoftware.Windows.Controls.Docking;
    using ActiproSoftware.Windows.Controls.Docking.Serialization;
    using ActiproSoftware.Windows.Controls.Ribbon;
    using VelleNix;
    using VelleNix.Communications;
    using LORRIRIA.DirectoryClasses;
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Helper_Classes.DataGridConfiguration;
    using LORRIRIA.PrivateLabel;
    using LORRIRIA.Reports;
    using LORRIRIA.Reports.Graph;
    using LORRIRIA.Reports.Grid;
    using LORRIRIA.Security;
    using LORRIRIA.Settings;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Shell;
    using System.Windows.Threading;
    using Windows = System.Windows;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region Properties

        /// <summary>
        /// Gets the MTErrors view model associated with this main window.
        /// </summary>
        /// <returns>Returns the MTErrorsVM for this main window.</returns>
        public MTErrorsVM ErrorsVM
        {
            get { return this._errors; }
        }

        /// <summary>
        /// Gets the cloud devices that need attention.
        /// </summary>
        public IEnumerable<string> CloudDevices
        {
            // Backed by a dependency property so XAML bindings see changes; the CLR wrapper only
            // forwards to GetValue and SetValue.
            get { return (IEnumerable<string>)GetValue(CloudDevicesProperty); }
            set { SetValue(CloudDevicesProperty, value); }
        }

        /// <summary>
        /// Gets the title suffix.
        /// </summary>
        public string TitleSuffix
        {
            get { return (string)GetValue(TitleSuffixProperty); }
            set { SetValue(TitleSuffixProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the device list is locked.
        /// </summary>
        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        /// <summary>
        /// Gets an enumerable collection of all opened reports.
        /// </summary>
        public static IEnumerable<MTReport> OpenReports
        {
            get
            {
                // The cast yields null while no MainWindow is the application's main window, for
                // example during startup or shutdown.
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;

                if (mainWindow == null)
                {
                    // An empty array lets callers enumerate without a null check.
                    return new MTReport[0];
                }

                // The query is lazy: the documents are read when the result is enumerated, not
                // when this getter runs, so a caller that holds the result sees documents opened
                // or closed later.
                return mainWindow.dockSite.Documents.OfType<ReportWindow>().Select(a => a.ReportItem);
            }
        }

        /// <summary>
        /// Gets or sets the current report.
        /// </summary>
        public MTReport CurrentReport
        {
            get { return (MTReport)GetValue(CurrentReportProperty); }
            set { SetValue(CurrentReportProperty, value); }
        }

        private static void OnCurrentReportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainWindow w = (MainWindow)d;

            // DocumentName is cleared only for null; a non-null report does not set it here.
            if (e.NewValue == null)
            {
                w.DocumentName = string.Empty;
            }

            MTReport item = e.NewValue as MTReport;
            // graph stays null when the new report is not an MTGraph or is null.
            MTGraph graph = item as MTGraph;

            // Open management dialogs are found by the type of their DataContext, so each is
            // rebound to the new report below instead of keeping the old one.
            ItemManagementDialog dlg = Application.Current.Windows.OfType<ItemManagementDialog>().FirstOrDefault(a => a.DataContext is ValueLinePropertiesVM);
            ItemManagementDialog timeMarkerDlg = Application.Current.Windows.OfType<ItemManagementDialog>().FirstOrDefault(a => a.DataContext is TimeMarkerCollectionManagementVM);

            if (graph != null)
            {
                // The axis grid is rebuilt whenever a graph becomes the current report.
                graph.ForceRefreshAxisGrid();
            }

            if (dlg != null)
            {
                // The value line dialog always gets a new view model, with a null graph when the
                // new report is not a graph.
                dlg.DataContext = new ValueLinePropertiesVM(graph);
            }

            if (timeMarkerDlg != null)
            {
                timeMarkerDlg.DataContext = new TimeMarkerCollectionManagementVM(item);
            }
        }

        private string StatusText
        {
            get { return (string)GetValue(StatusTextProperty); }
            set { SetValue(StatusTextProperty, value); }
        }

        internal static void WriteStatus(string status)
        {
            // Static entry point so code without a window reference can update the status bar; it
            // does nothing when the main window is not a MainWindow.
            MainWindow mw = Application.Current.MainWindow as MainWindow;

            if (mw != null)
            {
                mw.UpdateUIStatus(status);
            }
        }

        /// <summary>
        /// Gets a value indicating whether advanced mode should be enabled.
        /// </summary>
        public bool IsAdvancedModeEnabled
        {
            get
            {
                return (bool)GetValue(IsAdvancedModeEnabledProperty);
            }

            set
            {
                this.SetValue(IsAdvancedModeEnabledProperty, value);

                // Helpers.IsAdvancedModeEnabled is updated only when this CLR setter runs; a
                // binding or SetValue call that writes the dependency property directly does not
                // reach this line.
                Helpers.IsAdvancedModeEnabled = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether tech support mode should be enabled.
        /// </summary>
        public bool IsTechSupportModeEnabled
        {
            get
            {
                return (bool)GetValue(IsTechSupportModeEnabledProperty);
            }

            set
            {
                this.SetValue(IsTechSupportModeEnabledProperty, value);

                // Same as the advanced mode setter: only writes through this setter reach
                // Helpers.IsTechSupportModeEnabled.
                Helpers.IsTechSupportModeEnabled = value;
            }
        }

        /// <summary>
        /// This property is only used for debugging release builds.
        /// </summary>
        /// <remarks>Refer to surface settings if this property is removed.</remarks>
        public bool IsProductionBuild
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether institute serial number can be set.
        /// </summary>
        public bool IsSerialSetModeEnabled
        {
            get { return (bool)GetValue(IsSerialSetModeEnabledProperty); }
            set { SetValue(IsSerialSetModeEnabledProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether device list should filter out miwi mines.
        /// </summary>
        public bool FilterMiWiMine
        {
            get { return (bool)GetValue(FilterMiWiMineProperty); }
            set { SetValue(FilterMiWiMineProperty, value); }
        }

        /// <summary>
        /// Called when the FilterMiWiMine property was changed.
        /// </summary>
        public static void FilterMiWiMineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as MainWindow).RefreshDeviceView();
            // The device view is refreshed first and the new value is then stored in the user
            // settings, so the filter choice is kept for the next run.
            Properties.Settings.Default.FilterMiWiMine = (bool)e.NewValue;
        }
        #endregion

        internal event EventHandler Logout;

        private void IntializeOfflineTimeoutTimer()
        {
            // The timer is created on this window's Dispatcher, so the Elapsed handler runs on the
            // UI thread once every 1000 ms and can touch Devices directly.
            _offlineLoggerTimeoutTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(1000), DispatcherPriority.Normal, _offlineLoggerTimeoutTimer_Elapsed, Dispatcher);
            _offlineLoggerTimeoutTimer.Start();
        }

        private void _offlineLoggerTimeoutTimer_Elapsed(object sender, EventArgs e)
        {
            // With the timeout disabled, both the offline check and the stop-date refresh are
            // skipped for this tick.
            if (!Properties.Settings.Default.WirelessOfflineTimeoutEnabled)
            {
                return;
            }

            int offlineTimeout = Properties.Settings.Default.WirelessOfflineTimeoutMinutes;

            KeyValuePair<MiWiDevice, DateTime>[] arTimeouts;

            lock (this._offlineTimeoutDictionary)
            {
                // The dictionary is copied to an array first because RemoveOffline removes entries
                // from the dictionary while the loop runs.
                arTimeouts = this._offlineTimeoutDictionary.ToArray();

                for (int i = 0; i < arTimeouts.Length; i++)
                {
                    KeyValuePair<MiWiDevice, DateTime> pair = arTimeouts[i];

                    // Values are compared against DateTime.UtcNow, so stored times must be UTC;
                    // with a timeout of 5 minutes, a device last stamped 6 minutes ago is removed
                    // and one stamped 4 minutes ago is kept.
                    if ((DateTime.UtcNow - pair.Value).TotalMinutes > offlineTimeout)
                    {
                        this.RemoveOffline(pair.Key);
                    }
                }
            }

            // to ensure that the user have the correct logged time.
            // this loops through the queue to check each devices
            lock (this.offlineTimeoutLock)
            {
                // A device is due once its stop date plus one second has passed; a stop date of
                // 12:00:00 is refreshed on the first tick after 12:00:01, then leaves the list so
                // it refreshes only once.
                var refreshStopDateDev = lstStopDateDevices.Where(a => (a.StopDate.ToUniversalTime()).AddSeconds(1) < DateTime.UtcNow).ToArray();
                for (int i = 0; i < refreshStopDateDev.Length; i++)
                {
                    var dev = refreshStopDateDev[i];
                    dev.RefreshAsync();
                    lstStopDateDevices.Remove(dev);
                }

                // Running devices whose stop date is still ahead are queued once; the Contains
                // check keeps a device from being added twice across ticks.
                foreach (var dev in Devices.Where(d => d.IsRunning && (d.StopDate.ToUniversalTime()) >= DateTime.UtcNow && !lstStopDateDevices.Contains(d)))
                {
                    lstStopDateDevices.Add(dev);
                }
            }
        }

        private void RemoveOffline(MiWiDevice d)
        {
            // The hash code is logged with the serial number so separate instances sharing a
            // serial can be told apart.
            DebugOut.WriteLine("Mtwnd", "Disposing of device: {0}, {1}", d.SerialNumber, d.GetHashCode());

            // The only shown caller runs this while holding the lock on _offlineTimeoutDictionary.
            this._offlineTimeoutDictionary.Remove(d);

            this.Devices.Remove(d);
            // Events are unsubscribed after the device leaves the list so the window stops
            // handling updates from it.
            this.UnsubscribeDeviceEvents(d);
        }

        private void window_Initialized(object sender, EventArgs e)
        {
            Secure.TrialCheckInitialized += new EventHandler(Secure_TrialCheckInitialized);

            // Set window state for size/state loading
            this.WindowState = Properties.Settings.Default.WindowState;

            // Saved size is applied only in the Normal state; a saved height of 400 becomes 600
            // and a width of 700 becomes 800.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Set window size to be at least a minimum size
                this.Height = Math.Max(600, Properties.Settings.Default.WindowHeight);
                this.Width = Math.Max(800, Properties.Settings.Default.WindowWidth);
            }
            
            // Internal network settings, keeping this here if employee wants to change settings
            if (Helpers.IsNetworkInternal)
            {
                // Default mail settings are written only when the SMTP host is empty or one of two
                // placeholder names, so values a user has entered are not overwritten.
                if (string.IsNullOrEmpty(Properties.Settings.Default.SMTPName) || Properties.Settings.Default.SMTPName.Equals("localhost") || Properties.Settings.Default.SMTPName.Equals("REPURPOSE USER"))
                {
                    Properties.Settings.Default.EmailConfigType = 1;
                    Properties.Settings.Default.ExchangeURL = "https://mail.company.example/";
                    Properties.Settings.Default.SMTPName = "smtp-int.company.example";
                    Properties.Settings.Default.SMTPPort = 25;
                    Properties.Settings.Default.SMTPSecurity = true;
                    Properties.Settings.Default.SMTPUsername = "programs@company.example";
                    Properties.Settings.Default.SMTPPassword = "<SMTP_PASSWORD>";
                    Properties.Settings.Default.PassE = false;
                    Properties.Settings.Default.MailFrom = "programs@company.example";
                    // Save persists the defaults so this block is skipped on the next start.
                    Properties.Settings.Default.Save();
                }
            }

            // Every initialized device passes through Device_DeviceInitialized, which rejects
            // unsupported models.
            Device.DeviceInitialized += new DeviceInitializedEventHandler(this.Device_DeviceInitialized);

            // Register for plug and play events
            CommManager.InterfaceRemoved += new DeviceProviderChangedDelegate(this.CommManager_InterfaceRemoved);
            CommManager.InterfaceAttached += new DeviceProviderChangedDelegate(this.CommManager_InterfaceAttached);
            CommManager.ExceptionThrown += new IDeviceProviderExceptionEventHandler(this.CommManager_ExceptionThrown);

            // Same conversion as in Default_PropertyChanged, which keeps this interval current
            // when the setting changes later.
            MiWiManager.DefaultWirelessUpdateInterval = MiWiDevice.ConvertUpdatePercentageToSeconds(Properties.Settings.Default.WirelessUpdateRatePercentage);

            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LocalizeDictionary_PropertyChanged);

            this.errorDlg.DataContext = this.ErrorsVM;
            this.DirViewTree.Activated += new RoutedEventHandler(ViewTree_Activated);
            this.DirViewTree.ExplorerDragImport += new ExplorerDragImportEventHandler(DatasetViewTree_ExplorerDragImport);

            // Setting the window as its own DataContext lets XAML bind directly to the dependency
            // properties declared here.
            this.DataContext = this;

            DragAdornerManager.ViewLayer = Content as UIElement;

            // The preference folder is created before the layout and recent-dataset files are read
            // from it.
            if (!Directory.Exists(Preferences.PrefDir))
            {
                Directory.CreateDirectory(Preferences.PrefDir);
            }

            if (File.Exists(Preferences.PrefDir + "WindowsLayout.xml"))
            {
                try
                {
                    DockSiteLayoutSerializer dockSiteLayoutSerializer = new DockSiteLayoutSerializer();
                    // A missing or unreadable layout file leaves the dock site in its XAML-defined
                    // layout; the exception is swallowed.
                    dockSiteLayoutSerializer.LoadFromFile(Preferences.PrefDir + @"WindowsLayout.xml", dockSite);
                }
                catch
                {
                }
            }

            if (File.Exists(Preferences.PrefDir + "recentDatasets.txt"))
            {
                try
                {
                    // The jump list is rebuilt only after the recent list loads; if deserializing
                    // throws, UpdateJumpList is skipped and startup continues.
                    recentDocManager.Deserialize(File.ReadAllText(Preferences.PrefDir + "recentDatasets.txt"));
                    UpdateJumpList();
                }
                catch
                {
                }
            }

            IntializeOfflineTimeoutTimer();

            // Settings changes are watched so the wireless update interval follows
            // WirelessUpdateRatePercentage without a restart.
            Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);

            if (!PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService)
            {
                // Columns are matched by their header resource key rather than the displayed text,
                // so the match holds in any language.
                var colCloudStatus = lstDevices.Columns.FirstOrDefault(a => string.Equals(DataGridColumnHeaderResource.GetHeaderResource(a), Properties.ActiproDataGridRes.CloudStatusValueKey));
                if (colCloudStatus != null)
                {
                    lstDevices.Columns.Remove(colCloudStatus);
                }
            }

            if (Preferences.EmailTestSettings.IsAutoTestEnabled)
            {
                Email.EmailSettingsTestTimer.Start();
            }
        }

        private void LocalizeDictionary_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Culture"))
            {
                if (ribbon.IsMinimized)
                {
                    // The screen tip text depends on the ribbon state: minimized shows the "down"
                    // texts, otherwise the "up" texts.
                    btnRibbonToggle.ScreenTipHeader = LORRIRIA.Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationDownHeader;
                    btnRibbonToggle.ScreenTipDescription = LORRIRIA.Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationDownDescription;
                }
                else
                {
                    btnRibbonToggle.ScreenTipHeader = LORRIRIA.Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationUpHeader;
                    btnRibbonToggle.ScreenTipDescription = LORRIRIA.Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationUpDescription;
                }

                // Clearing the binding and setting the same binding again makes the time text be
                // evaluated again under the new culture.
                Binding timeBinding = txtTime.GetBindingExpression(TextBlock.TextProperty).ParentBinding;
                BindingOperations.ClearBinding(txtTime, TextBlock.TextProperty);
                txtTime.SetBinding(TextBlock.TextProperty, timeBinding);

                // Refresh filters in search preferences when switching languages
                bool displayAttributes = false;
                // The value is set to false and then true so the property really changes, making
                // the search combos rebuild their filter entries with the new language.
                comboDevSearchPref.UseDisplayAttributes = comboDatasetSearchPref.UseDisplayAttributes = comboReportSearchPref.UseDisplayAttributes = displayAttributes;

                displayAttributes = true;
                comboDevSearchPref.UseDisplayAttributes = comboDatasetSearchPref.UseDisplayAttributes = comboReportSearchPref.UseDisplayAttributes = displayAttributes;
            }
        }

        /// <summary>
        /// Sets the localized header texts of the switcher.
        /// </summary>
        private void Switcher_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // The switcher's tab panel is found by its template part name; if it is not a Grid,
            // the header texts are left as they are.
            if (dockSite.Switcher.Template.FindName("PART_TabPanel", dockSite.Switcher) is Grid panel)
            {
                var textBlocks = panel.Children.OfType<TextBlock>();
                // Both headers are needed, so a panel with fewer than two TextBlocks is left
                // untouched.
                if (textBlocks.Count() < 2)
                {
                    return;
                }

                // The first TextBlock gets the tool windows header and the second the documents
                // header.
                textBlocks.First().Text = LORRIRIA.Properties.ActiproDockingRes.UIStandardSwitcherToolWindowsText;
                textBlocks.Skip(1).First().Text = LORRIRIA.Properties.ActiproDockingRes.UIStandardSwitcherDocumentsText;
            }
        }

        private void Secure_TrialCheckInitialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls to this method are removed by the compiler unless the SECURE symbol is defined.
        /// </summary>
        [Conditional("SECURE")]
        private void CheckSecureTrial()
        {
            // Invoke runs the assignment synchronously on the UI thread, so a caller on another
            // thread waits until IsTrialOver is set.
            this.Dispatcher.Invoke((Action)(() =>
            {
                this.IsTrialOver = false;
            }));
        }

        private void Device_DeviceInitialized(Device device)
        {
            // Because of short-circuit evaluation, labeling is applied only to models in the
            // supported list; a device fails if its model is missing or ApplyDeviceLabeling
            // returns false.
            if (!PrivateLabel.PrivateLabel.LabelingInformation.SupportedDevices.Contains(device.ModelInformation.Model) || !PrivateLabel.PrivateLabel.LabelingInformation.ApplyDeviceLabeling(device))
            {
                // The message is built from the device's full name and the model information
                // travels with the exception.
                throw new DeviceNotSupportedException(string.Format(Properties.ExceptionsRes.DeviceNotSupportedFormat, device.FullName), device.ModelInformation);
            }
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the wireless update rate is handled; every other setting change is ignored
            // here.
            if (e.PropertyName == "WirelessUpdateRatePercentage")
            {
                MiWiManager.DefaultWirelessUpdateInterval = MiWiDevice.ConvertUpdatePercentageToSeconds(Properties.Settings.Default.WirelessUpdateRatePercentage);
            }
        }
    }
}
