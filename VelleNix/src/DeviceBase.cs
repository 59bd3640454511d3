/*
 * Holds the state and setup shared by every device type: static events that announce a logger
 * being attached or removed, or a device finishing initialization; private per-device event
 * delegates; protocol byte lengths; feature defaults; and a cached read-only view of the
 * measurement channels. The constructor needs model information, then runs the name, icon,
 * real-time and compatible-model setup around a block of default settings. Attach and remove
 * notifications are posted through one shared AsyncOperation. Initialization notifications run at
 * once on the caller's thread. ModelInfo packs the byte lengths and channel identifiers into a
 * single byte array.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Threading;

using VelleNix.Channels;
using MTCommon;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Helpers;


namespace VelleNix
{
    /// <summary>
    /// Base class for all devices.
    /// </summary>
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        #region Members

        private readonly object _sync = new object();

        #region Static Events

        internal static event LoggerConnectionChangedEventHandler LoggerAttached;
        internal static event LoggerConnectionChangedEventHandler LoggerRemoved;
        internal static event DeviceInitializedEventHandler DeviceInitialized;
        internal static void OnLoggerAttached(Device AttachedDevice)
        {
            // The delegate is copied to a local first, so a handler unsubscribing between the null
            // check and the call cannot leave a null to invoke.
            LoggerConnectionChangedEventHandler handler = LoggerAttached;
            if (handler != null)
            {
                // Post queues the call on the synchronization context captured by
                // StaticAsyncOperation and returns without waiting, so listeners run later and
                // possibly on another thread.
                StaticAsyncOperation.Post(delegate { handler(AttachedDevice); }, null);
            }
        }

        internal static void OnLoggerRemoved(Device RemovedDevice)
        {
            LoggerConnectionChangedEventHandler handler = LoggerRemoved;
            if (handler != null)
            {
                StaticAsyncOperation.Post(delegate { handler(RemovedDevice); }, null);
            }
        }

        /// <summary>
        /// Calls device initialized
        /// </summary>
        /// <param name="device"></param>
        internal static void OnDeviceInitialized(Device device)
        {
            // Unlike the attach and remove events, this one is invoked synchronously, so handlers
            // finish before this method returns.
            DeviceInitializedEventHandler tempEvent = DeviceInitialized;
            if (tempEvent != null)
            {
                tempEvent(device);
            }
        }

        #endregion

        #region Device Events

        private StartCompletedEventHandler StartCompleted;

        private StopCompletedEventHandler StopCompleted;

        private DownloadCompletedEventHandler DownloadCompleted;

        private RefreshCompletedEventHandler RefreshCompleted;

        private ResetCompletedEventHandler ResetCompleted;

        private FirmwareUpdateCompletedEventHandler FirmwareUpdateCompleted;

        private StatusChangedEventHandler StatusChanged;

        private ProgressChangedEventHandler ProgressChanged;

        private ErrorThrownHandler ErrorOccurred;

        private EventHandler<RealTimeReadingsRetrievedEventArgs> RealTimeReadingsRetrieved;

        private EventHandler RealTimeStopped;

        #endregion

        private ProgressData operationProgress = new ProgressData();
        private DeviceStatus _statusFlags = new DeviceStatus();

        private string opStatus = string.Empty;
        private string _name = string.Empty;
        private string _fullName = string.Empty;
        private string _descriptionResource = string.Empty;

        private DeviceFeatures _features = new DeviceFeatures();
        private bool _isRealTimeReading;
        private int _stopReading;
        private Timer realTimer;
        private int realtimeInterval;
        private AsyncContext _asyncContext;
        private AsyncOperation _currentAsyncOperation;


        /// <summary>
        /// Sent as byte 1 of the ModelInfo header; the constructor sets it to 2, and derived
        /// classes can change it through the protected setter.
        /// </summary>
        protected int AddressByteLength { get; set; }

        protected int WrapByteLength { get; set; }

        protected int MinPacketSize { get; set; }

        internal ModelInformation ModelInformation
        {
            get { return _ModelInformation; }
        }
        private ModelInformation _ModelInformation;

        private readonly IEnumerable<DeviceModel> _compatibleModels;

        /// <summary>
        /// A protected constant, so derived devices share the same retry limit of 3.
        /// </summary>
        protected const int GlobalRetryCount = 3;
        protected abstract void IntializeSupportedReadingRates();

        private string _infoText;
        private DevicePinger _DevPinger;
        private ICOMStreamProvider _StreamProvider;
        private Dictionary<PacketParameterKey, structPacketParameters> _packetParameters = new Dictionary<PacketParameterKey, structPacketParameters>();
        private Command _lastMajorCommand;

        private ConfigParameterCollection _configParams;

        private int _totalBytes;

        private int _lastReadingBytes;
        private int readingByteLength;

        private int _numPackets;
        private int _numReadings;
        private int _numPartial;
        private DateTime _lastStatusUpdate;

        #region Real-time Connection

        private Dictionary<double, ReadingRateInfo> supportedReadingRates = new Dictionary<double, ReadingRateInfo>();
        private ReadOnlyCollection<Channel> _channels;
        private Bitmap _defaultImage;

        #endregion

        /// <summary>
        /// List of MeasurementChannels
        /// </summary>
        private List<Channel> _measurementChannels = new List<Channel>();
        protected abstract void LoadConfigParameters();
        protected abstract void InitializeName();
        protected abstract void DefineChannels();

        /// <summary>
        /// Measurement channels supported by the device
        /// </summary>
        public ReadOnlyCollection<Channel> Channels
        {
            get
            {
                if (_channels == null)
                {
                    // The list is copied and then cached, so channels added to
                    // _measurementChannels after the first read do not appear unless _channels is
                    // set back to null.
                    List<Channel> channels = _measurementChannels.ToList();
                    _channels = new ReadOnlyCollection<Channel>(channels);
                }

                return _channels;
            }
        }

        private ReadingValue _lastRealTimeValue;
        private int _progress;
        private DateTime realStarted;

        public byte[] ModelInfo
        {
            get
            {
                // Ten header bytes are followed by one byte per channel; for example, 4 channels
                // give 14 bytes, with channel ids at indexes 10 to 13.
                var length = Channels.Count + 10;
                // Header order is channel count, address length, wrap length, wrap length plus 1
                // and plus 2, value length, checksum start, clock length, then two zero bytes.
                var modelInfo = new byte[] { (byte)ChannelCount, (byte)AddressByteLength, (byte)WrapByteLength, (byte)(WrapByteLength + 1), (byte)(WrapByteLength + 2), (byte)ValueByteLength, (byte)_features.CheckSumCalcStart, (byte)_features.ClockByteLength, 0x00, 0x00 };
                byte[] query = new byte[length];
                Array.Copy(modelInfo, query, modelInfo.Length);
                // j starts right after the header, so the channel bytes follow it in channel
                // order.
                for (int i = 0, j = modelInfo.Length; i < Channels.Count; i++, j++)
                {
                    query[j] = (byte) Channels[i].MeasurementChannel;
                }

                return query;
            }
        }

        #endregion

        #region Constructors

        static AsyncOperation _staticOperation;
        /// <summary>
        /// Operation used to schedule static events. Used by multiple devices
        /// </summary>
        protected static AsyncOperation StaticAsyncOperation
        {
            get
            {
                // Created on first use, so the operation captures the SynchronizationContext of
                // whichever thread first reads this property, and all static events post there.
                if (_staticOperation == null)
                {
                    _staticOperation = AsyncOperationManager.CreateOperation(null);
                }
                return _staticOperation;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="ModelInfo"><see cref="ModelInformation"/> for the new device</param>
        internal Device(ModelInformation ModelInfo)
        {
            // The check comes before anything else, so a Device is never built without model
            // information.
            if (ModelInfo == null)
            {
                throw new ArgumentNullException(nameof(ModelInfo));
            }

            _ModelInformation = ModelInfo;

            // These calls run before any derived constructor body, so overrides can rely on
            // ModelInformation but still see AddressByteLength and the other defaults below as
            // zero.
            InitializeName();
            InitializeIcon();

            // Subscribing here lets property changes on the status flags reach this device's
            // handler for the whole lifetime of the object.
            _statusFlags.PropertyChanged += _statusFlags_PropertyChanged;

            // These defaults are set after the name and icon setup, so a derived constructor can
            // still override them once the base constructor returns.
            AddressByteLength = 2;
            WrapByteLength = 2;
            MinPacketSize = 256;

            _features.OperatingRange = new Range(-20, 60);

            // At 86400 ticks per day, one tick is one second, and the start delay uses the same
            // unit.
            _features.TicksPerDay = _features.StartDelayTicks = 86400;
            // The longest start delay is 180 days, which is 15,552,000 ticks.
            _features.MaxStartDelayInterval = 86400 * 180;
            _features.RequiresCalibration = true;

            InitializeRealtimeFeatures();

            // The compatible models are found last, after every default above has been set.
            _compatibleModels = GetCompatibleModels();
        }

        #endregion

        public void Dispose()
        {
        }

    }
}
