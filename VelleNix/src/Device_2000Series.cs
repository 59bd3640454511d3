/*
 * Models a family of data loggers: it fixes their feature flags, lays out their configuration
 * memory, decodes their status and readings, and drives downloads, clock setting and firmware
 * updates. The constructor sets features, validates the firmware revision, and decides whether a
 * bootloader is available. LoadConfigParameters places each configuration parameter at a byte
 * offset in the configuration image. TranslateStatusFlags decodes the first four bytes of that
 * image, and the Status property turns the resulting flags into text. DownloadInternal pulls
 * logged memory in chunks through ReadPacket, which accepts only replies that Packet2000Series
 * validates by framing, address, length and an optional CRC over the device serial bytes. Clock
 * and start-date writes use a growing lead time, so each written instant is still in the future
 * when the write completes.
 */
namespace VelleNix
{
    using VelleNix.Channels;
    using VelleNix.Communications;
    using VelleNix.Configuration;
    using VelleNix.Helpers;
    using VelleNix.Properties;
    using MTCommon;
    using MTCommon.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using static VelleNix.Configuration.ConfigurationParameter;
    using static MTCommon.Extensions.DateTimeExtensions;

    /// <summary>
    /// Also implements IAnnotation, which marks unplug, reconnect and reset transitions between
    /// consecutive readings.
    /// </summary>
    internal abstract class Device_2000Series : Device, IAnnotation
    {
        /// <summary>
        /// Kept so that ValidateLoggerRevision, called near the end of the constructor, can check
        /// the model revision against it.
        /// </summary>
        internal ModelInformation.SupportedRevisions _supportedRevisions;

        internal Device_2000Series(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions) : base(modelInformation)
        {
            _supportedRevisions = supportedRevisions;
            MinPacketSize = 16 * 1024; // 16K, based on logger response
            // The 4-byte address matches the 4-byte Address parameter that LoadConfigParameters
            // places at offset 22.
            AddressByteLength = 4;
            // One tick per second (1 × 24 × 60 × 60 = 86400). LoadConfigParameters divides this by
            // 86400, so the time parameters get a scale of 1.
            Features.TicksPerDay = 1 * 24 * 60 * 60;
            // Matches the 4-byte Wrap parameter at offset 26.
            WrapByteLength = 4;
            Features.HasInternalClock = true;
            Features.CanStopOnReading = true;
            Features.HasStopDate = true;
            Features.HasWraparound = true;
            Features.RealTimeClockType = VelleNix.Configuration.RealTimeClockType.SecondSynchronous;
            Features.HasPassword = true;
            Features.HasDualPowerSource = true;
            Features.HasPowerStatus = true;
            // InitializeDisplayFeature and Complete2000Name are virtual and are called from this
            // base constructor. C# dispatches them to the most derived override before any derived
            // constructor body has run, so those overrides cannot rely on fields that a derived
            // constructor sets.
            this.InitializeDisplayFeature();
            this.Complete2000Name();
            Features.OperatingRange = new Range(-20, 60);
            Features.PromptStopOnDownload = true;
            // Runs after all feature flags are set. An unsupported revision throws here, so no
            // instance is produced for it.
            this.ValidateLoggerRevision(modelInformation.Revision);
            // Runs last because it reads ModelInformation.Revision only to decide
            // Features.HasBootloader.
            this.InitializeBootloader();
        }

        /// <summary>
        /// Gets a string containing the status of the device.
        /// </summary>
        public override string Status
        {
            get
            {
                // While an operation reports its own status text, that text replaces the
                // flag-derived status.
                if (!string.IsNullOrEmpty(OperationStatus))
                {
                    return OperationStatus;
                }

                string status = string.Empty;
                // For a running device, an active trigger wins. Otherwise, if the trigger feature
                // exists and any of the high, low or X/Y/Z axis triggers is enabled, the device is
                // waiting for a trigger. Otherwise it is plainly running.
                if (this.StatusFlags.Running)
                {
                    if (this.StatusFlags.TriggerActive)
                    {
                        status = Resources.Triggered;
                    }
                    else if (this.Features.TriggerFeatures.HasTrigger && this.TriggerSettings != null && (this.TriggerSettings.Status.IsHighTriggerEnabled || this.TriggerSettings.Status.IsLowTriggerEnabled
                 || this.TriggerSettings.Status.IsXAxisTriggerEnabled || this.TriggerSettings.Status.IsYAxisTriggerEnabled || this.TriggerSettings.Status.IsZAxisTriggerEnabled))
                    {
                        status = Resources.WaitingForTrigger;
                    }
                    else
                    {
                        status = Resources.Running;
                    }
                }
                else if (this.StatusFlags.Armed)
                {
                    // For an armed device, an active trigger again wins. Then an armed device with
                    // no data is waiting to start, or waiting for a manual start when the
                    // pushbutton is enabled but not yet pressed.
                    if (this.StatusFlags.TriggerActive)
                    {
                        status = Resources.Triggered;
                    }
                    else if (!this.StatusFlags.ContainsData)
                    {
                        if (this.StatusFlags.PushbuttonEnabled && !this.StatusFlags.PushbuttonActive)
                        {
                            status = Resources.WaitingForManualStart;
                        }
                        else
                        {
                            status = Resources.WaitingToStart;
                        }
                    }
                    else if (this.StatusFlags.PushbuttonEnabled && !this.StatusFlags.PushbuttonActive && this.Features.PushbuttonType == Device.DevicePushbuttonType.StartOnlyClock2000)
                    {
                        // An armed device that already holds data reports a manual-start wait only
                        // for the StartOnlyClock2000 pushbutton type with the button enabled and
                        // not pressed. In any other armed-with-data case the empty string is
                        // returned.
                        status = Resources.WaitingForManualStart;
                    }

                }
                else
                {
                    // Neither running nor armed, so the device is stopped.
                    status = Resources.Stopped;
                }
                return status;
            }
        }

        /// <summary>
        /// Gets or sets the start date for data logging, in local time.
        /// </summary>
        public override DateTime StartDate
        {
            get
            {
                // The parameter holds UTC.
                DateTime startDate = ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value;
                // The MinValueUTC sentinel means no start date is set. It is returned unconverted,
                // so local-offset conversion never shifts it.
                if (startDate != MinValueUTC)
                {
                    startDate = startDate.ToLocalTime();
                }
                return startDate;
            }
            set
            {
                // The start date cannot change while the device is armed, running or reading in
                // real time.
                if (IsArmed || IsRunning || IsRealtimeReading)
                {
                    throw new InvalidOperationException(ExceptionsRes.CannotChangeStopDateWhileRunning);
                }

                SystemTimeConfigParameter cp = (SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StartDate];
                // Drops sub-second ticks, because the clock counts whole seconds. For example,
                // 10:00:05.750 local is stored as 10:00:05 and then converted to UTC.
                DateTime startDate = value.Truncate(TimeSpan.TicksPerSecond);
                cp.Value = startDate.ToUniversalTime();
                OnPropertyChanged(nameof(StartDate));
            }
        }

        /// <summary>
        /// Gets or sets the reading interval for the device.
        /// </summary>
        public override Device.ReadingRateInfo ReadingRate
        {
            get
            {
                // The stored value is the interval in seconds.
                double rate = ((ExtendedReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value;
                // A zero interval, or one absent from the table that LoadReadingRates built,
                // yields a ReadingRateInfo of 0 instead of a failed lookup.
                if (rate == 0 || !this.SupportedReadingRatesDefinitions.ContainsKey(rate))
                {
                    return new ReadingRateInfo(0);
                }
                return this.SupportedReadingRatesDefinitions[rate];
            }
            set
            {
                // A null value is ignored. Otherwise only its Seconds value is written to the
                // parameter.
                if (value != null)
                {
                    ((ExtendedReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value = value.Seconds;
                }
            }
        }

        public MiWiWirelessStatusConfigParameter WirelessStatus
        {
            get { return (MiWiWirelessStatusConfigParameter)ConfigParameters[ConfigTypes.WirelessStatus]; }
        }

        /// <summary>
        /// Each get builds a new Bootloader2000Series on the current Stream. DoFirmwareUpdate reads
        /// it once and keeps that instance for the whole update.
        /// </summary>
        internal override BootloaderBase Bootloader
        {
            get
            {
                if (Features.HasBootloader)
                {
                    return new Bootloader2000Series(this.Stream);
                }
                throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }

        private void ValidateLoggerRevision(ModelRevision modelRevision)
        {
            // The device is taken offline before the exception, so the rejected logger is not left
            // in use.
            if (!this._supportedRevisions.Supports(modelRevision))
            {
                this.MakeOffline();
                throw new DeviceRevisionNotSupportedException(
                    string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, this.Name, modelRevision),
                    this.ModelInformation);
            }
        }
        protected virtual void InitializeDisplayFeature()
        {
            this.Features.HasDisplay = true;
            this.Features.HasConfigurableDisplaySettings = true;
        }

        protected virtual void InitializeBootloader()
        {
            // Only revisions with major 3 and a minor above 0 get a bootloader. For example, 3.1
            // and 3.5 qualify, while 3.0 and 4.2 do not.
            if (this.ModelInformation.Revision.Major == 3 && this.ModelInformation.Revision.Minor > 0)
            {
                this.Features.HasBootloader = true;
            }
        }

        protected override void AddPinger()
        {
            DevPinger = new DevicePingerEnhanced(this, true);
        }

        protected virtual void Complete2000Name()
        {
        }


        protected override void InitializeIcon()
        {
            Icon = Resources._2000_series;
        }

        /// <summary>
        /// Each first numeric argument is a byte offset into the configuration image, and a second
        /// number, where given, is the parameter's byte length. The layout is: bytes 0 to 3 hold
        /// the status word read by TranslateStatusFlags; display status is at 4, power status at 8,
        /// channel enable at 12 (5 bytes), address at 22, wrap at 26, trigger count at 30, launch
        /// time zone at 38, clock at 40, start date at 45, stop date at 55, stop address at 60,
        /// reading rate at 64 and serial number at 68. The device ID takes 12 bytes from 72, ending
        /// at 84, where the password begins.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // The optional parameters depend on Features, which the constructors set. A parameter
            // is absent from ConfigParameters when its feature is off.
            if (Features.HasDisplay)
            {
                ConfigParameters[ConfigTypes.DisplayStatus] = new Display2000StatusConfigParameter(4);
            }

            this.SetPowerStatusParameter();

            if (Features.HasToggleableChannels)
            {
                ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(12, 5);
            }

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);

            if (Features.TriggerFeatures.HasTrigger)
            {
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(30, 4, Endianness.LittleEndian);
            }

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2, Endianness.LittleEndian, Features.HasInternalClock);
            // Features.TicksPerDay / 86400 evaluates to 1 with the constructor's value, so the
            // clock, start and stop dates share a one-second scale.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("Clock (Local)", 40, 4, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(45, 4, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(55, 4, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(60, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(64);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(68, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(72, 12);

            if (Features.HasPassword)
            {
                ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(84, Endianness.BigEndian);
            }

            // Channel data starts at 132, directly after the 2-byte calibration date at 130.
            this.InitializeChannels(132);

            if (Features.DeviceType == SpecialDeviceType.Thermocouple)
            {
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(88, Features.UsesTCLowMVCal);
            }

            if (Features.RequiresCalibration)
            {
                // The ID (2 bytes at 128) and the date (2 bytes at 130) are adjacent, which
                // WriteCalibration relies on.
                ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(128, 2, Endianness.LittleEndian);
                ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(130, 2, Features.HasInternalClock);
            }

            if (Features.HasNameableChannels)
            {
                // Each nameable channel gets 10 bytes from offset 412. For example, 4 nameable
                // channels occupy 40 bytes, up to offset 452.
                ConfigParameters[ConfigTypes.ChannelNames] = new ChannelNamesConfigParameter(412, this.NameableChannels * 10);
            }
        }

        protected override void TranslateStatusFlags()
        {
            // Copies the 4-byte status word from the cached configuration image. Bit n is bit n %
            // 8 of byte n / 8, as ToggleClock's write of status[1] bit 1 for clock bit 9 shows. So
            // bits 4 to 11 span the top of byte 0 and the bottom of byte 1, and bits 29 and 30 lie
            // in byte 3.
            byte[] statMem = new byte[4];
            Array.Copy(Configuration, 0, statMem, 0, 4);
            this.StatusFlags.DND = statMem.BitTest(4);
            this.StatusFlags.TriggerActive = statMem.BitTest(5);
            this.StatusFlags.Running = statMem.BitTest(6);
            this.StatusFlags.Armed = statMem.BitTest(7);
            this.StatusFlags.ConfigurationEnabled = statMem.BitTest(8);
            this.StatusFlags.ClockEnabled = statMem.BitTest(9);
            this.StatusFlags.WraparoundEnabled = statMem.BitTest(10);
            this.StatusFlags.PushbuttonEnabled = statMem.BitTest(11);
            this.StatusFlags.PushbuttonActive = statMem.BitTest(29);
            // Bit 30 becomes a 0 or 1 TriggerEdge value.
            this.StatusFlags.TriggerEdge = (TriggerEdge)Convert.ToInt32(statMem.BitTest(30));

            // The address is the logged byte count, the same value DownloadInternal uses as its
            // end point.
            int address = (int)((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value;
            int wraps = 0;
            if (Features.HasWraparound)
            {
                // Wraps are read only for devices with wraparound, so the Wrap parameter must
                // exist whenever HasWraparound is true.
                wraps = ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value;
            }

            // Data is present once anything is written or memory has wrapped at least once. Reset
            // means stopped with no data, for example with address 0 and 0 wraps while not
            // running.
            StatusFlags.ContainsData = address > 0 || wraps > 0;
            StatusFlags.Reset = !StatusFlags.Running && !StatusFlags.ContainsData;
        }
        protected virtual void SetPowerStatusParameter()
        {
            // Power status sits at offset 8 of the configuration image.
            this.ConfigParameters[ConfigTypes.PowerStatus] = new PowerStatusConfigParameter(8);
        }

        /// <summary>
        /// Builds each measurement channel's calibration block back to back, starting at the given
        /// offset.
        /// </summary>
        protected override void DefineCalibration(int channelCalibrationLocation)
        {
            Endianness calibrationEndianness = Endianness.LittleEndian;
            int calibrationByteLength = 0;
            foreach (Channel chan in MeasurementChannels)
            {
                chan.Calibration = new CalibrationInfo(channelCalibrationLocation, this.ConfigParameters);
                // Coefficient 0 lives at location + 4 and coefficient 1 at location, so within a
                // block the second coefficient is stored first.
                chan.Calibration.AddParameter(new IEEE(channelCalibrationLocation + 4, calibrationEndianness, 0));
                chan.Calibration.AddParameter(new IEEE(channelCalibrationLocation, calibrationEndianness, 1));
                // The offset advances by each block's length. If a block is 8 bytes, for example,
                // the channels' blocks start at 132, 140, 148 and so on. The total becomes
                // CalibrationByteLength.
                channelCalibrationLocation += chan.Calibration.ByteLength;
                calibrationByteLength += chan.Calibration.ByteLength;
            }
            CalibrationByteLength = calibrationByteLength;
        }

        protected override void IntializeSupportedReadingRates()
        {
            // Passes 2 seconds as the shortest interval, so the sub-2-second entries are excluded.
            this.LoadReadingRates(2);
        }

        /// <summary>
        /// Builds the table of allowed intervals in seconds. Despite the parameter name, each
        /// candidate is kept only when it is at least maxRate, so maxRate is the shortest interval
        /// allowed. Of the 36 candidates from 0.125 to 86400, maxRate 2 keeps 32 (2, 3, and up to
        /// 86400).
        /// </summary>
        protected override void LoadReadingRates(double maxRate)
        {
            // Clearing first means a repeated call starts from an empty table, so Add never meets
            // a key that is already present.
            this.SupportedReadingRatesDefinitions.Clear();
            if (0.125 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo(0.125)); }
            if (0.25 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo(0.25)); }
            if (0.5 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo(0.5)); }
            if (1 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(1)); }
            if (2 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(2)); }
            if (3 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(3)); }
            if (4 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(4)); }
            if (5 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(5)); }
            if (6 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(6, new ReadingRateInfo(6)); }
            if (7 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(7, new ReadingRateInfo(7)); }
            if (8 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(8, new ReadingRateInfo(8)); }
            if (9 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(9, new ReadingRateInfo(9)); }
            if (10 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(10)); }
            if (15 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(15)); }
            if (30 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(30)); }
            if (60 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(60)); }
            if (120 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(120)); }
            if (180 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(180)); }
            if (240 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(240)); }
            if (300 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(300)); }
            if (360 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(360)); }
            if (420 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(420, new ReadingRateInfo(420)); }
            if (480 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(480)); }
            if (540 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(540, new ReadingRateInfo(540)); }
            if (600 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(600)); }
            if (900 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(900)); }
            if (1800 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(1800)); }
            if (3600 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(3600, new ReadingRateInfo(3600)); }
            if (7200 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(7200, new ReadingRateInfo(7200)); }
            if (10800 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(10800, new ReadingRateInfo(10800)); }
            if (14400 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(14400, new ReadingRateInfo(14400)); }
            if (18000 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(18000, new ReadingRateInfo(18000)); }
            if (21600 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(21600, new ReadingRateInfo(21600)); }
            if (28800 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(28800, new ReadingRateInfo(28800)); }
            if (43200 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(43200, new ReadingRateInfo(43200)); }
            if (86400 >= maxRate)
            { this.SupportedReadingRatesDefinitions.Add(86400, new ReadingRateInfo(86400)); }
        }

        protected override void InitializeDefaultConfiguration(bool firstTimeSetup)
        {
            // Today's date at a fixed local time of day. The assignment goes through the StartDate
            // setter, so it is truncated, stored as UTC, and throws if the device is armed or
            // running.
            this.StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // Requires the 10-second entry to exist, which holds only when LoadReadingRates was
            // given a maxRate of 10 or less.
            ReadingRate = SupportedReadingRatesDefinitions[10];
            // Address is in bytes: 1000 readings times the bytes per reading. For example, 4-byte
            // readings give 4000.
            Address = 1000 * ReadingByteLength;
        }
        /// <summary>
        /// Returns the logged readings as a Dataset, or null when nothing is logged or the
        /// operation is cancelled. The finally block clears progress, status and IsBusy on every
        /// path, including early returns and exceptions.
        /// </summary>
        protected override Dataset DownloadInternal(bool ignoreStartTime)
        {
            int readingsStop;
            try
            {
                StartOperation();
                Wake();
                // Refreshing the configuration also copies the serial bytes to the stream, and
                // ReadPacket's CRC checks need them.
                UpdateConfiguration();
                const int maxRetries = 4;
                IsBusy = true;
                if (!ignoreStartTime)
                {
                    // Unless ignoreStartTime forces a full read, an empty log returns null.
                    // Emptiness means no readings, or address 0 with no wraps (wraps count only
                    // when the device supports wraparound).
                    if (Readings == 0 || (Address == 0 && (!Features.HasWraparound || Wraps == 0)))
                        return null;
                }
                if (StatusFlags.Running)
                {
                    // A running device may be downloaded only when the model does not require
                    // stopping and wrap is not enabled.
                    if (Features.RequiresStopOnDownload || IsWrapEnabled)
                    {
                        throw new InvalidOperationException(ExceptionsRes.DeviceMustBeStoppedBeforeDownload);
                    }
                }

                // By default the read ends at the logged byte count. Once memory has wrapped, or
                // when ignoreStartTime is set, all of ModelInformation.Memory is read, because the
                // oldest data is no longer at address 0.
                readingsStop = Address;
                if (ignoreStartTime || (Features.HasWraparound && StatusFlags.WraparoundEnabled && Wraps > 0))
                {
                    readingsStop = (int)ModelInformation.Memory;
                }

                int readingsStart = 0;
                // Requests are at most 6144 bytes, and the last one is cut to what remains. For
                // example, with readingsStop 15000 the requests are 6144 at 0, 6144 at 6144 and
                // 2712 at 12288.
                const int maxBytes = 6144; // max bytes to initially request
                int index = 1;
                List<byte> allBytes = new List<byte>();
                // Total and progress are both offset by one, so progress reaches the total exactly
                // when readingsStart reaches readingsStop.
                OperationProgress.Total = readingsStop + 1;
                // The clone is taken before any packet is read and is handed to
                // TranslateDataToReading with the collected bytes.
                Device clone = this.Clone();

                while (readingsStart < readingsStop)
                {
                    // check for cancellation 
                    AsyncContext asyncContext = this.AsyncOpContext;
                    // Cancellation is checked once per packet. Returning null still runs the
                    // finally cleanup.
                    if (asyncContext != null && asyncContext.CancellationPending)
                    {
                        return null;
                    }
                    OnStatusChanged(string.Format(Resources.DownloadingNumFormat, GetProgressPercentage(readingsStart + 1, readingsStop)));

                    byte[] data;
                    if (readingsStart + maxBytes > readingsStop)
                    {
                        data = ReadPacket(maxRetries, readingsStart, readingsStop - readingsStart, index++);
                    }
                    else
                    {
                        data = ReadPacket(maxRetries, readingsStart, maxBytes, index++);
                    }
                    allBytes.AddRange(data);
                    // Advances by the bytes actually returned, because ReadPacket may halve its
                    // request size after a bad packet. A shorter packet therefore moves the
                    // position by less and the loop continues from there.
                    readingsStart += data.Length;

                    OperationProgress.Progress = readingsStart + 1;
                    OnProgressChanged();
                }
                OnStatusChanged(Resources.ProcessingReadings);
                Dataset returnVal = TranslateDataToReading(allBytes.ToArray(), ignoreStartTime, clone);

                // Marks success. The finally block still calls StopOperation(false) afterwards on
                // every path.
                StopOperation(true);

                return returnVal;
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                OperationProgress.Reset();
                OnProgressChanged();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads data from the device.
        /// </summary>
        /// <param name="maxRetries">The maximum number of attempts.</param>
        /// <param name="address">The address.</param>
        /// <param name="maxReqBytes">The maximum requested bytes.</param>
        /// <param name="packetID">The packet identifier.</param>
        /// <returns>The data received from the device.</returns>
        private byte[] ReadPacket(int maxRetries, int address, int maxReqBytes, int packetID)
        {
            // Makes up to maxRetries attempts and throws TimeoutException naming packetID if none
            // succeeds.
            CommStream commStream = Stream;

            for (int retries = 0; retries < maxRetries; retries++)
            {
                // A disconnect aborts at once instead of spending the remaining attempts.
                if (!COMConnected)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceDisconnected);
                }
                // The command is rebuilt each attempt, because maxReqBytes may have changed.
                var commandStruct = ((Command2000Series)CommandSet).ReadPacket(address, maxReqBytes);

                // Send command & collect response
                byte[] retVal = new byte[maxReqBytes];
                commStream.SendCommandCollectResponse(commandStruct, out retVal);
                // The reply is validated against the CRC flag of the command and the stream's
                // serial bytes, which UpdateConfiguration keeps current.
                var packet = new Packet2000Series(retVal, commandStruct.PerformValidation, commStream.SerialBytes);
                if (packet.PacketValid)
                {
                    // Both the address and the length must equal the request. A valid but
                    // mismatched packet is retried at the same size.
                    if (packet.Address == address && packet.Length == maxReqBytes)
                    {
                        // Valid packet response
                        return packet.DataBytes;
                    }
                    // Address or length mismatch, retry
                }
                else
                {
                    // An invalid packet halves the request for the next attempt. For example, 6144
                    // becomes 3072, then 1536, then 768 over the four attempts DownloadInternal
                    // allows.
                    maxReqBytes /= 2;
                }
            }

            throw new TimeoutException(string.Format(ExceptionsRes.UnableToReadPacketFormat, packetID));
        }

        internal override void UpdateConfiguration()
        {
            base.UpdateConfiguration();

            CommStream commandCom = Stream;
            if (commandCom != null)
            {
                // The serial number's configuration bytes go to the stream, and Packet2000Series
                // includes them in its CRC check. Downloads therefore refresh the configuration
                // before reading packets.
                commandCom.SerialBytes = ((SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber]).ConfigBytes;
            }
        }
        /// <summary>
        /// Translates a reading.
        /// </summary>
        /// <param name="readingValue">The reading value.</param>
        /// <param name="rawData">The raw data.</param>
        /// <param name="ignoreCalibration">Indicates calibration points should be ignored.</param>
        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] rawData, bool ignoreCalibration)
        {
            // The result has one slot per measurement channel. Disabled channels keep a null slot
            // and consume no bytes, which is why CreateAnnotation skips null entries.
            Device.ReadingData[] tempData = new Device.ReadingData[this.MeasurementChannels.Count];
            int currentByte = 0;
            // A record is laid out as an optional timestamp followed by each enabled channel's
            // bytes in channel order. For example, with a 4-byte timestamp and three 2-byte
            // channels where the middle one is disabled, channel 0 is read at byte 4 and channel 2
            // at byte 6.
            if (this.NeedsTimeStamps)
            {
                currentByte += this.Features.TimestampByteLength;
            }
            for (int i = 0; i < MeasurementChannels.Count; i++)
            {
                if (MeasurementChannels[i].Enabled)
                {
                    double temp = MeasurementChannels[i].TranslateBytesToReading(rawData, currentByte);
                    if (!ignoreCalibration)
                    {
                        // Calibration is applied to the raw value before clamping. Thermocouple
                        // channels are never clamped.
                        temp = MeasurementChannels[i].Calibrate(temp);
                    }
                    if (!MeasurementChannels[i].HasThermocouple)
                    {
                        temp = MeasurementChannels[i].Clamp(temp);
                    }

                    // When the next channel's unit is a thermocouple voltage, its thermocouple
                    // type is set from the device here, before that channel's bytes are translated
                    // in the next pass of the loop.
                    if (MeasurementChannels.Count > i + 1 && MeasurementChannels[i + 1].SensorUnit is VelleNix.Units.ITemp && MeasurementChannels[i + 1].SensorUnit.Type == VelleNix.Units.UnitType.TCVoltage)
                    {
                        ((VelleNix.Units.VoltageTC)MeasurementChannels[i + 1].SensorUnit).TCType = ThermocoupleType;
                    }
                    Device.ReadingData datum = new Device.ReadingData(temp);
                    AddMetAlarmThresholds(MeasurementChannels[i], datum);

                    if (MeasurementChannels[i].Enabled)
                    {
                        // The status is decoded from the same bytes as the value, so a sentinel
                        // code is reported as a status rather than as a measurement.
                        datum.Status = DecodeStatusBytes(rawData, currentByte, MeasurementChannels[i].Length);
                        if (datum.Status != Device.ReadingStatus.OK)
                        {
                            DebugOut.WriteLine("Device_2000Series", "Reading status {0} at byte {1} for measurement channel {2}", datum.Status, currentByte, i);
                        }
                    }
                    else
                    {
                        datum.Status = Device.ReadingStatus.Disabled;
                    }
                    tempData[i] = datum;
                    // The offset advances only for enabled channels, matching the record layout.
                    currentByte += MeasurementChannels[i].Length;
                }
            }
            readingValue.ChannelValues = new System.Collections.ObjectModel.ReadOnlyCollection<Device.ReadingData>(tempData);
        }
        private string DebugPrintDatasetMeasurement(Channel c, int seq, byte[] data)
        {
            // Formats the channel's value at offset seq followed by its raw bytes in parentheses.
            return string.Format("{0} "/*Value*/ + "({1})" /*Hex String*/,
                c.TranslateBytesToReading(data, seq),
                data.Skip(seq).Take(c.Length).ToDebugString()
            );
        }

        void IAnnotation.CreateAnnotation(ReadingList readings)
        {
            // A single reading has no predecessor, so the only possible mark is the unplugged
            // annotation. The method expects at least one reading, because the other branch
            // indexes the last two.
            if (readings.Count == 1)
            {
                var cv = readings[0].ChannelValues.Where(t => t != null).ToList();
                //just the first reading
                foreach (var c in cv)
                {
                    if (c.Status == Device.ReadingStatus.Unplugged)
                    {
                        c.Annotation = Resources.ChannelUnplugged;
                    }
                }
            }
            else
            {
                // Only the last two readings are compared, and either the current or the previous
                // entry is marked.
                Device.ReadingValue current = readings[readings.Count - 1];
                Device.ReadingValue previous = readings[readings.Count - 2];

                //sift through the current readings
                //if the previous reading was unplugged and the current reading is ok...
                //set previous entry to ch unplugged
                for (int i = 0; i < this.MeasurementChannels.Count; i++)
                {
                    //annotations
                    var measurementValue = current.ChannelValues[i];
                    if (measurementValue != null)
                    {
                        var previousMeasurementValue = previous.ChannelValues[i];
                        if (previousMeasurementValue != null)
                        {
                            // OK followed by unplugged annotates the last good reading. Unplugged
                            // followed by OK turns the new reading into a discontinuity marked as
                            // connected.
                            if (previousMeasurementValue.Status == Device.ReadingStatus.OK && measurementValue.Status == Device.ReadingStatus.Unplugged)
                            {
                                previousMeasurementValue.Annotation = Resources.ChannelUnplugged;
                            }
                            else if (previousMeasurementValue.Status == Device.ReadingStatus.Unplugged && measurementValue.Status == Device.ReadingStatus.OK)
                            {
                                measurementValue.Status = Device.ReadingStatus.Discontinuity;
                                measurementValue.Annotation = Resources.ChannelConnected;
                            }
                        }

                        // This check runs after the transition check, so a reset overrides it. The
                        // reset reading carries the previous value when there is one, because it
                        // holds no real measurement of its own.
                        if (measurementValue.Status == Device.ReadingStatus.Reset)
                        {
                            // doesn't have a true reading, key off of the previous reading if it exists
                            if (previousMeasurementValue != null)
                            {
                                measurementValue.Value = previousMeasurementValue.Value;
                            }
                            measurementValue.Status = Device.ReadingStatus.Discontinuity;
                            measurementValue.Annotation = Resources.DeviceReset;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps reserved raw codes to reading statuses. sensorIsTemp is true when
        /// ThermocoupleType.IsTemperature() returns false. In that case 3-byte readings are always
        /// OK and 2-byte readings use the signed table.
        /// </summary>
        protected virtual Device.ReadingStatus DecodeStatusBytes(byte[] rawData, int byteIndex, int byteLength)
        {
            int reading;
            bool sensorIsTemp = !ThermocoupleType.IsTemperature();
            if (byteLength == 3 && sensorIsTemp)
            {
                return Device.ReadingStatus.OK;
            }

            // Little-endian assembly. For example, bytes 0xFE 0xFF give 65534, and 3-byte data
            // 0xFC 0xFF 0xFF gives 16777212, which maps to Reset.
            reading = (rawData[byteIndex + 1] << 8) + (rawData[byteIndex + 0]);
            if (byteLength == 3)
            {
                reading += rawData[byteIndex + 2] << 16;
            }

            switch (byteLength)
            {
                case 2:
                    if (sensorIsTemp)
                    {
                        // The unchecked cast reinterprets the 16 bits as signed. For example,
                        // 65534 becomes -2, which is OK here but Errored in the unsigned table.
                        return this.GetReadingStatusTwoByteSigned(unchecked((short)reading));
                    }
                    else
                    {
                        return this.GetReadingStatusTwoByteUnsigned(reading);
                    }
                case 3:
                    return this.GetReadingStatusThreeByteUnsigned(reading);
                // Lengths other than 2 and 3 carry no status codes.
                default:
                    return Device.ReadingStatus.OK;
            }
        }

        private Device.ReadingStatus GetReadingStatusThreeByteUnsigned(int reading)
        {
            // 16777215 is 0xFFFFFF, the largest 24-bit value. The reserved codes are the two
            // lowest values and the four highest (0xFFFFFF down to 0xFFFFFC). Every other value is
            // a normal reading.
            switch (reading)
            {
                case 0:
                    return Device.ReadingStatus.UnderRange;
                case 1:
                    return Device.ReadingStatus.Unplugged;
                case 16777215:
                    return Device.ReadingStatus.OverRange;
                case 16777214:
                    return Device.ReadingStatus.Errored;
                case 16777213:
                    return Device.ReadingStatus.Other;
                case 16777212:
                    return Device.ReadingStatus.Reset;
                default:
                    return Device.ReadingStatus.OK;
            }
        }
        private Device.ReadingStatus GetReadingStatusTwoByteUnsigned(int reading)
        {
            // The same scheme for 16 bits: 0 and 1 at the bottom, and 65535 (0xFFFF) down to 65532
            // at the top.
            switch (reading)
            {
                case 0:
                    return Device.ReadingStatus.UnderRange;
                case 1:
                    return Device.ReadingStatus.Unplugged;
                case 65535:
                    return Device.ReadingStatus.OverRange;
                case 65534:
                    return Device.ReadingStatus.Errored;
                case 65533:
                    return Device.ReadingStatus.Other;
                case 65532:
                    return Device.ReadingStatus.Reset;
                default:
                    return Device.ReadingStatus.OK;
            }
        }

        private Device.ReadingStatus GetReadingStatusTwoByteSigned(int reading)
        {
            // The reading comes assembled unsigned (0 to 65535); its codes are those of its signed 16-bit value.
            switch ((short)reading)
            {
                // In two's complement the bottom codes sit at 0x8000 and 0x8001 and the top codes
                // at 0x7FFF down to 0x7FFC.
                case -32768:
                    return Device.ReadingStatus.UnderRange;
                case -32767:
                    return Device.ReadingStatus.Unplugged;
                case 32767:
                    return Device.ReadingStatus.OverRange;
                case 32766:
                    return Device.ReadingStatus.Errored;
                case 32765:
                    return Device.ReadingStatus.Other;
                case 32764:
                    return Device.ReadingStatus.Reset;
                default:
                    return Device.ReadingStatus.OK;
            }
        }


        protected override void WriteStartDate(bool armImmediate, LaunchDateTimeZoneConfigParameter ltParam, StartDateConfigParameter sdParam, TimeConfigParameter startParam = null)
        {
            const int MAXDELTA = 2; // 2 seconds
            // The clock is synchronized and the time zone written before the launch date, so the
            // date is interpreted against the new clock.
            SynchronizeClock();
            WriteTimeZone();
            DateTime launchDate = sdParam.Value;
            DateTime time;
            // Immediate arming writes the stored start date as is, then fails if that instant is
            // already past by the time the write has finished.
            if (armImmediate)
            {
                // write out launch date before the arm command
                WriteLaunchDate(launchDate.ToLocalTime());
                time = launchDate.ToUniversalTime();
                TimeSpan delta = time.Subtract(DateTime.UtcNow);
                if (delta.TotalSeconds <= 0)
                {
                    throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
                }
            }
            else
            {
                // Otherwise the launch date is set to now plus a lead time, with up to three
                // tries. If a write finishes after its target, the lead grows by the overshoot
                // plus 2 seconds. For example, a 2-second lead with a 3.5-second write overshoots
                // by 1.5, so the next lead is 5.5 seconds.
                double seconds = 2.0;
                double deltaSeconds = 0;
                for (int i = 0; i < 3; i++)
                {
                    time = DateTime.UtcNow;
                    DateTime startDate = time.AddSeconds(seconds);
                    WriteLaunchDate(startDate.ToLocalTime());
                    time = DateTime.UtcNow;
                    TimeSpan diff = time.Subtract(startDate);
                    deltaSeconds = diff.TotalSeconds;
                    // The write completed before its target instant, so the logger will start in
                    // the future as required.
                    if (deltaSeconds <= 0) { return; } // return if wrote timely
                    seconds += deltaSeconds + MAXDELTA;
                }
                throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
            }
        }
        internal void ResetStartDate()
        {
            //set the start date to the epoch
            ToggleConfiguration(true);
            // WriteLaunchDate converts its argument to UTC, so the epoch is passed as local time,
            // and the write is bracketed by enabling and disabling configuration.
            DateTime startDate = Extensions.MTEPOCH.ToLocalTime();
            WriteLaunchDate(startDate);
            ToggleConfiguration(false);
        }
        internal void SynchronizeClock()
        {
            // The clock is stopped first, so the time written does not run on before it is valid.
            ToggleClock(false);
            double seconds = 2.0, secPast = 0;
            DateTime now;
            const int MAXDELTA = 2; // 2 seconds
            int tries = 0;
            do
            {
                // Each try writes a time that lies ahead by the lead. A try succeeds when the
                // write finishes before that time. Otherwise the lead grows by the overshoot plus
                // 2 seconds, with a 27 ms pause between tries.
                now = DateTime.UtcNow.AddSeconds(seconds);
                WriteClock(now);
                secPast = DateTime.UtcNow.Subtract(now).TotalSeconds;
                if (secPast <= 0) { break; } // break 
                seconds += secPast + MAXDELTA;
                tries++;
                System.Threading.Thread.Sleep(27);
            } while (tries < 3);
            // tries reaches 3 only when all three tries were late, because a successful try breaks
            // before incrementing it.
            if (tries >= 3)
            {
                throw new TimeoutException(ExceptionsRes.UnableToSynchronizeClock);
            }
            // Waits in 100 ms steps until the wall clock reaches the written time, then restarts
            // the logger clock. The logger therefore starts counting from the written value at
            // roughly that instant.
            while ((secPast = DateTime.UtcNow.Subtract(now).TotalSeconds) < 0)
            {
                System.Threading.Thread.Sleep(100);
            }
            ToggleClock(true);
        }

        /// <summary>
        /// Starts (true) or stops (false) the logger's clock: bit 9 of the status word (the first
        /// four configuration bytes, read by TranslateStatusFlags) is written back to the logger.
        /// </summary>
        private void ToggleClock(bool enable)
        {
            byte[] status = new byte[4];
            // The other status bits are written back exactly as last read, so the cached
            // Configuration must reflect the device. All four bytes go to EEPROM address 0.
            Array.Copy(Configuration, 0, status, 0, 4);
            status[1] = status[1].BitSet(1, enable);
            if (!Stream.SendCommandCollectResponse(CommandSet.WriteEEPROMData(0, status)))
            {
                throw new TimeoutException(ExceptionsRes.UnableToToggleClock);
            }
        }

        /// <summary>
        /// Writes <paramref name="time"/> to the logger's clock.
        /// </summary>
        private void WriteClock(DateTime time)
        {
            // Only the clone gets the new value. The Clock entry in ConfigParameters is not
            // assigned here.
            SystemTimeConfigParameter clock = (SystemTimeConfigParameter)ConfigParameters[ConfigTypes.Clock].Clone();
            clock.Value = time;
            if (!Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(clock)))
            {
                throw new TimeoutException(ExceptionsRes.UnableToWriteClock);
            }
        }

        /// <summary>
        /// Writes the device's TimeZoneConfigParameter.
        /// </summary>
        protected void WriteTimeZone()
        {
            // A clone is given the time zone from MTTimeZone.ReadTimeZoneByWindowsName and written
            // to the device.
            LaunchDateTimeZoneConfigParameter ltParam = (LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone].Clone();
            ltParam.TimeZone = MTTimeZone.ReadTimeZoneByWindowsName();

            const int MAXTRIES = 3;

            for (int i = 0; i < MAXTRIES; i++)
            {
                // The send result is not checked. Success is judged instead by re-reading the
                // configuration and comparing the eTimeZone value, with up to three tries before
                // TimeoutException.
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(ltParam));
                UpdateConfiguration();
                if (((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone.eTimeZone == ltParam.TimeZone.eTimeZone) { return; }
            }

            throw new TimeoutException(ExceptionsRes.UnableToWriteTimeZone);
        }

        protected void WriteLaunchDate(DateTime launchDate)
        {
            // Truncated to whole seconds first, so it can equal the value read back from the
            // device, which holds whole seconds.
            launchDate = launchDate.Truncate(TimeSpan.TicksPerSecond);
            launchDate = launchDate.ToUniversalTime();
            const int MAXTRIES = 3;

            for (int i = 0; i < MAXTRIES; i++)
            {
                ((StartDateConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value = launchDate;
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(ConfigParameters[ConfigTypes.StartDate]));
                UpdateConfiguration();
                if (((StartDateConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value == launchDate) { return; }
            }

            throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
        }

        internal override void WriteCalibration(DateTime calTime, bool setFactoryDefault)
        {
            // With the lengths LoadConfigParameters assigns, this is 2 + 2 = 4 bytes. Both
            // parameters must have been loaded, which happens only when RequiresCalibration is
            // set.
            int byteLength = ConfigParameters[ConfigTypes.CalibrationDate].Length + ConfigParameters[ConfigTypes.CalibrationID].Length;
            // The calibration ID (2 bytes at 128) and date (2 bytes at 130) are adjacent, so one
            // write from the ID location covers both and the channels' calibration after them (from 132).
            // Both exist only when RequiresCalibration is set.
            int byteLocation = ConfigParameters[ConfigTypes.CalibrationID].Location;
            WriteCalibrationToDevice(byteLocation, byteLength, calTime, setFactoryDefault);
        }

        /// <summary>
        /// Returns null when the duplicate check fails, the port is not connected, or the device
        /// returns no image. Otherwise it draws the 128 × 64 pixel monochrome display.
        /// </summary>
        public virtual Bitmap GetDisplayImage()
        {
            if (!Features.HasDisplay)
            {
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveADisplay);
            }

            if (CheckForDuplicate() != DevicePingReturn.DeviceConnectedOK)
            {
                return null;
            }

            byte[] image = null;

            if (COMConnected)
            {
                Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).GetDisplayImage(), out image);
            }

            if (image == null || image.Length == 0)
            {
                return null;
            }
            else
            {
                // Bits run down each column before moving to the next, so pixel (x, y) is bit x ×
                // 64 + y. For example, (1, 0) is bit 64, which is byte 8, bit 0. A full image
                // takes 8192 bits, or 1024 bytes. Set bits become black, and the remaining pixels
                // keep the bitmap's initial value.
                Bitmap retVal = new Bitmap(128, 64);
                int y = 0;
                int x = 0;
                int pos = 0;
                for (x = 0; x < retVal.Width; x++)
                {
                    for (y = 0; y < retVal.Height; y++)
                    {
                        if (image.BitTest(pos++))
                        { retVal.SetPixel(x, y, Color.Black); }
                    }
                }
                return retVal;
            }
        }

        public virtual void SendUICommand(byte command)
        {
            if (!Features.HasDisplay)
            {
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveADisplay);
            }

            // Forwards a single interface command byte. The response is not checked.
            Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).SendInterfaceCommand(command));
        }

        internal void SoftwareReset()
        {
            // Does nothing unless the duplicate check reports the device connected and the port is
            // open. Configuration is enabled before the reset command is sent.
            if (CheckForDuplicate() != DevicePingReturn.DeviceConnectedOK) { return; }
            if (COMConnected)
            {
                ToggleConfiguration(true);
                Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).FirmwareReset());
            }
        }

        private void OnBootloaderProgressChanged(int progress, int total, int offset)
        {
            OperationProgress.Total = total;
            // The bootloader's progress plus an offset is reported against the bootloader's total.
            OperationProgress.Progress = progress + offset;
            OnProgressChanged();
        }

        protected override void DoFirmwareUpdate(Stream firmwareUpdateStream, bool ignoreCheck)
        {
            try
            {
                IsBusy = true;

                // The bootloader instance is read once, so the event handlers and the firmware
                // loaded are all on the same object.
                BootloaderBase b = this.Bootloader;
                b.ProgressChanged += new BootloaderBase.BootloaderProgressChangedEventHandler(this.OnBootloaderProgressChanged);
                b.StatusChanged += new BootloaderBase.BootloaderStatusChangedEventHandler(this.OnStatusChanged);
                b.LoadFirmware(firmwareUpdateStream);
                // The image is loaded and checked against the model before any reset or transfer.
                // ignoreCheck is passed straight through.
                b.CheckImageCompatibility(this.ModelInformation, ignoreCheck);

                if (!(this is IBluetoothDevice))
                {
                    this.OnStatusChanged(Resources.ResettingDevice);
                }

                // Only BootloaderException is retried. The counter is tested before it increments,
                // so failures at 0 through 3 retry and the fifth failure rethrows, allowing up to
                // five attempts. Other exceptions leave at once.
                int i = 0;
                while (true)
                {
                    try
                    {
                        // Devices that implement IBluetoothDevice are not software-reset before
                        // each transfer attempt.
                        if (!(this is IBluetoothDevice))
                        {
                            this.SoftwareReset();
                        }

                        b.SendFirmwareToDevice();

                        break;
                    }
                    catch (BootloaderBase.BootloaderException)
                    {
                        if (i++ > 3)
                        {
                            throw;
                        }

                        DebugOut.WriteLine("Retry", "Received a retry to update the logger");
                    }
                }
            }
            finally
            {
                // IsBusy is cleared only when a stream still exists.
                if (Stream != null)
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Parses one download reply. The frame is 0xAA 0xAA, a 4-byte address at 2, a 2-byte
        /// length at 6, the data from 8, two CRC bytes, then 0xBB 0xBB, for a total of length + 12.
        /// For example, 6144 data bytes make a 6156-byte frame.
        /// </summary>
        internal class Packet2000Series
        {
            private int address;
            private int length;
            private byte[] data;
            private bool isValid;

            internal Packet2000Series(byte[] retStuff, bool performValidation, byte[] serialBytes)
            {
                // The packet is marked invalid first, so every early return leaves PacketValid
                // false. Fields set before that return may still hold partial values.
                SetPacketValid(false);
                if (retStuff.Length < 12)
                {
                    return;
                }
                if (retStuff[0] != 0xAA || retStuff[1] != 0xAA)
                {
                    return;
                }
                if (retStuff[retStuff.Length - 1] != 0xBB || retStuff[retStuff.Length - 2] != 0xBB)
                {
                    return;
                }
                // BitConverter reads in the host byte order.
                SetAddress(BitConverter.ToInt32(retStuff, 2));
                SetLength(BitConverter.ToInt16(retStuff, 6));
                // The 2-byte length is signed, so a length above 32767 reads as negative and is
                // rejected.
                if (Address < 0 || Length < 0) { return; }
                // The frame size must agree exactly with the declared length, which also places
                // the CRC and trailer bytes.
                if (retStuff.Length != this.Length + 12)
                {
                    return;
                }
                SetData(new byte[this.Length]);
                Array.Copy(retStuff, 8, DataBytes, 0, this.Length);
                if (performValidation)
                {
                    // The CRC is checked over the address, length, data and the device serial
                    // bytes, followed by the two received CRC bytes. CCITT Test then checks the
                    // whole sequence, so a reply meant for another serial number fails.
                    List<byte> crcPlus = new List<byte>();
                    crcPlus.AddRange(BitConverter.GetBytes(Address));
                    crcPlus.AddRange(BitConverter.GetBytes((short)Length));
                    crcPlus.AddRange(DataBytes);
                    crcPlus.AddRange(serialBytes);
                    crcPlus.Add(retStuff[retStuff.Length - 4]);
                    crcPlus.Add(retStuff[retStuff.Length - 3]);

                    if (!new CRCGenerator(CRCGenerator.CRCType.CCITT).Test(crcPlus.ToArray()))
                    {
                        return; //failing crc
                    }
                }
                SetPacketValid(true);
            }

            internal int Address
            {
                get { return address; }
            }

            private void SetAddress(int address)
            {
                this.address = address;
            }

            internal int Length
            {
                get { return length; }
            }

            private void SetLength(int length)
            {
                this.length = length;
            }

            internal byte[] DataBytes
            {
                get { return data; }
            }

            private void SetData(byte[] data)
            {
                this.data = data;
            }

            internal bool PacketValid
            {
                get { return isValid; }
            }

            private void SetPacketValid(bool isValid)
            {
                this.isValid = isValid;
            }
        }
    }
}
