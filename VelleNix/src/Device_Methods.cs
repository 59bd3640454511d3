using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Exceptions;
using VelleNix.Helpers;
using VelleNix.Platform;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using Enc = System.Text.Encoding;

namespace VelleNix
{
    public partial class Device
    {
        internal void SetName(string name)
        {
            _name = name;
            OnPropertyChanged(nameof(Name));
        }

        internal void SetFullName(string name)
        {
            _fullName = name;
            OnPropertyChanged(nameof(FullName));
        }

        internal void SetDescription(string description)
        {
            _descriptionResource = description;
            OnPropertyChanged(nameof(Description));
        }

        internal void SetStatus(int status)
        {
            // Overwrites the first 2 bytes of Configuration on a legacy device (model number below
            // 0x100) and the first 4 bytes otherwise. The rest of the array is left as it is.
            byte[] statusBytes = status.ToByteArray(IsLegacy ? 2 : 4);
            Array.Copy(statusBytes, 0, Configuration, 0, statusBytes.Length);
        }

        internal void SetPowerStatus(int status)
        {
            // A no-op on devices without power status. BitConverter emits 4 bytes in machine byte
            // order.
            if (!Features.HasPowerStatus || PowerStatus == null)
                return;

            PowerStatus.Update(BitConverter.GetBytes(status));
        }

        internal void SetAddress(int address)
        {
            Address = address;
        }

        internal void SetWraps(int wraps)
        {
            // Ignored on devices without wraparound support.
            if (Features.HasWraparound)
                ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value = wraps;
        }

        internal void SetClockTime(DateTime time)
        {
            Clock.Value = time;
        }

        internal void SetTimeZoneByKey(string key)
        {
            ((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone = MTTimeZone.ReadTimeZoneByKey(key);
        }

        internal void SetStartDelay(double delay)
        {
            ((StartDelayConfigParameter)ConfigParameters[ConfigTypes.StartDelay]).Value = delay;
        }
    }

    /// <summary>
    /// HERE BE DRAGONS
    /// You need to be very careful here....
    /// Prefer the Props available in the Device class!
    /// </summary>
    public partial class Device
    {
        private void _statusFlags_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // StatusFlags is always notified. The cases below add notifications for the properties
            // derived from the flag that changed.
            OnPropertyChanged(nameof(StatusFlags));

            switch (e.PropertyName)
            {
                case nameof(StatusFlags.PushbuttonEnabled):
                    OnPropertyChanged(nameof(IsPushbuttonEnabled));
                    break;

                case nameof(StatusFlags.WraparoundEnabled):
                    OnPropertyChanged(nameof(IsWrapEnabled));
                    break;

                // The trigger edge is part of both TriggerSettings and Status, so both are
                // notified.
                case nameof(StatusFlags.TriggerEdge):
                    OnPropertyChanged(nameof(TriggerSettings));
                    OnPropertyChanged(nameof(Status));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Power Status of the device
        /// </summary>
        public PowerStatusConfigParameter PowerStatus
        {
            // Null on devices without power status, while the setter throws for them.
            get => Features.HasPowerStatus ? (PowerStatusConfigParameter)ConfigParameters[ConfigTypes.PowerStatus] : null;

            internal set
            {
                if (!Features.HasPowerStatus)
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotHaveAPowerStatus);

                ConfigParameters[ConfigTypes.PowerStatus] = value;
            }
        }

        /// <summary>
        /// Display Status of the device
        /// </summary>
        public DisplayStatusConfigParameter DisplayStatus => Features.HasDisplay ? (DisplayStatusConfigParameter)ConfigParameters[ConfigTypes.DisplayStatus] : null;

        /// <summary>
        /// Address in Device Memory to Start Logging
        /// </summary>
        protected internal int Address
        {
            // The value is stored as uint. Under C#'s default unchecked arithmetic, values above
            // int.MaxValue read back negative, and a negative value set here is stored as a large
            // uint.
            get => (int)((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value;

            protected set
            {
                ((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value = (uint)value;
            }
        }

        /// <summary>
        /// Address in Device Memory to Stop collecting. Defaults to Zero (meaning no stop address).
        /// </summary>
        internal int StopAddress
        {
            // Returns 0 when the device has no stop address parameter, including when the entry is
            // null.
            get => ConfigParameters[ConfigTypes.StopAddress] is ConfigurationParameter stopAddress ? ((StopAddressConfigParameter)stopAddress).Value : 0;

            set
            {
                // Without a stop address parameter the setter does nothing, and the stop date is
                // left unchanged too.
                if (!(ConfigParameters[ConfigTypes.StopAddress] is ConfigurationParameter stopAddress))
                    return;

                ((StopAddressConfigParameter)stopAddress).Value = value;

                // Force the stop date to epoch to ensure the device removes the stop date
                ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StopDate]).Value = Extensions.MTEPOCH;
            }
        }

        /// <summary>
        /// Clock of the device
        /// </summary>
        internal ClockConfigParameter Clock => (ClockConfigParameter)ConfigParameters[ConfigTypes.Clock];

        /// <summary>
        /// Password of the device
        /// </summary>
        internal PasswordConfigParameter Password
        {
            get => (PasswordConfigParameter)ConfigParameters[ConfigTypes.Password];

            set
            {
                // Assigning the same parameter again skips ForceParameter and the notifications.
                if (ConfigParameters[ConfigTypes.Password] == value)
                    return;

                ConfigParameters.ForceParameter(ConfigTypes.Password, value);
                // StopDate is notified because it depends on the password parameter held in
                // ConfigParameters.
                OnPropertyChanged(nameof(StopDate));
                OnPropertyChanged(nameof(ConfigParameters));
            }
        }

        // Triggering
        /// <summary>
        /// Properties to configure the devices trigger features
        /// </summary>
        public TriggerSettings TriggerSettings
        {
            // Null when the device lacks triggering or the parameter is missing. The setter throws
            // instead of ignoring, unlike the EngineeringUnitStatus setter.
            get => Features.TriggerFeatures.HasTrigger && ((TriggerSettingsConfigParameter)ConfigParameters[ConfigTypes.TriggerSettings]) != null ? ((TriggerSettingsConfigParameter)ConfigParameters[ConfigTypes.TriggerSettings]).Settings : null;

            set
            {
                if (!Features.TriggerFeatures.HasTrigger)
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportTriggering);

                ((TriggerSettingsConfigParameter)ConfigParameters[ConfigTypes.TriggerSettings]).Settings = value;
            }
        }
        #region New Methods

        protected DevicePinger DevPinger
        {
            get => _DevPinger;

            set
            {
                // The previous pinger is disposed before the swap, so assigning the instance
                // already held would dispose the one being kept.
                _DevPinger?.Dispose();

                // Set to the new value (or null)
                _DevPinger = value;
            }
        }

        internal bool FastTimeoutCheck
        {
            // Reads false and ignores writes while no pinger is set.
            get => DevPinger?.CheckFast ?? false;
            set
            {
                if (DevPinger != null)
                    DevPinger.CheckFast = value;
            }
        }

        /// <summary>
        /// Holds the last real time value read from the device
        /// </summary>
        public ReadingValue LastRealTimeValue
        {
            get => _lastRealTimeValue;

            protected set
            {
                // Assigning an equal value raises no notification.
                if (value == _lastRealTimeValue)
                    return;

                _lastRealTimeValue = value;
                OnPropertyChanged(nameof(LastRealTimeValue));
            }
        }

        /// <summary>
        /// Engineering Unit Status of the device
        /// </summary>
        public EngineeringUnitStatus EngineeringUnitStatus
        {
            // Null without engineering units. The setter below silently ignores values in that
            // case.
            get => Features.HasEngineeringUnits ? ((EngineeringUnitStatusConfigParameter)ConfigParameters[ConfigTypes.EngineeringUnitsStatus]).Status : null;
            set
            {
                if (!Features.HasEngineeringUnits)
                    return;

                ((EngineeringUnitStatusConfigParameter)ConfigParameters[ConfigTypes.EngineeringUnitsStatus]).Status = value;
            }
        }

        #endregion

        /// <summary>
        /// Determines if the device is a legacy device
        /// </summary>
        internal bool IsLegacy => (int)_ModelInformation.Model < 0x100;

        #region Overridden Methods
        /// <summary>
        /// Returns the device name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Method that initializes the features related to Real Time for a device.
        /// This method should be overridden when creating a new device.
        /// </summary>
        protected virtual void InitializeRealtimeFeatures()
        {
            //default by the lowest common denominator, real time not supported.
            _features.RealTime = new RealTimeFeatures(Double.MaxValue, 1.0, true);
        }

        /// <summary>
        /// Method that initializes the icon used to represent a device.
        /// This method should be overridden when creating a device.
        /// </summary>
        protected virtual void InitializeIcon()
        {
            Icon = null;
        }

        protected virtual IEnumerable<DeviceModel> GetCompatibleModels()
        {
            // By default a device is compatible only with its own model.
            return new[] { ModelInformation.Model };
        }
        #endregion

        /// <summary>
        /// Determines if the device is compatible with the given device
        /// </summary>
        public virtual bool IsCompatibleWithDevice(Device device)
        {
            // The device argument must not be null.
            return _compatibleModels.Contains(device.ModelInformation.Model);
        }

        /// <summary>
        /// Get the closest supported reading rate for a given reading rate. Using a 0.0 for IdealReadingRate will return the slowest supported logging rate.
        /// Can return this value whether or not Real Time logging is supported by the device.
        /// </summary>
        public ReadingRateInfo GetClosestSupportedReadingRate(double IdealReadingRate)
        {
            // Initialize to the fastest reading rate.
            ReadingRateInfo readingRateToReturn = SupportedReadingRates[0];
            double closest = Double.MaxValue;

            foreach (ReadingRateInfo rate in SupportedReadingRates)
            {
                if (Math.Abs(rate.Seconds - IdealReadingRate) < closest)
                {
                    closest = Math.Abs(rate.Seconds - IdealReadingRate);
                    readingRateToReturn = rate;
                }
            }
            return readingRateToReturn;
        }

        /// <summary>
        /// Creates a duplicate of the current device. This new device can then be configured and started without effecting the
        /// state of the existing device.
        /// </summary>
        public Device Clone()
        {
            GetChannelEnabledNames();
            // The clone is built only from the model bytes and configuration bytes, with no link
            // back to this device's parameter objects.
            Device cloneDevice = CreateVirtualDevice(ModelInfo, Configuration);

            // The status flags are assigned after construction, so they override whatever
            // CreateVirtualDevice derived from the configuration bytes.
            cloneDevice.StatusFlags.WraparoundEnabled = IsWrapEnabled;
            cloneDevice.StatusFlags.TriggerEdge = StatusFlags.TriggerEdge;
            cloneDevice.StatusFlags.PushbuttonEnabled = IsPushbuttonEnabled;

            return cloneDevice;
        }

        /// <summary>
        /// Refreshes the device configuration from the device.
        /// </summary>
        public virtual void Refresh()
        {
            try
            {
                IsBusy = true;

                // Anything other than Found aborts before UpdateConfiguration, and the finally
                // block still clears IsBusy.
                if (CheckForDuplicate() != DeviceResponse.Found)
                    throw new InvalidOperationException(ExceptionsRes.DeviceNotFound);

                UpdateConfiguration();
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Cancels asynchronous device operation
        /// </summary>
        public void CancelAsync()
        {
            lock (SyncRoot)
            {
                // Cancel is reached only while an operation's context exists. Once DisposeAsync
                // has run, the null check makes this a no-op. The flag is reported back through
                // CancellationPending in the completion args.
                AsyncOpContext?.Cancel();
            }
        }

        /// <summary>
        /// Initializes members used by Async API
        /// </summary>
        protected virtual void InitializeAsync()
        {
            AsyncOpContext = new AsyncContext();
            // An AsyncOperation cannot be reused after PostOperationCompleted, so every async call
            // creates a fresh one here. All async operations share these two fields, so one
            // operation should run at a time.
            CurrentAsyncOperation = AsyncOperationManager.CreateOperation(null);
        }

        /// <summary>
        /// Disposes members that were initialized in InitializeAsync
        /// </summary>
        protected void DisposeAsync()
        {
            CurrentAsyncOperation = null;
            AsyncOpContext = null;
        }

        /// <summary>
        /// Starts a logging/monitoring session asynchronously on a device.
        /// </summary>
        public void StartAsync()
        {
            StartAsync(false);
        }

        /// <summary>
        /// Starts a logging/monitoring session asynchronously on a device.
        /// </summary>
        /// <param name="delayStart">Whether or not to delay the Start for Start Delay</param>
        public void StartAsync(bool delayStart)
        {
            // Clone runs on the calling thread before the task is queued. Later changes to this
            // device do not reach the session being started.
            StartAsync(delayStart, Clone());
        }

        /// <summary>
        /// Starts a logging/monitoring session asynchronously on a device.
        /// </summary>
        /// <param name="delayStart">Whether or not to delay the Start for Start Delay</param>
        /// <param name="device">Device to Start</param>
        public void StartAsync(bool delayStart, Device device)
        {
            StartEventHandler caller = DoStartAsync;

            // Must run before Task.Run so the worker finds a non-null AsyncOpContext.
            InitializeAsync();

            // Start the Start operation.
            Task.Run(() => caller(device, delayStart));
        }

        /// <summary>
        /// Method to call the Start and call the completion event
        /// </summary>
        /// <param name="device">Device to Start</param>
        /// <param name="delayStart">Whether or not to delay the Start for Start Delay</param>
        protected virtual void DoStartAsync(Device device, bool delayStart)
        {
            Exception error = null;
            // The context is read once. If it is null, the method returns without running Start
            // and without posting any completion, so no completion notice is raised.
            AsyncContext context = AsyncOpContext;

            if (context == null)
                return;

            // Copies the UI culture held in the context onto the pool thread, so resource strings
            // such as exception messages match the caller's culture.
            Thread.CurrentThread.CurrentUICulture = context.UICulture;

            try
            {
                Start(delayStart, device);
            }
            catch (Exception exception)
            {
                error = exception;
            }

            // CancellationPending is read after Start returns, so a cancel that arrives during the
            // call is still reported.
            var e = new AsyncCompletedEventArgs(error, context.CancellationPending, null);
            // The operation is read before DisposeAsync clears CurrentAsyncOperation and
            // AsyncOpContext, and completion is posted through it afterwards, so a handler that
            // starts another operation keeps that operation's fields.
            // AsyncOperationManager.CreateOperation captures the caller's SynchronizationContext,
            // so OnStartCompleted runs there, not on the pool thread.
            AsyncOperation operation = CurrentAsyncOperation;
            DisposeAsync();
            operation.PostOperationCompleted(result => OnStartCompleted((AsyncCompletedEventArgs)result), e);
        }

        /// <summary>
        /// Stops a logging session on a device.
        /// The device will enter a "stopped" state. Data can not be read from the device while in this state.
        /// </summary>
        public void StopAsync()
        {
            InitializeAsync();
            Action caller = DoStopAsync;

            Task.Run(() => caller());
        }

        /// <summary>
        /// Method to call the Stop and call the completion event
        /// </summary>
        protected virtual void DoStopAsync()
        {
            Exception error = null;
            AsyncContext context = AsyncOpContext;

            if (context == null)
                return;

            Thread.CurrentThread.CurrentUICulture = context.UICulture;

            try
            {
                Stop();
            }
            catch (Exception exception)
            {
                error = exception;
            }

            var e = new AsyncCompletedEventArgs(error, context.CancellationPending, null);
            CurrentAsyncOperation.PostOperationCompleted(result => OnStopCompleted((AsyncCompletedEventArgs)result), e);
            DisposeAsync();
        }

        /// <summary>
        /// Updates the device configuration from the device.
        /// </summary>
        public void RefreshAsync()
        {
            InitializeAsync();
            Action caller = DoRefreshAsync;

            Task.Run(() => caller());
        }

        private void DoRefreshAsync()
        {
            Exception error = null;
            AsyncContext context = AsyncOpContext;

            if (context == null)
                return;

            Thread.CurrentThread.CurrentUICulture = context.UICulture;

            try
            {
                Refresh();
            }
            catch (Exception exception)
            {
                error = exception;
            }

            var e = new AsyncCompletedEventArgs(error, context.CancellationPending, null);
            CurrentAsyncOperation.PostOperationCompleted(result => OnRefreshCompleted((AsyncCompletedEventArgs)result), e);
            DisposeAsync();
        }

        /// <summary>
        /// Downloads collected data from a device asynchronously.
        /// </summary>
        public void DownloadAsync()
        {
            // Passing false limits the download by mission id rather than taking all data.
            DownloadAsyncInternal(false);
        }

        /// <summary>
        /// Downloads collected data from a device asynchronously.
        /// </summary>
        /// <param name="downloadAll">Download all data from device regardless of the mission id.</param>
        private void DownloadAsyncInternal(bool downloadAll)
        {
            InitializeAsync();
            DownloadAsyncDelegate caller = DoDownloadAsync;

            Task.Run(() => caller(downloadAll));
        }

        /// <summary>
        /// Method to call the Download and call the completion event
        /// </summary>
        /// <param name="downloadAll">Download all data from device regardless of the mission id.</param>
        protected virtual void DoDownloadAsync(bool downloadAll)
        {
            Exception error = null;
            AsyncContext context = AsyncOpContext;

            if (context == null)
                return;

            Thread.CurrentThread.CurrentUICulture = context.UICulture;
            Dataset data = null;

            try
            {
                data = DownloadInternal(downloadAll);
            }
            catch (Exception exception)
            {
                error = exception;
            }

            // Data stays null when DownloadInternal throws, and the error is set instead.
            var e = new DownloadCompletedEventArgs(error, context.CancellationPending, data);
            CurrentAsyncOperation.PostOperationCompleted(result => OnDownloadCompleted((DownloadCompletedEventArgs)result), e);
            DisposeAsync();
        }

        /// <summary>
        /// Resets a device asynchronously.
        /// </summary>
        public void ResetAsync()
        {
            InitializeAsync();
            Action caller = DoResetAsync;

            Task.Run(() => caller());
        }

        protected virtual void DoResetAsync()
        {
            Exception error = null;
            AsyncContext context = AsyncOpContext;

            if (context == null)
                return;

            Thread.CurrentThread.CurrentUICulture = context.UICulture;

            try
            {
                Reset();
            }
            catch (Exception exception)
            {
                error = exception;
            }

            var e = new AsyncCompletedEventArgs(error, context.CancellationPending, null);
            CurrentAsyncOperation.PostOperationCompleted(result => OnResetCompleted((AsyncCompletedEventArgs)result), e);
            DisposeAsync();
        }

        /// <summary>
        /// Starts a logging/monitoring session on a device.
        /// </summary>
        public void Start()
        {
            Start(false);
        }
        
        /// <summary>
        /// Starts a logging/monitoring session on a device.
        /// </summary>
        /// <param name="delayStart">Whether or not to delay the Start for Start Delay</param>
        public void Start(bool delayStart)
        {
            Start(delayStart, Clone());
        }

        #region Read-only Props

        /// <summary>
        /// Gets whether or not the device is busy
        /// </summary>
        public virtual bool IsBusy
        {
            // With no Stream the device reports itself busy, so callers must not start work on it.
            get => Stream?.IsBusy ?? true;

            protected set
            {
                // Without a Stream the setter is ignored and raises no events. Otherwise IsBusy
                // and IsBusyChanged fire only on an actual change.
                if (Stream == null)
                    return;

                if (Stream.IsBusy != value)
                {
                    Stream.IsBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                    OnIsBusyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the device's icon
        /// </summary>
        public Bitmap Icon
        {
            get => auc;
            protected set => auc = value;
        }

        /// <summary>
        /// Gets the model information byte array
        /// </summary>
        public byte[] ModelInfo => _ModelInformation.Bytes;

        /// <summary>
        /// Gets the configuration information for the device as a byte array
        /// </summary>
        public byte[] Configuration => ConfigParameters?.ConfigurationBytes;

        /// <summary>
        /// Gets the Progress for any of the asynchronous operations
        /// </summary>
        public int Progress
        {
            get => _progress;

            protected set
            {
                // Every assignment raises PropertyChanged, even when the value is unchanged.
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }
        #endregion
    }
}
