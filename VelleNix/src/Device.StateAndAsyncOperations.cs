/*
 * Runs device operations and exposes device state, mostly by reading and writing typed entries in
 * the shared ConfigParameters collection, so each property is a view over one configuration
 * parameter and is often gated by a Features flag. Start, Stop, Refresh, Download and Reset each
 * have an asynchronous form that follows the same pattern. InitializeAsync creates a fresh
 * AsyncOpContext and AsyncOperation, a Task runs the synchronous call, and any exception is
 * captured. The fields are then cleared and the completion is posted back through the captured
 * AsyncOperation. Because every Async call overwrites the same two fields, only one operation
 * should be in flight at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix
{
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        #region Class Members
        protected internal int Address
        {
            // The parameter stores an unsigned value, so the getter casts it back to int and the
            // setter casts the incoming int to uint.
            get => (int)((AddressConfigParameter)(ConfigParameters[ConfigTypes.Address])).Value;
            protected set
            {
                AddressConfigParameter paramValue = (AddressConfigParameter)(ConfigParameters[ConfigTypes.Address]);
                paramValue.Value = (uint)value;
            }
        }
        #endregion

        #region Public Properties
        public PowerStatusConfigParameter PowerStatus
        {
            // Returns null when the device has no power status rather than throwing; only the
            // setter throws in that case.
            get => Features.HasPowerStatus ? (PowerStatusConfigParameter)(ConfigParameters[ConfigTypes.PowerStatus]) : null;
            internal set
            {
                if (!Features.HasPowerStatus)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotHaveAPowerStatus);
                }

                ConfigParameters[ConfigTypes.PowerStatus] = value;
            }
        }

        public DisplayStatusConfigParameter DisplayStatus => Features.HasDisplay ? (DisplayStatusConfigParameter)(ConfigParameters[ConfigTypes.DisplayStatus]) : null;

        public TriggerSettings TriggerSettings
        {
            // The getter yields null in two cases: triggering is unsupported, or no trigger
            // parameter is present. The setter checks only the feature flag before casting and
            // assigning.
            get => Features.TriggerFeatures.HasTrigger && ConfigParameters[ConfigTypes.TriggerSettings] != null
                ? ((TriggerSettingsConfigParameter)(ConfigParameters[ConfigTypes.TriggerSettings])).Settings
                : null;
            set
            {
                if (!Features.TriggerFeatures.HasTrigger)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportTriggering);
                }

                TriggerSettingsConfigParameter temp = (TriggerSettingsConfigParameter)(ConfigParameters[ConfigTypes.TriggerSettings]);
                temp.Settings = value;
            }
        }

        public virtual bool IsBusy
        {
            get
            {
                var commStream = Stream;
                // A missing communication stream counts as busy, so callers that wait for IsBusy
                // to be false will not proceed without a stream.
                return commStream == null || commStream.IsBusy;
            }
            protected set
            {
                var commStream = Stream;
                // Nothing happens without a stream or when the value is unchanged, so
                // PropertyChanged and OnIsBusyChanged fire only on a real transition.
                if (commStream != null && commStream.IsBusy != value)
                {
                    commStream.IsBusy = value;
                    OnPropertyChanged("IsBusy");
                    OnIsBusyChanged();
                }
            }
        }
        public Bitmap Icon { get; protected set; }
        public byte[] ModelInfo { get => _ModelInformation.Bytes; }

        /// <summary>
        /// Gets the configuration bytes for the device
        /// </summary>
        public byte[] Configuration => ConfigParameters?.ConfigurationBytes;
        #endregion
        internal int StopAddress
        {
            get
            {
                ConfigurationParameter parameter = ConfigParameters[ConfigTypes.StopAddress];
                // Devices without a stop-address parameter report 0, and writes to them are
                // silently ignored.
                return parameter != null ? ((StopAddressConfigParameter)parameter).Value : 0;
            }
            set
            {
                ConfigurationParameter parameter = ConfigParameters[ConfigTypes.StopAddress];
                if (parameter != null)
                {
                    StopAddressConfigParameter stopAddressConfigParameter = (StopAddressConfigParameter)parameter;
                    stopAddressConfigParameter.Value = value;
                    ((SystemTimeConfigParameter)(ConfigParameters[ConfigTypes.StopDate])).Value = Extensions.MTEPOCH;
                }
            }
        }
        internal ClockConfigParameter Clock => (ClockConfigParameter)(ConfigParameters[ConfigTypes.Clock]);

        internal PasswordConfigParameter Password
        {
            get => (PasswordConfigParameter)ConfigParameters[ConfigTypes.Password];
            set
            {
                // Comparing with == against the current entry skips the force and both
                // notifications when the same parameter is assigned again.
                if (ConfigParameters[ConfigTypes.Password] == value)
                    return;

                ConfigParameters.ForceParameter(ConfigTypes.Password, value);

                // Notifications are raised for the derived names PasswordProtected and
                // ConfigurationBytes, because replacing the parameter changes both.
                OnPropertyChanged("PasswordProtected");
                OnPropertyChanged("ConfigurationBytes");
            }
        }

        /// <summary>
        /// Assigning a new pinger disposes the previous one first, so this property owns the
        /// pinger's lifetime; assigning null disposes it and leaves none.
        /// </summary>
        protected DevicePinger DevPinger { get => _DevPinger; set { _DevPinger?.Dispose(); _DevPinger = value; } }

        #region Internal Method Calls

        /// <summary>
        /// Reads as false and ignores writes while no pinger is assigned.
        /// </summary>
        internal bool FastTimeoutCheck { get => DevPinger != null && DevPinger.CheckFast; set { if (DevPinger != null) DevPinger.CheckFast = value; } }

        /// <summary>
        /// Legacy means the numeric model value is below 0x100; this decides field widths
        /// elsewhere, for example in SetStatus.
        /// </summary>
        internal bool IsLegacy => (Int32)_ModelInformation.Model < 0x100;

        public ReadingValue LastRealTimeValue
        {
            get => _lastRealTimeValue;
            // An assignment equal to the current value is dropped, so PropertyChanged fires only
            // when the reading changes.
            protected set
            {
                if (value == _lastRealTimeValue)
                {
                    return;
                }
                _lastRealTimeValue = value;
                OnPropertyChanged("LastRealTimeValue");
            }
        }

        public EngineeringUnitStatus EngineeringUnitStatus
        {
            // Without engineering units the getter returns null and the setter silently does
            // nothing.
            get => Features.HasEngineeringUnits ? ((EngineeringUnitStatusConfigParameter)(ConfigParameters[ConfigTypes.EngineeringUnitsStatus])).Status : null;
            set
            {
                if (Features.HasEngineeringUnits)
                {
                    EngineeringUnitStatusConfigParameter temp = (EngineeringUnitStatusConfigParameter)(ConfigParameters[ConfigTypes.EngineeringUnitsStatus]);
                    temp.Status = value;
                }
            }
        }

        internal void SetName(string name)
        {
            _name = name;
            OnPropertyChanged("Name");
        }

        internal void SetFullName(string name)
        {
            _fullName = name;
            OnPropertyChanged("FullName");
        }

        internal void SetDescription(string description)
        {
            _descriptionResource = description;
            OnPropertyChanged("DescriptionResource");
        }

        internal void SetStatus(int status)
        {
            // The status is encoded in 2 bytes for legacy models and 4 bytes otherwise, then
            // copied over the start of the array returned by Configuration. For example, a legacy
            // device overwrites only the first 2 bytes.
            Byte[] value = status.ToByteArray(IsLegacy ? 2 : 4);
            Array.Copy(value, 0, this.Configuration, 0, value.Length);
        }

        internal void SetPowerStatus(int status)
        {
            // Returns silently when the feature is absent or the parameter is null, instead of
            // throwing like the PowerStatus setter.
            if (!Features.HasPowerStatus || PowerStatus == null)
            {
                return;
            }

            // BitConverter.GetBytes on an int always produces 4 bytes in the machine's byte order.
            PowerStatus.Update(BitConverter.GetBytes(status));
        }

        internal void SetAddress(int address)
        {
            Address = address;
        }

        internal void SetWraps(int wraps)
        {
            // Wrap counts are dropped without error on devices that lack wraparound.
            if (Features.HasWraparound)
            {
                WrapConfigParameter temp = (WrapConfigParameter)(ConfigParameters[ConfigTypes.Wrap]);
                temp.Value = wraps;
            }
        }

        internal void SetClockTime(DateTime time)
        {
            Clock.Value = time;
        }

        /// <summary>
        /// The key is resolved through MTTimeZone.ReadTimeZoneByKey, and the result is stored on
        /// the launch-date time zone parameter.
        /// </summary>
        internal void SetTimeZoneByKey(string key)
        {
            ((LaunchDateTimeZoneConfigParameter)(ConfigParameters[ConfigTypes.LaunchDateTimeZone])).TimeZone = MTTimeZone.ReadTimeZoneByKey(key);
        }

        internal void SetStartDelay(double delay)
        {
            // The cast assumes the device has a StartDelay parameter; there is no feature check
            // here.
            StartDelayConfigParameter temp = (StartDelayConfigParameter)(ConfigParameters[ConfigTypes.StartDelay]);
            temp.Value = delay;
        }
        #endregion

        #region Properties

        /// <summary>Gets the current progress of the download</summary>
        public int Progress { get => _progress; protected set { _progress = value; OnPropertyChanged("Progress"); } }
        #endregion

        /// <summary>
        /// Relays changes from the status flags object. StatusFlags is always raised, and then the
        /// Device-level property derived from the changed flag is raised as well.
        /// </summary>
        private void _statusFlags_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(StatusFlags));
            switch (e.PropertyName)
            {
                case nameof(DeviceStatusFlags.PushbuttonEnabled):
                    OnPropertyChanged(nameof(IsPushbuttonEnabled));
                    break;
                case nameof(DeviceStatusFlags.WraparoundEnabled):
                    OnPropertyChanged(nameof(IsWrapEnabled));
                    break;
                case nameof(DeviceStatusFlags.TriggerEdge):
                    // A trigger edge change raises both a Device-level TriggerEdge notification
                    // and TriggerSettings, because the settings view depends on the edge.
                    OnPropertyChanged(nameof(DeviceStatusFlags.TriggerEdge));
                    OnPropertyChanged(nameof(TriggerSettings));
                    break;
            }
        }
        #region OverRide Methods
        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Protected Methods

        protected virtual void InitializeRealtimeFeatures()
        {
            // Default real-time features for devices that do not override this.
            _features.RealTime = new RealTimeFeatures(double.MaxValue, 1, true);
        }

        protected virtual void InitializeIcon()
        {
            Icon = null;
        }

        protected virtual IEnumerable<DeviceModel> GetCompatibleModels()
        {
            // By default a device is compatible only with its own model; derived devices can widen
            // the list.
            return new[] { ModelInformation.Model };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Determines whether the specified <paramref name="device"/> is compatible with this device
        /// </summary>
        /// <param name="device">The selected device</param>
        /// <returns>true if the specified device is compatible; otherwise false</returns>
        public virtual bool IsCompatibleWithDevice(Device device)
        {
            // Checks membership in _compatibleModels. A null device throws NullReferenceException
            // when ModelInformation is read.
            return _compatibleModels.Contains(device.ModelInformation.Model);
        }

        /// <summary>
        /// Does a linear scan of SupportedReadingRates for the smallest absolute difference from
        /// the requested seconds. Because the comparison is strict, the earlier rate wins a tie.
        /// For example, with rates of 1, 10 and 60 seconds and an ideal of 8, the deviations are 7,
        /// 2 and 52, so the 10-second entry is returned. An empty list throws at
        /// SupportedReadingRates[0].
        /// </summary>
        public ReadingRateInfo GetClosestSupportedReadingRate(double IdealReadingRate)
        {
            ReadingRateInfo closestReadingRate = SupportedReadingRates[0];
            double currentDeviation = Double.MaxValue;

            foreach (ReadingRateInfo Temp in SupportedReadingRates)
            {
                if (Math.Abs(Temp.Seconds - IdealReadingRate) < currentDeviation)
                {
                    currentDeviation = Math.Abs(Temp.Seconds - IdealReadingRate);
                    closestReadingRate = Temp;
                }
            }

            return closestReadingRate;
        }


        public Device Clone()
        {
            // GetChannelEnabledNames runs before the configuration bytes are read for the copy.
            GetChannelEnabledNames();

            // The copy is a virtual device built from the current model info and configuration
            // bytes, so it carries no communication stream of its own.
            var device = CreateVirtualDevice(ModelInfo, Configuration);

            // These three status flags are copied explicitly after construction rather than being
            // left to come from the configuration bytes.
            device.StatusFlags.WraparoundEnabled = IsWrapEnabled;
            device.StatusFlags.TriggerEdge = StatusFlags.TriggerEdge;
            device.StatusFlags.PushbuttonEnabled = IsPushbuttonEnabled;

            return device;
        }

        /// <summary>
        /// Refreshes the device configuration and occurs synchronously
        /// </summary>
        public virtual void Refresh()
        {
            try
            {
                // IsBusy is set first and reset in finally, so a thrown duplicate check or update
                // failure still clears the busy state.
                IsBusy = true;

                // Any non-zero result from CheckForDuplicate is reported as DeviceNotFound, and
                // the configuration is not updated.
                if (CheckForDuplicate() != 0) throw new InvalidOperationException(ExceptionsRes.DeviceNotFound);

                UpdateConfiguration();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Cancels the current asynchronous operation.
        /// </summary>
        public void CancelAsync()
        {
            // Takes the same lock as other SyncRoot users. It does nothing when no operation
            // context exists, for example after an operation has completed and cleared it.
            lock (SyncRoot)
            {
                AsyncOpContext?.Cancel();
            }
        }

        protected virtual void InitializeAsync()
        {
            this.AsyncOpContext = new AsyncContext();
            // AsyncOperationManager.CreateOperation captures the caller's SynchronizationContext,
            // so the later PostOperationCompleted runs the completion handler on that context,
            // such as the UI thread.
            this.CurrentAsyncOperation = AsyncOperationManager.CreateOperation(null);
        }

        /// <summary>
        /// Clearing both fields lets the next Async call start cleanly, and makes CancelAsync a
        /// no-op between operations.
        /// </summary>
        protected void DisposeAsync()
        {
            this.CurrentAsyncOperation = null;
            this.AsyncOpContext = null;
        }

        /// <summary>
        /// Starts the device
        /// </summary>
        public void StartAsync()
        {
            StartAsync(false);
        }

        /// <summary>
        /// Starts the device
        /// </summary>
        /// <param name="delayStart">if set to true [delay start].</param>
        public void StartAsync(bool delayStart)
        {
            // The clone is taken on the calling thread before any task starts, so Start works on a
            // snapshot of the current configuration.
            StartAsync(delayStart, Clone());
        }

        public void StartAsync(bool delayStart, Device device)
        {
            // The context must be created before the task starts, because DoStartAsync reads
            // AsyncOpContext immediately on the worker thread.
            InitializeAsync();

            Task.Run(() => DoStartAsync(device, delayStart));
        }

        protected virtual void DoStartAsync(Device device, bool delayStart)
        {
            Exception exceptionToReturn = null;
            // The worker thread adopts the UI culture stored in AsyncOpContext, so exception
            // messages from resources are localized for the caller.
            Thread.CurrentThread.CurrentUICulture = this.AsyncOpContext.UICulture;
            try
            {
                Start(delayStart, device);
            } catch (Exception e)
            {
                // Failures are not rethrown; they travel to OnStartCompleted through the event
                // args' Error.
                exceptionToReturn = e;
            }

            // CancellationPending is read before DisposeAsync clears the context, so a cancel
            // requested during Start is still reported as Cancelled.
            var completedArgs = new AsyncCompletedEventArgs(exceptionToReturn, AsyncOpContext.CancellationPending, null);
            var operation = this.CurrentAsyncOperation;

            // The args and the operation are already captured, so clearing the fields here does not affect
            // the pending callback.
            DisposeAsync();
            operation.PostOperationCompleted((object e) => OnStartCompleted((AsyncCompletedEventArgs)e), completedArgs);
        }

        /// <summary>
        /// Stops the device
        /// </summary>
        public void StopAsync()
        {
            InitializeAsync();

            // Follows the same initialize-then-run order as StartAsync, with no device snapshot
            // needed.
            Task.Run(() => DoStopAsync());
        }

        /// <summary>
        /// Stop the device
        /// </summary>
        protected virtual void DoStopAsync()
        {
            Exception exceptionToReturn = null;
            Thread.CurrentThread.CurrentUICulture = this.AsyncOpContext.UICulture;
            try
            {
                this.Stop();
            }
            catch (Exception e)
            {
                exceptionToReturn = e;
            }

            // The cancellation flag and operation are captured before the fields are cleared, as
            // in DoStartAsync.
            var completedArgs = new AsyncCompletedEventArgs(exceptionToReturn, AsyncOpContext.CancellationPending, null);
            var operation = this.CurrentAsyncOperation;

            DisposeAsync();
            operation.PostOperationCompleted((object e) => OnStopCompleted((AsyncCompletedEventArgs)e), completedArgs);
        }

        /// <summary>
        /// Updates the device to contain the most up to date communication settings and configuration information.
        /// </summary>
        public void RefreshAsync()
        {
            InitializeAsync();

            // Runs the synchronous Refresh on a pool thread, so its busy flag and duplicate check
            // apply unchanged.
            Task.Run(() => DoRefreshAsync());
        }

        private void DoRefreshAsync()
        {
            Exception exceptionToReturn = null;
            Thread.CurrentThread.CurrentUICulture = this.AsyncOpContext.UICulture;
            try
            {
                this.Refresh();
            }
            catch (Exception e)
            {
                exceptionToReturn = e;
            }

            var completedArgs = new AsyncCompletedEventArgs(exceptionToReturn, AsyncOpContext.CancellationPending, null);
            var operation = this.CurrentAsyncOperation;

            DisposeAsync();
            // Completion is posted to OnRefreshCompleted on the context captured by
            // InitializeAsync.
            operation.PostOperationCompleted((object e) => OnRefreshCompleted((AsyncCompletedEventArgs)e), completedArgs);
        }

        /// <summary>
        /// Transfers the data from the device.
        /// </summary>
        public void DownloadAsync()
        {
            // Passes false for downloadAll; only this partial form is exposed publicly here.
            DownloadAsyncInternal(false);
        }

        private void DownloadAsyncInternal(bool downloadAll)
        {
            InitializeAsync();
            Task.Run(() => DoDownloadAsync(downloadAll));
        }

        /// <summary>
        /// Downloads the data
        /// </summary>
        /// <param name="downloadAll">if set to <c>true</c> [download all].</param>
        protected virtual void DoDownloadAsync(Boolean downloadAll)
        {
            Exception exceptionToReturn = null;
            Thread.CurrentThread.CurrentUICulture = this.AsyncOpContext.UICulture;

            Dataset ds = null;
            try
            {
                // ds stays null when DownloadInternal throws, so handlers receive a null dataset
                // together with the error.
                ds = DownloadInternal(downloadAll);
            }
            catch (Exception e)
            {
                exceptionToReturn = e;
            }

            // Uses DownloadCompletedEventArgs so the dataset travels with the error and
            // cancellation state.
            var completedArgs = new DownloadCompletedEventArgs(exceptionToReturn, AsyncOpContext.CancellationPending, ds);
            var operation = this.CurrentAsyncOperation;

            DisposeAsync();
            operation.PostOperationCompleted((object e) => OnDownloadCompleted((DownloadCompletedEventArgs)e), completedArgs);
        }

        /// <summary>
        /// Resets dataset, status, and configuration
        /// </summary>
        public void ResetAsync()
        {
            InitializeAsync();

            Task.Run(() => DoResetAsync());
        }

        /// <summary>
        /// Resets the device
        /// </summary>
        protected virtual void DoResetAsync()
        {
            Exception exceptionToReturn = null;
            Thread.CurrentThread.CurrentUICulture = this.AsyncOpContext.UICulture;
            try
            {
                // Any exception from Reset is captured and delivered to OnResetCompleted instead
                // of escaping the worker task.
                this.Reset();
            }
            catch (Exception e)
            {
                exceptionToReturn = e;
            }

            var completedArgs = new AsyncCompletedEventArgs(exceptionToReturn, AsyncOpContext.CancellationPending, null);
            var operation = this.CurrentAsyncOperation;

            DisposeAsync();
            operation.PostOperationCompleted((object e) => OnResetCompleted((AsyncCompletedEventArgs)e), completedArgs);
        }

        public void Start()
        {
            // Equivalent to Start(false), which runs against a fresh clone of this device.
            Start(false);
        }

        public void Start(bool delayStart)
        {
            // The synchronous start also passes a clone, matching what StartAsync(bool) does.
            this.Start(delayStart, Clone());
        }
        #endregion
    }
}
