using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// The state of a device the other parts read: its channels and their byte lengths, its port
    /// and command set, the running operation and its progress, and the completion events.
    /// </summary>
    public abstract partial class Device
    {
        #region Fields

        private int aok;
        private int aol;
        private int aom;
        private int aon;
        private DateTime aoo;
        private bool _operationRunning;
        private DateTime? _startRealTimeDate;
        private readonly Dictionary<ExtraData, string> _extraData = new Dictionary<ExtraData, string>();

        #endregion Fields

        #region Layout

        /// <summary>
        /// Model information the device was made from.
        /// </summary>
        internal ModelInformation ModelInformation
        {
            get { return _ModelInformation; }
        }

        /// <summary>
        /// Channels the device measures, in the order their bytes stand in a reading.
        /// </summary>
        protected internal List<Channel> MeasurementChannels
        {
            get { return _measurementChannels; }
        }

        /// <summary>
        /// One entry per stream of values the device records: its measurement channels (name,
        /// units, enabled state), in the order their values stand in each reading.
        /// </summary>
        public ArrayList GetStreamMetaData()
        {
            return new ArrayList(MeasurementChannels);
        }

        /// <summary>
        /// Bytes of one reading (all channels).
        /// </summary>
        protected internal int ReadingByteLength
        {
            get { return readingByteLength; }
            set { readingByteLength = value; }
        }

        /// <summary>
        /// Bytes of the calibration block of all channels.
        /// </summary>
        protected int CalibrationByteLength { get; set; }

        /// <summary>
        /// Device ID a device gets when its configuration is set to the factory values.
        /// </summary>
        protected string DefaultID { get; set; } = string.Empty;

        /// <summary>
        /// Whether each reading starts with a time stamp of <see cref="DeviceFeatures.TimestampByteLength"/> bytes:
        /// the boards whose readings are time-stamped.
        /// </summary>
        protected bool NeedsTimeStamps
        {
            get { return Features.TimeStampedReadings; }
        }

        /// <summary>
        /// Status flags read from the configuration.
        /// </summary>
        public DeviceStatusFlags StatusFlags
        {
            get { return _statusFlags; }
        }

        #endregion Layout

        #region Communication

        /// <summary>
        /// Provider of the port the logger is attached to; null for a virtual device.
        /// </summary>
        internal ICOMStreamProvider StreamProvider
        {
            get { return _StreamProvider; }
            set { _StreamProvider = value; }
        }

        /// <summary>
        /// Port the logger is attached to; null for a virtual device.
        /// </summary>
        internal virtual CommStream Stream
        {
            get { return _StreamProvider?.Stream; }
        }

        /// <summary>
        /// Commands of the logger's protocol.
        /// </summary>
        internal Command CommandSet
        {
            get { return _command; }
            set { _command = value; }
        }

        /// <summary>
        /// Lock held while an operation talks to the logger.
        /// </summary>
        internal object SyncRoot
        {
            get { return _sync; }
        }

        /// <summary>
        /// Wakes the logger; true when it answered.
        /// </summary>
        internal bool Wake()
        {
            CommStream stream = Stream;
            return stream != null && stream.Wake();
        }

        /// <summary>
        /// Tells whether the logger on the port is this device: it must answer and hold this
        /// device's serial number.
        /// </summary>
        protected virtual DevicePingReturn CheckForDuplicate()
        {
            if (Stream == null || !COMConnected)
            {
                return DevicePingReturn.DeviceNotFound;
            }
            byte[] configuration;
            if (!Stream.Wake() || !Stream.SendCommandCollectResponse(CommandSet.GetConfiguration(), out configuration))
            {
                return DevicePingReturn.DeviceNotFound;
            }
            ConfigurationParameter serialNumber = ConfigParameters[ConfigTypes.SerialNumber];
            if (serialNumber == null || configuration.Length < serialNumber.Location + serialNumber.Length)
            {
                return DevicePingReturn.DeviceNotFound;
            }
            for (int i = 0; i < serialNumber.Length; i++)
            {
                if (configuration[serialNumber.Location + i] != Configuration[serialNumber.Location + i])
                {
                    return DevicePingReturn.DuplicateDevice;
                }
            }
            return DevicePingReturn.DeviceConnectedOK;
        }

        /// <summary>
        /// Takes the device off its port: the pinger stops and the provider lets the device go.
        /// </summary>
        internal void MakeOffline()
        {
            DevPinger = null;
            ICOMStreamProvider provider = _StreamProvider;
            _StreamProvider = null;
            provider?.DeviceSignalExit(this);
            OnPropertyChanged(nameof(COMConnected));
            OnPropertyChanged(nameof(Status));
        }

        /// <summary>
        /// Makes the device for the logger that answers on the port of <paramref name="provider"/>:
        /// the wake answer chooses the command set, the model information the model.
        /// </summary>
        internal static Device Identify(ICOMStreamProvider provider)
        {
            CommStream stream = provider.Stream;
            byte[] wakeResponse;
            if (!stream.SendCommandCollectResponse(Command.Wake(), out wakeResponse))
            {
                throw new TimeoutException(ExceptionsRes.UnableToWakeDevice);
            }
            Command commandSet = Command.GetCommandSet(wakeResponse);
            byte[] modelInformation;
            if (!stream.SendCommandCollectResponse(commandSet.GetModelInfo(), out modelInformation))
            {
                throw new TimeoutException(ExceptionsRes.UnableToRetrieveModelInformation);
            }
            Device device = GetNewLogger(ModelInformation.ParseModelInformation(modelInformation), provider, commandSet);
            device.UpdateConfiguration();
            device.AddPinger();
            OnDeviceInitialized(device);
            return device;
        }

        #endregion Communication

        #region Operations

        /// <summary>
        /// Context of the running asynchronous operation.
        /// </summary>
        protected AsyncContext AsyncOpContext
        {
            get { return _asyncContext; }
            set { _asyncContext = value; }
        }

        /// <summary>
        /// Operation the completion of the running asynchronous operation is posted to.
        /// </summary>
        protected AsyncOperation CurrentAsyncOperation
        {
            get { return _currentAsyncOperation; }
            set { _currentAsyncOperation = value; }
        }

        /// <summary>
        /// Progress of the running operation.
        /// </summary>
        protected ProgressData OperationProgress
        {
            get { return operationProgress; }
        }

        /// <summary>
        /// Text of the running operation; empty when none runs.
        /// </summary>
        public string OperationStatus
        {
            get { return opStatus; }
        }

        /// <summary>
        /// Starts an operation on the logger: the device is held, so the pinger leaves it alone.
        /// </summary>
        protected void StartOperation()
        {
            Monitor.Enter(_sync);
            _operationRunning = true;
        }

        /// <summary>
        /// Ends the operation started by <see cref="StartOperation"/>; <paramref name="completed"/>
        /// shows its progress as full. Ending it again does nothing.
        /// </summary>
        protected void StopOperation(bool completed)
        {
            if (completed)
            {
                OperationProgress.Progress = OperationProgress.Total;
                OnProgressChanged();
            }
            if (_operationRunning && Monitor.IsEntered(_sync))
            {
                _operationRunning = false;
                Monitor.Exit(_sync);
            }
        }

        /// <summary>
        /// Percentage <paramref name="progress"/> is of <paramref name="total"/>, at most 100.
        /// </summary>
        protected static int GetProgressPercentage(int progress, int total)
        {
            if (total <= 0)
            {
                return 0;
            }
            return (int)Math.Min(100L, 100L * progress / total);
        }

        /// <summary>
        /// Counts one more step of the running operation.
        /// </summary>
        protected void IncrementProgress()
        {
            OperationProgress.Progress++;
            OnProgressChanged();
        }

        /// <summary>
        /// Sets the text of the running operation and raises <see cref="StatusChanged"/>.
        /// </summary>
        protected void OnStatusChanged(string status)
        {
            opStatus = status ?? string.Empty;
            OnPropertyChanged(nameof(Status));
            StatusChanged?.Invoke(this, new StatusChangedEventArgs(opStatus));
        }

        /// <summary>
        /// Clears the text of the running operation.
        /// </summary>
        protected void OnStatusChanged()
        {
            OnStatusChanged(string.Empty);
        }

        /// <summary>
        /// Raises <see cref="ProgressChanged"/> with the percentage of the running operation.
        /// </summary>
        protected void OnProgressChanged()
        {
            int percentage = GetProgressPercentage(OperationProgress.Progress, OperationProgress.Total);
            Progress = percentage;
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percentage, null));
        }

        protected virtual void OnStartCompleted(AsyncCompletedEventArgs e)
        {
            StartCompleted?.Invoke(this, e);
        }

        protected virtual void OnStopCompleted(AsyncCompletedEventArgs e)
        {
            StopCompleted?.Invoke(this, e);
        }

        protected virtual void OnRefreshCompleted(AsyncCompletedEventArgs e)
        {
            RefreshCompleted?.Invoke(this, e);
        }

        protected virtual void OnResetCompleted(AsyncCompletedEventArgs e)
        {
            ResetCompleted?.Invoke(this, e);
        }

        protected virtual void OnDownloadCompleted(DownloadCompletedEventArgs e)
        {
            DownloadCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Stops the logging: the stop date (where the model keeps one) is set to now.
        /// </summary>
        public virtual void Stop()
        {
            try
            {
                IsBusy = true;
                StartOperation();
                OnStatusChanged(Resources.StoppingDevice);
                Wake();
                ToggleConfiguration(true);
                StopDateConfigParameter stopDate = ConfigParameters[ConfigTypes.StopDate] as StopDateConfigParameter;
                if (stopDate != null)
                {
                    stopDate.Value = DateTime.UtcNow;
                    if (!Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(stopDate)))
                    {
                        throw new TimeoutException(ExceptionsRes.UnableToStopDevice);
                    }
                }
                ToggleConfiguration(false);
                UpdateConfiguration();
                StopOperation(true);
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                OperationProgress.Reset();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Empties the logger.
        /// </summary>
        public virtual void Reset()
        {
            try
            {
                IsBusy = true;
                StartOperation();
                Wake();
                UpdateConfiguration();
                ResetDevice();
                StopOperation(true);
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                OperationProgress.Reset();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Puts the names of the nameable channels into the channel names parameter (10 bytes a
        /// name, in channel order) before the configuration is copied.
        /// </summary>
        protected void GetChannelEnabledNames()
        {
            ChannelNamesConfigParameter names = ConfigParameters[ConfigTypes.ChannelNames] as ChannelNamesConfigParameter;
            if (names == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (Channel channel in MeasurementChannels.Where(c => c.Nameable).Take(NameableChannels))
            {
                text.Append((channel.Name ?? string.Empty).PadRight(10, '\0').Substring(0, 10));
            }
            names.Value = text.ToString();
        }

        /// <summary>
        /// Raised when <see cref="IsBusy"/> changes.
        /// </summary>
        internal event EventHandler IsBusyChanged;

        protected virtual void OnIsBusyChanged()
        {
            IsBusyChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Blinks the green LED of the interface a logger was just found on, where it has LEDs.
        /// </summary>
        private static void DeviceConnectedBlinkLEDs(ICOMStreamProvider provider)
        {
            IHaveFancyLEDs leds = provider?.Stream as IHaveFancyLEDs;
            leds?.PrimaryLEDBlink();
        }

        #endregion Operations

        #region Real time

        /// <summary>
        /// Data a device keeps beside its configuration, read with <see cref="GetExtraData"/>.
        /// </summary>
        public enum ExtraData
        {
            /// <summary>
            /// Latest time the device may go on reading in real time.
            /// </summary>
            MaxUntilShutdown,
        }

        /// <summary>
        /// Time the real-time readings began (or begin, when the first reading was set later);
        /// null while the device is not reading in real time.
        /// </summary>
        public DateTime? StartRealTimeDate
        {
            get { return _startRealTimeDate; }
            private set
            {
                if (_startRealTimeDate != value)
                {
                    _startRealTimeDate = value;
                    OnPropertyChanged("StartRealTimeDate");
                }
            }
        }

        /// <summary>
        /// The text kept for <paramref name="key"/>; null when the device holds none.
        /// </summary>
        public string GetExtraData(ExtraData key)
        {
            lock (_extraData)
            {
                string value;
                return _extraData.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Keeps <paramref name="value"/> for <paramref name="key"/>; null forgets it.
        /// </summary>
        internal void SetExtraData(ExtraData key, string value)
        {
            lock (_extraData)
            {
                if (value == null)
                {
                    _extraData.Remove(key);
                }
                else
                {
                    _extraData[key] = value;
                }
            }
        }

        /// <summary>
        /// Reads the logger every <paramref name="readingRate"/> seconds from now on.
        /// </summary>
        public virtual void StartRealtime(int readingRate)
        {
            StartRealtime(readingRate, DateTime.Now);
        }

        /// <summary>
        /// Reads the logger every <paramref name="readingRate"/> seconds, the first time at
        /// <paramref name="firstStartSampleDate"/> (at once when that has passed).
        /// </summary>
        public virtual void StartRealtime(int readingRate, DateTime firstStartSampleDate)
        {
            if (IsRealtimeReading)
            {
                throw new InvalidOperationException(ExceptionsRes.DeviceAlreadyInRealTime);
            }
            RealTimeFeatures realTime = Features.RealTime;
            if (realTime == null || !realTime.SupportsRealTime)
            {
                throw new NotSupportedException(ExceptionsRes.RealTimeNotSupported);
            }
            if (readingRate < realTime.MinInterval || readingRate > realTime.MaxInterval)
            {
                throw new ArgumentOutOfRangeException(nameof(readingRate), ExceptionsRes.UnableToStartRealTimeHighReadingInterval);
            }
            realtimeInterval = readingRate;
            Interlocked.Exchange(ref _stopReading, 0);
            IsRealtimeReading = true;
            TimeSpan due = firstStartSampleDate - DateTime.Now;
            if (due < TimeSpan.Zero)
            {
                due = TimeSpan.Zero;
            }
            StartRealTimeDate = DateTime.Now + due;
            // A wireless logger reports its readings by itself (MiWiDevice.AddIncomingPacket).
            if (!(this is MiWiDevice))
                realTimer = new Timer(OnRealTimeTimer, null, due, TimeSpan.FromSeconds(realtimeInterval));
        }

        /// <summary>
        /// Stops the real-time readings.
        /// </summary>
        public virtual void StopRealtime()
        {
            EndRealtime();
        }

        /// <summary>
        /// Stops the real-time readings; <see cref="StopOptions.WithoutReset"/> only ends the
        /// readings here, without the device's own way of stopping (which may talk to the logger).
        /// </summary>
        public void StopRealtime(StopOptions options)
        {
            if (options == StopOptions.WithoutReset)
            {
                EndRealtime();
            }
            else
            {
                StopRealtime();
            }
        }

        private void EndRealtime()
        {
            Interlocked.Exchange(ref _stopReading, 1);
            Timer timer = realTimer;
            realTimer = null;
            timer?.Dispose();
            StartRealTimeDate = null;
            if (IsRealtimeReading)
            {
                IsRealtimeReading = false;
                StopRealTimeReadingCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnRealTimeTimer(object state)
        {
            // A reading still in progress (or another operation on the logger) makes this tick pass.
            if (Volatile.Read(ref _stopReading) != 0 || !Monitor.TryEnter(_sync))
            {
                return;
            }
            try
            {
                ReadingValue value = ReadRealTimeValue();
                LastRealTimeValue = value;
                RealTimeReadingCompleted?.Invoke(this, new RealTimeReadingsRetrievedEventArgs(value));
            }
            catch (Exception e)
            {
                ErrorThrown?.Invoke(this, e);
                StopRealtime();
            }
            finally
            {
                Monitor.Exit(_sync);
            }
        }

        /// <summary>
        /// Raises <see cref="RealTimeReadingCompleted"/> with readings the logger sent by itself.
        /// </summary>
        protected void OnRealTimeReadingCompleted(RealTimeReadingsRetrievedEventArgs e)
        {
            LastRealTimeValue = e.Readings[e.Readings.Count - 1];
            RealTimeReadingCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Reads the present values of the channels from the logger.
        /// </summary>
        protected virtual ReadingValue ReadRealTimeValue()
        {
            byte[] data;
            if (!Stream.SendCommandCollectResponse(CommandSet.GetRealtimeReading(ReadingByteLength), out data))
            {
                throw new TimeoutException(ExceptionsRes.ReadTimeout);
            }
            return TranslateRealTimeReading(data);
        }

        /// <summary>
        /// The reading held in the bytes of one real-time reading (e.g. stored ones), stamped now.
        /// </summary>
        public ReadingValue TranslateRealTimeReading(byte[] data)
        {
            ReadingValue value = new ReadingValue { TimeStamp = DateTime.Now, Data = data };
            TranslateReadingFromBytes(value, data);
            return value;
        }

        #endregion Real time
    }
}
