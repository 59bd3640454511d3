using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Helpers;
using MTCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace VelleNix
{
    /// <summary>
    /// Defines class that handles VelleNix device objects.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        #region Events

        /// <summary>
        /// Event that is invoked when a supported logger is attached to a device.
        /// </summary>
        internal static event LoggerConnectionChangedEventHandler LoggerAttached;

        /// <summary>
        /// Event that is invoked when a supported logger is removed from a device.
        /// </summary>
        internal static event LoggerConnectionChangedEventHandler LoggerRemoved;

        /// <summary>
        /// Event that is invoked when a <see cref="Device"/> is initialized.
        /// </summary>
        internal static event DeviceInitializedEventHandler DeviceInitialized;

        /// <summary>
        /// Called when logger attached.
        /// </summary>
        /// <param name="AttachedDevice">The attached device.</param>
        internal static void OnLoggerAttached(Device AttachedDevice)
        {
            // The handler is copied to a local first, so a listener unsubscribing on another
            // thread between the null check and the post cannot leave a null delegate to call. The
            // posted lambda uses this copy.
            var handler = LoggerAttached;
            if (handler != null)
                StaticAsyncOperation.Post(x => handler(AttachedDevice), null);
        }

        /// <summary>
        /// Called when logger is removed.
        /// </summary>
        /// <param name="RemovedDevice">The removed device.</param>
        internal static void OnLoggerRemoved(Device RemovedDevice)
        {
            // Same local copy as in OnLoggerAttached, so the removal event cannot race with an
            // unsubscribe.
            var handler = LoggerRemoved;
            if (handler != null)
                StaticAsyncOperation.Post(x => handler(RemovedDevice), null);
        }

        /// <summary>
        /// Called when device is initialized.
        /// </summary>
        /// <param name="device">The device.</param>
        internal static void OnDeviceInitialized(Device device) => DeviceInitialized?.Invoke(device);

        /// <summary>
        /// Called asynchronously when the start operation has completed.
        /// </summary>
        public event StartCompletedEventHandler StartCompleted;

        /// <summary>
        /// Called asynchronously when the stop operation has completed.
        /// </summary>
        public event StopCompletedEventHandler StopCompleted;

        /// <summary>
        /// Called asynchronously when the download operation is completed.
        /// </summary>
        public event DownloadCompletedEventHandler DownloadCompleted;

        /// <summary>
        /// Called asynchronously when the refresh operation is completed.
        /// </summary>
        public event RefreshCompletedEventHandler RefreshCompleted;

        /// <summary>
        /// Called asynchronously when the reset operation is completed.
        /// </summary>
        public event ResetCompletedEventHandler ResetCompleted;

        /// <summary>
        /// Called asynchronously when the firmware's update operation is completed.
        /// </summary>
        public event FirmwareUpdateCompletedEventHandler FirmwareUpdateCompleted;

        /// <summary>
        /// Called asynchronously when the Status flags have changed.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Invoked when ProgressChanged
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Occurs when any Device errors are thrown.
        /// </summary>
        public event ErrorThrownHandler ErrorThrown;

        /// <summary>
        /// Called asynchronously when a new realtime reading is processed.
        /// </summary>
        internal event EventHandler<RealTimeReadingsRetrievedEventArgs> RealTimeReadingCompleted;

        /// <summary>
        /// Called when the Stop Real Device Operation Completed
        /// </summary>
        internal event EventHandler StopRealTimeReadingCompleted;

        #endregion Events

        #region Real Time Fields

        /// <summary>
        /// Event to Get new reading
        /// </summary>
        private System.Threading.Timer realTimer;

        /// <summary>
        /// The realtime interval
        /// </summary>
        private int realtimeInterval;
        private AsyncContext _asyncContext;
        private AsyncOperation _currentAsyncOperation;
        private int readingByteLength;
        private bool _isRealTimeReading;
        private int _stopReading;

        #endregion Real Time Fields

        #region Fields       

        private static AsyncOperation staticAsyncOp;

        private readonly object _sync = new object();

        private ProgressData operationProgress = new ProgressData();
        private DeviceStatusFlags _statusFlags = new DeviceStatusFlags();
        private string opStatus = string.Empty;

        private ModelInformation _ModelInformation;
        private string _name = string.Empty;
        private string _fullName = string.Empty;
        private string _descriptionResource = string.Empty;
        private DeviceFeatures _features = new DeviceFeatures();
        private Dictionary<PacketParameterKey, structPacketParameters> _packetParameters =
            new Dictionary<PacketParameterKey, structPacketParameters>();
        private readonly IEnumerable<DeviceModel> _compatibleModels;
        /// <summary>
        /// Shared retry limit that derived devices use for repeated communication attempts.
        /// </summary>
        protected const int GlobalRetryCount = 3;

        /// <summary>
        /// The Reading rates this device supports, by default.
        /// </summary>
        private Dictionary<double, ReadingRateInfo> supportedReadingRates =
            new Dictionary<double, ReadingRateInfo>();
        private List<Channel> _measurementChannels = new List<Channel>();
        private string _DevicePath = null;
        private DevicePinger _DevPinger = null;
        private ICOMStreamProvider _StreamProvider = null;
        private Command _command;
        private ConfigParameterCollection _ConfigParameters;
        private int lastLogLapTime;
        private int lastLogResetCounter;
        private int lastLogId;
        private int _StopSampleId;
        private int _StopResetCounter;
        private DateTime _startTime;
        private ReadOnlyCollection<Channel> _channels;
        private Bitmap _bitmapImage = null;
        private ReadingValue _lastRealTimeValue;
        private int _progress;
        private DateTime _CalibrationDate;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        /// <param name="ModelInfo">The model information.</param>
        internal Device(ModelInformation ModelInfo)
        {
            // The check runs before any initializer because InitializeName and the other
            // overridable calls below may read the model information.
            if (ModelInfo == null)
                throw new ArgumentNullException(nameof(ModelInfo));

            _ModelInformation = ModelInfo;
            // These calls dispatch to derived overrides while the derived constructor has not yet
            // run. Overrides must not depend on fields the derived constructor sets.
            InitializeName();
            InitializeIcon();
            // Subscribing here lets any change to the status flags reach this device from the
            // start of its life.
            _statusFlags.PropertyChanged += _statusFlags_PropertyChanged;
            // These packet defaults are set after the overridable initializers, so an override
            // that sets them in InitializeName or InitializeIcon is overwritten. A derived
            // constructor can still change them afterwards.
            AddressByteLength = 2;
            WrapByteLength = 2;
            MinPacketSize = 256;
            _features.OperatingRange = new Range(-20d, 60d);
            // Both values share one chain assignment, so start delay ticks equal ticks per day
            // unless a derived class changes one of them later.
            _features.TicksPerDay = _features.StartDelayTicks = 86400;
            // 15552000 is 180 times the 86400 ticks per day set above.
            _features.MaxStartDelayInterval = 15552000;
            _features.RequiresCalibration = true;
            // Realtime features are initialized after the feature defaults above, so they see the
            // default operating range and tick settings.
            InitializeRealtimeFeatures();
            // This runs last and fills a readonly field, so it can only be assigned here in the
            // constructor. The overridable setup before it has already run by then.
            _compatibleModels = GetCompatibleModels();
        }

        #endregion Constructor

        #region Abstract Methods
        /// <summary>
        /// Method to initialize supported reading rates
        /// </summary>
        protected abstract void IntializeSupportedReadingRates();

        /// <summary>
        /// Method to load configuration parameters
        /// </summary>
        protected abstract void LoadConfigParameters();
        
        /// <summary>
        /// Initialize Name and Description
        /// sets Name and DescriptionResource variables
        /// </summary>
        protected abstract void InitializeName();
                
        /// <summary>
        /// Define Channels for Deserved Readings
        /// Note that Channels are listed in ascending order based upon offset and byte format
        /// </summary>
        protected abstract void DefineChannels();

        #endregion Abstract Methods

        #region Public Properties and Protected Accessors...

        /// <summary>
        /// Gets the shared asynchronous operation used to post static events.
        /// </summary>
        protected static AsyncOperation StaticAsyncOperation
        {
            get
            {
                // CreateOperation captures SynchronizationContext.Current of whichever thread
                // first reads this property. Every later attach and remove event is posted to that
                // context. The first access should therefore come from the thread listeners expect
                // to be called on. This lazy check has no lock, so two threads arriving together
                // may each create an operation, and the field keeps the last one written.
                if (staticAsyncOp == null)
                    staticAsyncOp = AsyncOperationManager.CreateOperation(null);
                return staticAsyncOp;
            }
        }

        #endregion Public Properties

        public void Dispose()
        {
        }
    }
}
