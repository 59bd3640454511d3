using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.ServiceModel;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using VelleNix.Communications;

using PRIRONOR = LORRIRIA.Properties;
using LORRIRIA.Cloud;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.FileFormat;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using LORRIRIA.Helper_Classes;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    {
        #region Properties
        public DirectoriesViewModel DirectoryVM { get { return _directoryVM; } }

        public MTErrorsVM ErrorsVM { get { return _errors; } }

        private ObservableCollection<ICOMStreamProvider> Providers { get; } = new ObservableCollection<ICOMStreamProvider>();

        public IEnumerable<String> CloudDevices { get { return (IEnumerable<String>)GetValue(CloudDevicesProperty); } set { SetValue(CloudDevicesProperty, value); } }
        public string TitleSuffix
        {
            get { return (string)GetValue(TitleSuffixProperty); }
            set { SetValue(TitleSuffixProperty, value); }
        }
        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }
        public static IEnumerable<MTReport> OpenReports
        {
            get
            {
                var main = (Application.Current.MainWindow as MainWindow);
                if (main == null) return new MTReport[] { };
                return main.dockSite.Documents.OfType<ReportWindow>().Select(r => r.ReportItem);
            }
        }

        public MTReport CurrentReport
        {
            get { return (MTReport)GetValue(CurrentReportProperty); }
            set { SetValue(CurrentReportProperty, value); }    
        }
        private static void OnCurrentReportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           var window = (MainWindow)d;
            if (e.NewValue == null)
            {
                window.DocumentName = string.Empty;
            }
            var report = e.NewValue as MTReport;
            var graph = report as Reports.Graph.MTGraph;
            var valueLinesDialog = Application.Current.Windows.OfType<ItemManagementDialog>().FirstOrDefault(sdialog => sdialog.DataContext is Reports.Graph.ValueLinePropertiesVM);
            var timeMarkersDialog = Application.Current.Windows.OfType<ItemManagementDialog>().FirstOrDefault(sdialog => sdialog.DataContext is Reports.TimeMarkerCollectionManagementVM);
            if(graph !=null)
            {
                graph.ForceRefreshAxisGrid();
            }
            if(valueLinesDialog != null)
            {
                valueLinesDialog.DataContext = new Reports.Graph.ValueLinePropertiesVM(graph);
            }
            if(timeMarkersDialog != null)
            {
                timeMarkersDialog.DataContext = new Reports.TimeMarkerCollectionManagementVM(report);
            }

        }

        string StatusText
        {
            get { return (string)GetValue(StatusTextProperty); }
            set { SetValue(StatusTextProperty, value); }
        }
        internal static void WriteStatus(string status)
        {
            if ((Application.Current.MainWindow as MainWindow) is MainWindow instance)
            {
                instance.UpdateUIStatus(status);
            }
        }

        public bool IsAdvancedModeEnabled
        {
            get { return (bool)GetValue(IsAdvancedModeEnabledProperty); }
            set { SetValue(IsAdvancedModeEnabledProperty, value); Helpers.IsAdvancedModeEnabled = value; }
        }

        public bool IsTechSupportModeEnabled
        {
            get { return (bool)GetValue(IsTechSupportModeEnabledProperty); }
            set { SetValue(IsTechSupportModeEnabledProperty, value); Helpers.IsTechSupportModeEnabled = value; }
        }

        public bool IsProductionBuild
        {
            get
            {
#if PRODUCTION
            return true;
#else
                return false;
#endif
            }
        }


        public bool IsSerialSetModeEnabled
        {
            get { return (bool)GetValue(IsSerialSetModeEnabledProperty); }
            set { SetValue(IsSerialSetModeEnabledProperty, value); }
        }

        public bool FilterMiWiMine
        {
            get { return (bool)GetValue(FilterMiWiMineProperty); }
            set { SetValue(FilterMiWiMineProperty, value); }
        }

        public static void FilterMiWiMineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as MainWindow).RefreshDeviceView();
            Properties.Settings.Default.FilterMiWiMine = (bool)e.NewValue;
        }

        internal event EventHandler Logout;
        #endregion

        #region Device Timeout Logic

        /// <summary>
        /// Initializes the timer that governs our offline wireless logging. It allows us to wait for some time
        /// for wireless devices to start at which point we consider them removed.
        /// </summary>
        private void IntializeOfflineTimeoutTimer()
        {
            this._offlineLoggerTimeoutTimer = new DispatcherTimer(
                TimeSpan.FromMilliseconds(1000),
                DispatcherPriority.Normal,
                _offlineLoggerTimeoutTimer_Elapsed,
                Dispatcher);
            this._offlineLoggerTimeoutTimer.Start();
        }

        /// <summary>
        /// Event handler for timer that will decide whether to remove the specified wireless device from it's list
        /// After the time, period specified in Properties.Settings.Default.WirelessOfflineTimeoutMinutes
        /// </summary>
        private void _offlineLoggerTimeoutTimer_Elapsed(object sender, EventArgs e)
        {
            if(!Properties.Settings.Default.WirelessOfflineTimeoutEnabled)
            {
                return;
            }

            int offlineTimeoutMin = Properties.Settings.Default.WirelessOfflineTimeoutMinutes;

            // Obtains a copy of the collection so that we don't waste time locking on the main collection.
            // We only lock long enough to ensure that the modifications to the offline timeout dictionary are complete.
            var temp = this._offlineTimeoutDictionary;
            lock (temp)
            {
                var arrayOfflineTimeoutDictionary = this._offlineTimeoutDictionary.ToArray();
                for (int i = 0; i < arrayOfflineTimeoutDictionary.Length; i++)
                {
                    var pair = arrayOfflineTimeoutDictionary[i];
                    // Removes device in the collection
                    if ((DateTime.UtcNow - pair.Value).TotalMinutes > offlineTimeoutMin)
                    {
                        this.RemoveOffline((pair.Key));
                    }
                }
            }

            lock (this.offlineTimeoutLock)
            {
                Device[] stopedDeviceArray = this.lstStopDateDevices.Where(a =>
                {
                    DateTime stopTime = a.StopDate;
                    stopTime = stopTime.ToUniversalTime();
                    return stopTime.AddSeconds(1) < DateTime.UtcNow;
                }).ToArray();
                for (int i = 0; i < stopedDeviceArray.Length; i++)
                {
                    var d = stopedDeviceArray[i];

                    //We must refresh the device before we fire this event. Just like the rest of the wireless devices.
                    d.RefreshAsync();
                    //This device has been refreshed, we no longer need to check on it.
                    this.lstStopDateDevices.Remove(d);
                }

                // Add devices that are most likely stoped but hasn't been reified yet. We need to watch them until reification
                // So that we can pass along the AfterStoped event.
                var stopDateDevices = this.Devices.Where(d =>
                {
                    if (d.IsRunning)
                    {
                        var stopTime = d.StopDate;

                        //If the stop time is less than the current date then the device is stopped.
                        if (stopTime.ToUniversalTime() >= DateTime.UtcNow)
                        {
                            //We aren't checking on this device yet.
                            return !this.lstStopDateDevices.Contains(d);
                        }
                    }
                    return false;
                });

                //Adds the device we want to check on this later
                foreach (var d in stopDateDevices)
                {
                    this.lstStopDateDevices.Add(d);
                }
            }
        }

        /// <summary>
        /// Remove a miwi device that hasn't got go online in time.
        /// </summary>
        /// <param name="d"></param>
        private void RemoveOffline(MiWiDevice d)
        {
            DebugOut.WriteLine(LocalRes.DebugOutputType.CommDll, "S/N:{0} H:{1}", d.SerialNumber, d.GetHashCode());
            this._offlineTimeoutDictionary.Remove(d);
            this.Devices.Remove(d);
            UnsubscribeDeviceEvents(d);
        }

        #endregion Device Timeout Logic

        #region Event Handlers

        private void window_Initialized(object sender, EventArgs e)
        {
            Secure.TrialCheckInitialized += Secure_TrialCheckInitialized;

            // Load window positon and size
            this.WindowState = (WindowState)Properties.Settings.Default.WindowState;
            if (this.WindowState == WindowState.Normal)
            {
                this.Height = Math.Max(600, Properties.Settings.Default.WindowHeight);
                this.Width = Math.Max(800, Properties.Settings.Default.WindowWidth);
            }

            //Sets the email configurations if on network
            if (Helpers.IsNetworkInternal)
            {
                if (string.IsNullOrEmpty(Properties.Settings.Default.SMTPName)
                    || Properties.Settings.Default.SMTPName.Equals("MAILSERVER.INTERNAL.EXAMPLE")
                    || Properties.Settings.Default.SMTPName.Equals("0.0.0.0"))
                {
                    Properties.Settings.Default.EmailConfigType = (int)EmailConfigType.Exchange; //increment email config type from manual to auto
                    Properties.Settings.Default.ExchangeURL = "https://mailserver.internal.example/EWS/Exchange.asmx";
                    Properties.Settings.Default.SMTPName = "MailServer.Internal.Example";
                    Properties.Settings.Default.SMTPPort = 25;
                    Properties.Settings.Default.SMTPSecurity = true;
                    Properties.Settings.Default.SMTPUsername = "it@company.example";
                    Properties.Settings.Default.SMTPPassword = "<SMTP_PASSWORD>";
                    Properties.Settings.Default.PassE = false;
                    Properties.Settings.Default.MailFrom = "it@company.example";
                    Properties.Settings.Default.Save();
                }
            }

            // Device initialized event for finalizing device labelings
            Device.DeviceInitialized += Device_DeviceInitialized;

            // Hook communication events
            CommManager.InterfaceRemoved += CommManager_InterfaceRemoved;
            CommManager.InterfaceAttached += CommManager_InterfaceAttached;
            CommManager.ExceptionThrown += CommManager_ExceptionThrown;

            // Apply the wireless update rate
            VelleNix.Communications.MiWiManager.DefaultWirelessUpdateInterval = MiWiDevice.ConvertUpdatePercentageToSeconds(Properties.Settings.Default.WirelessUpdateRatePercentage);

            //Refresh the values on the directory trees when the language is changed.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged += LocalizeDictionary_PropertyChanged;

            //Pass the MTErrorsVM to the ErrorDailog so we can bind the Dialog to it's properties
            errorDlg.DataContext = ErrorsVM;
            errorDlg.CommandBindings.AddRange(ErrorsVM.CommandBindings);

            //Hook onto the datasettree item activated event
            DirViewTree.Activated += ViewTree_Activated;
            DirViewTree.ExplorerDragImport += DatasetViewTree_ExplorerDragImport;
            DirViewTree.Tree.SelectedItemChanged += folderTree_SelectedItemChanged;

            //Bind the Directory Context Menu to this window
            DataContext = this;

            DragAdornerManager.ViewLayer = this.Content as UIElement;

            // Create App data directory if it does not exist (happens in data folder)
            if (!Directory.Exists(Preferences.PrefDir))
                Directory.CreateDirectory(Preferences.PrefDir);

            // ActiproSoftware Docking Layout persistance
            if (File.Exists(Preferences.PrefDir + gb.A(1023732628)))
            {
                try
                {
                    new ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteLayoutSerializer().LoadFromFile(Preferences.PrefDir + gb.A(1023732628), dockSite);
                }
                // Probably the layout file is old or malformed
                catch { }
            }

            // Recent Report files persistance
            if (File.Exists(Preferences.PrefDir + gb.A(1023732612)))
            {
                try
                {
                    recentDocManager.Deserialize(File.ReadAllText(Preferences.PrefDir + gb.A(1023732612)));
                    UpdateJumpList();
                }
                // Probably the state file is old or malformed
                catch { }
            }

            IntializeOfflineTimeoutTimer();

            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;

            // Remove the remotecc column from the device list if this product doesnt have the cloud service.
            if (!PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService)
            {
                DataGridColumn colToRemove = this.lstDevices.Columns.FirstOrDefault(a => string.Equals(DataGridColumnHeaderResource.GetHeaderResource(a), LocalRes.TableColumnHeaders.RemoteCC));
                if (colToRemove != null)
                {
                    this.lstDevices.Columns.Remove(colToRemove);
                }
            }
            if(Preferences.EmailTestSettings.IsAutoTestEnabled)
            {
                LORRIRIA.Email.EmailSettingsTestTimer.Start();
            }
        }

        private void LocalizeDictionary_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Language"))
            {
                if (this.ribbon.IsMinimized)
                {
                    this.btnRibbonToggle.ScreenTipHeader = Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationDownHeader;
                    this.btnRibbonToggle.ScreenTipDescription = Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationDownDescription;
                }
                else
                {
                    this.btnRibbonToggle.ScreenTipHeader = Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationUpHeader;
                    this.btnRibbonToggle.ScreenTipDescription = Properties.ActiproRibbonRes.UIScreenTipToggleMinimizationUpDescription;
                }

                //Changed Text to Local Time directly binds to DeviceManagerCulture. After change to that culture for the
                // LocalizationDictionary need to clear then set the binding.
                var textBlockBinding = txtTime.GetBindingExpression(System.Windows.Controls.TextBlock.TextProperty).ParentBinding;
                BindingOperations.ClearBinding(txtTime, System.Windows.Controls.TextBlock.TextProperty);
                txtTime.SetBinding(System.Windows.Controls.TextBlock.TextProperty, textBlockBinding);

                //change the display attributes, when we rework these pallets we need to do this differently.
                this.comboDevSearchPref.UseDisplayAttributes = this.comboDatasetSearchPref.UseDisplayAttributes = this.comboReportSearchPref.UseDisplayAttributes = false;
                
                this.comboDevSearchPref.UseDisplayAttributes = this.comboDatasetSearchPref.UseDisplayAttributes = this.comboReportSearchPref.UseDisplayAttributes = true;
            }
        }

        private void Switcher_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            var switcherArea = dockSite.Switcher.Template.FindName("SwitcherArea", dockSite.Switcher) as Grid;
            if (switcherArea == null) return;

            var cc = switcherArea.Children.OfType<TextBlock>();
            if (cc.Count() < 2) return;
            cc.First().Text = Properties.ActiproDockingRes.UIStandardSwitcherToolWindowsText;
            cc.Skip(1).First().Text = Properties.ActiproDockingRes.UIStandardSwitcherDocumentsText;
        }

        private void Secure_TrialCheckInitialized(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(RefreshLockedState));
        }

        #region SECURE

        [Conditional("SECURE")]
        private void CheckSecureTrial()
        {
            Dispatcher.Invoke(new Action(() =>
            {
            }));
        }
        #endregion //secure

        /// <summary>
        /// Event handler for device initialized to finalize labeled devices.
        /// </summary>
        private void Device_DeviceInitialized(Device device)
        {
            // Only finalize the device if this is the app's supported branded device and there is a labeling.
            if (PrivateLabel.PrivateLabel.LabelingInformation.SupportedDevices.Contains(device.ModelInformation.Model)
                && PrivateLabel.PrivateLabel.LabelingInformation.ApplyDeviceLabeling(device))
            {
                //do nothing this is just a device supported by us and possibly renamed.
            }
            else
            {
                throw new DeviceNotSupportedException(
                    string.Format(Properties.ExceptionsRes.DeviceNotSupportedFormat, device.FullName),
                    device.ModelInformation);
            }
        }
       
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WirelessUpdateRatePercentage")
            {
                VelleNix.Communications.MiWiManager.DefaultWirelessUpdateInterval = MiWiDevice.ConvertUpdatePercentageToSeconds(Properties.Settings.Default.WirelessUpdateRatePercentage);
            }
        }
        private void dockSite_DragLeave(object sender, DragEventArgs e)
        {
            DragAdornerManager.DestroyAdorner();
            _externalFilePreview = null;
        }

        private void dockSite_Drop(object sender, DragEventArgs e)
        {
            var _files = new List<string>();
            DragAdornerManager.DestroyAdorner();
            _externalFilePreview = null;

            var cache = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (e.Data.GetDataPresent(typeof(DatasetPreviewViewModel)))
                {
                    var preview = e.Data.GetData(typeof(DatasetPreviewViewModel));
                    try
                    {
                        // To open datasets the directory must be selected if it is not selected then its not executable.
                        var _cmdOpenDataset = (DirectoryVM.SelectedDirectory as DSDirectoryViewModel).OpenDatasetsCommand;

                        if (_cmdOpenDataset != null && _cmdOpenDataset.Command.CanExecute(null))
                            _cmdOpenDataset.Command.Execute(null);
                    }
                    catch (Exception _exception)
                    {
                        AppendLogError(new MTError(Properties.Resources.UnableToLoadDataset, _exception, null, _exception.Message));
                    }
                    e.Handled = true;
                    return;
                }

                if (e.Data.GetDataPresent(typeof(ReportDBPreviewViewModel)))
                {
                    var preview = e.Data.GetData(typeof(ReportDBPreviewViewModel));
                    try
                    {
                        // To open reports the directory must be selected if it is not selected then its not executable.
                        var _cmdOpenReport = (DirectoryVM.SelectedDirectory as RPTDirectoryViewModel).OpenReportsCommand;
                        if (_cmdOpenReport != null && _cmdOpenReport.Command.CanExecute(null))
                            _cmdOpenReport.Command.Execute(null);
                    }
                    catch (Exception _exception)
                    {
                        AppendLogError(new MTError(Properties.Resources.UnableToLoadReport, _exception, null, _exception.Message));
                    }
                    e.Handled = true;
                    return;
                }
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    foreach (var file in e.Data.GetData(DataFormats.FileDrop) as string[])
                    {
                        if (FileAssociation.IsMTFF(file)
                            || (Secure.IsEnabled && Security.Legacy.LegacyFileParser.SupportedExtensions.Contains(System.IO.Path.GetExtension(file).ToUpper())))
                        {
                            _files.Add(file);
                            e.Handled = true;
                        }
                    }

                    UIOpenFile(_files);
                }
            }
            finally { Mouse.OverrideCursor = cache; }
        }

        #endregion
    }
}
