using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// The window's dependency property registrations and the state its partials share.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region Dependency properties
        /// <summary>
        /// Defaults to null, so bindings must handle having no device list.
        /// </summary>
        public static readonly DependencyProperty CloudDevicesProperty =
            DependencyProperty.Register("CloudDevices", typeof(IEnumerable<string>), typeof(MainWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleSuffixProperty =
            DependencyProperty.Register("TitleSuffix", typeof(string), typeof(MainWindow), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        /// <summary>
        /// OnCurrentReportChanged runs on every change of CurrentReport, including a change to
        /// null. The docked windows that are not reports set it to null.
        /// </summary>
        public static readonly DependencyProperty CurrentReportProperty =
            DependencyProperty.Register("CurrentReport", typeof(MTReport), typeof(MainWindow), new PropertyMetadata(null, OnCurrentReportChanged));

        public static readonly DependencyProperty StatusTextProperty =
            DependencyProperty.Register("StatusText", typeof(string), typeof(MainWindow), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsAdvancedModeEnabledProperty =
            DependencyProperty.Register("IsAdvancedModeEnabled", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsTechSupportModeEnabledProperty =
            DependencyProperty.Register("IsTechSupportModeEnabled", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsSerialSetModeEnabledProperty =
            DependencyProperty.Register("IsSerialSetModeEnabled", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        /// <summary>
        /// The default is read from the saved setting once, when this type's static fields
        /// initialize. A later change to the setting does not change the default.
        /// FilterMiWiMineChanged runs when the value changes.
        /// </summary>
        public static readonly DependencyProperty FilterMiWiMineProperty =
            DependencyProperty.Register("FilterMiWiMine", typeof(bool), typeof(MainWindow), new PropertyMetadata(Properties.Settings.Default.FilterMiWiMine, FilterMiWiMineChanged));
        #endregion

        #region Shared state
        private readonly MTErrorsVM _errors = new MTErrorsVM();
        private readonly DirectoriesViewModel _directoryVM = new DirectoriesViewModel(true, true);
        /// <summary>
        /// A single instance is reused. btnErrors_Click shows this same dialog each time rather
        /// than creating a new one.
        /// </summary>
        private readonly ErrorDialog errorDlg = new ErrorDialog();
        private System.Windows.Forms.NotifyIcon trayIcon;
        private WCF.InteropManager interopManager;
        private ExternalFilePreviewImageSurrogate _externalFilePreview;

        private bool _isClosed;
        private bool logoutInProgress;
        private bool fastTimeout;
        private bool m_isCloudRefreshing;
        private int busyThreads;

        private readonly object rtLock = new object();
        private readonly object addRemoveLock = new object();
        private readonly object offlineTimeoutLock = new object();

        private System.Threading.Timer importQueueTimer;
        private System.Threading.Timer cloudReadingsUploadTimer;

        /// <summary>
        /// Holds at most one timestamp per device, because dictionary keys are unique.
        /// </summary>
        private readonly Dictionary<MiWiDevice, DateTime> _offlineTimeoutDictionary = new Dictionary<MiWiDevice, DateTime>();
        private readonly List<Tuple<Dataset, bool>> datasetImportQueue = new List<Tuple<Dataset, bool>>();
        private readonly List<Dictionary<Device, List<DeviceDownloadStatus>>> batchDownloadDeviceGroups = new List<Dictionary<Device, List<DeviceDownloadStatus>>>();
        private readonly List<List<Pair<Device, bool>>> wirelessBatchShowData = new List<List<Pair<Device, bool>>>();
        private readonly List<ModelInformation> alreadyWarnedModelbytes = new List<ModelInformation>();
        private readonly List<Tuple<Device, IList<Device.ReadingValue>>> realtimeReadingsQueue = new List<Tuple<Device, IList<Device.ReadingValue>>>();
        private readonly List<Device> lstStopDateDevices = new List<Device>();
        private readonly AddManyObservableCollection<Device> _devicesToCloud = new AddManyObservableCollection<Device>();
        private readonly AddManyObservableCollection<Device> _devicesToUncloud = new AddManyObservableCollection<Device>();
        private DispatcherTimer _offlineLoggerTimeoutTimer;

        // Every error or notice AppendLogError shows is also written to the day's notifications log.
        private readonly LogWriter notificationsLogWriter = new LogWriter(System.IO.Path.Combine(Preferences.PrefDir, "Notifications"), new NotificationLogDataFormatter());
        #endregion

        /// <summary>
        /// Returns false when no report is current, so callers need no separate null check.
        /// </summary>
        private bool IsCurrentReportOfType(ReportType type)
        {
            return CurrentReport != null && CurrentReport.Type == type;
        }
    }
}
