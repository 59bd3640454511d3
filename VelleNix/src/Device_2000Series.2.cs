/*
 * Implements an abstract logging-device family that talks to hardware through a command stream and
 * a byte-level configuration block. The constructor fixes the feature flags first, because
 * LoadConfigParameters, the status logic and the download path all branch on them. Status bits and
 * config parameters are decoded from the configuration bytes, which UpdateConfiguration refreshes.
 * UpdateConfiguration also copies the serial bytes onto the stream, and the packet checksum uses
 * them. A download reads memory in framed packets validated by Packet2000Series, then turns each
 * reading into per-channel values and status codes. The clock, time zone and launch date are each
 * written, read back and retried.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using MTTimeZone = MTCommon.MTTimeZone;
using Range = MTCommon.Range;

namespace VelleNix
{
    internal abstract class Device_2000Series : Device, IAnnotation
    {
        /// <summary>
        /// Set of firmware revisions this device family accepts. The constructor checks the
        /// logger's revision against it, and an unsupported revision makes the object unusable.
        /// </summary>
        internal ModelInformation.SupportedRevisions _supportedRevisions;

        /// <summary>
        /// Sets the feature flags before calling the virtual hooks, so subclass overrides of
        /// InitializeDisplayFeature and Complete2000Name can rely on them. Revision validation
        /// comes near the end and throws if the revision is not supported. InitializeBootloader
        /// runs only after validation has passed.
        /// </summary>
        internal Device_2000Series(ModelInformation info, ModelInformation.SupportedRevisions supportedRevisions)
            : base(info)
        {
            _supportedRevisions = supportedRevisions;
            MinPacketSize = 16384;
            AddressByteLength = 4;
            // One tick per second: 86400 ticks per day. LoadConfigParameters divides this by
            // 60*60*24 to get the ticks-per-second argument, which works out to 1.
            Features.TicksPerDay = 86400;
            WrapByteLength = 4;
            Features.HasInternalClock = true;
            Features.CanStopOnReading = true;
            Features.HasStopDate = true;
            Features.HasWraparound = true;
            Features.RealTimeClockType = RealTimeClockType.SecondSynchronous;
            Features.HasPassword = true;
            Features.HasDualPowerSource = true;
            Features.HasPowerStatus = true;
            InitializeDisplayFeature();
            Complete2000Name();
            Features.OperatingRange = new Range(-20, 60);
            Features.PromptStopOnDownload = true;
            // Throws DeviceRevisionNotSupportedException after taking the device offline, so
            // construction fails for unsupported firmware.
            ValidateLoggerRevision(info.Revision);
            InitializeBootloader();
        }

        #region Properties
        /// <summary>
        /// Status of logging device.
        /// </summary>
        public override string Status
        {
            // Precedence runs as follows. A non-empty OperationStatus always wins. Then come
            // running states, then armed states, and Stopped is used only when the device is
            // neither running nor armed. An armed logger that holds data, and doesn't match the
            // pushbutton case, returns an empty string.
            get
            {
                if (!String.IsNullOrEmpty(OperationStatus))
                {
                    return OperationStatus;
                }

                string status = string.Empty;

                if (StatusFlags.Running)
                {
                    if (StatusFlags.TriggerActive)
                    {
                        status = VelleNix.Properties.Resources.Triggered;
                    }
                    else
                    {
                        // "Waiting for trigger" is shown only when the model supports triggers,
                        // settings have been loaded, and at least one high, low or axis trigger is
                        // enabled. Otherwise a running, untriggered device reports Running.
                        if (Features.TriggerFeatures.HasTrigger && TriggerSettings != null &&
                            (TriggerSettings.Status.IsHighTriggerEnabled ||
                             TriggerSettings.Status.IsLowTriggerEnabled ||
                             TriggerSettings.Status.IsXAxisTriggerEnabled ||
                             TriggerSettings.Status.IsYAxisTriggerEnabled ||
                             TriggerSettings.Status.IsZAxisTriggerEnabled))
                        {
                            status = VelleNix.Properties.Resources.WaitingForTrigger;
                        }
                        else
                        {
                            status = VelleNix.Properties.Resources.Running;
                        }
                    }
                }
                else if (StatusFlags.Armed)
                {
                    if (StatusFlags.TriggerActive)
                    {
                        status = VelleNix.Properties.Resources.Triggered;
                    }
                    else if (StatusFlags.ContainsData == false)
                    {
                        if (StatusFlags.PushbuttonEnabled && !StatusFlags.PushbuttonActive)
                        {
                            status = Resources.WaitingForManualStart;
                        }
                        else
                        {
                            status = VelleNix.Properties.Resources.WaitingToStart;
                        }
                    }
                    else if (StatusFlags.PushbuttonEnabled && !StatusFlags.PushbuttonActive && 
                             Features.PushbuttonType == DevicePushbuttonType.StartOnlyClock2000)
                    {
                        status = Resources.WaitingForManualStart;
                    }
                }
                else
                {
                    status = VelleNix.Properties.Resources.Stopped;
                }

                return status;
            }
        }

        /// <summary>
        /// Log start date time.
        /// </summary>
        public override DateTime StartDate
        {
            get
            {
                // The parameter stores UTC. The MinValueUTC sentinel, meaning no start date, is
                // returned unconverted so it isn't shifted by the local offset.
                var value = ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value;
                if (value != DateTimeExtensions.MinValueUTC)
                    value = value.ToLocalTime();
                return value;
            }

            set
            {
                // Start-date changes are refused while the logger is armed, running or reading in
                // real time.
                if (IsArmed || IsRunning || IsRealtimeReading)
                    throw new InvalidOperationException(ExceptionsRes.CannotChangeStopDateWhileRunning);

                SystemTimeConfigParameter startDateTime = ((SystemTimeConfigParameter)ConfigParameters[ConfigTypes.StartDate]);
                // Truncated to whole seconds before conversion to UTC, matching the
                // one-tick-per-second date parameters.
                value = value.Truncate(TimeSpan.TicksPerSecond);
                startDateTime.Value = value.ToUniversalTime();
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// Logging Rate.
        /// </summary>
        public override ReadingRateInfo ReadingRate
        {
            get
            {
                // The raw value is a number of seconds used as a key into the supported-rates
                // table. A zero or unlisted value yields a ReadingRateInfo of 0 rather than
                // throwing.
                var readingRate = ((ExtendedReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value;
                if (readingRate == 0 || !SupportedReadingRatesDefinitions.ContainsKey(readingRate))
                    return new ReadingRateInfo(0);
                return SupportedReadingRatesDefinitions[readingRate];
            }

            set
            {
                // A null rate is ignored and the stored rate is left as it was. Otherwise only the
                // Seconds value is written into the parameter.
                if (value == null) return;
                ((ExtendedReadingRateConfigParameter)ConfigParameters[ConfigTypes.ReadingRate]).Value = value.Seconds;
            }
        }


        /// <summary>
        /// Typed view of the wireless-status config parameter. The cast throws if the entry is of
        /// another parameter type.
        /// </summary>
        public MiWiWirelessStatusConfigParameter WirelessStatus => (MiWiWirelessStatusConfigParameter)ConfigParameters[ConfigTypes.WirelessStatus];

        internal override Bootloader Bootloader
        {
            // Each read creates a new bootloader on the current stream. Callers should keep the
            // instance they get, as DoFirmwareUpdate does when it attaches event handlers.
            get
            {
                if (Features.HasBootloader)
                    return new Bootloader2000Series(Stream);
                else
                    throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }
        #endregion Properties

        #region Initilization
        private void ValidateLoggerRevision(ModelRevision targetRevision)
        {
            if (!_supportedRevisions.Supports(targetRevision))
            {
                MakeOffline();
                throw new DeviceRevisionNotSupportedException(
                    string.Format(
                        ExceptionsRes.FirmwareRevisionNotSupportedFormat,
                        Name,
                        targetRevision),
                    ModelInformation);
            }
        }

        /// <summary>
        /// Default: every model in this family has a display with configurable settings. Subclasses
        /// override this to change that, and LoadConfigParameters and the display methods check the
        /// flag.
        /// </summary>
        protected virtual void InitializeDisplayFeature()
        {
            Features.HasDisplay = true;
            Features.HasConfigurableDisplaySettings = true;
        }

        /// <summary>
        /// Only revision 3.x with a minor number above 0 gets a bootloader. For example, 3.1
        /// qualifies, while 3.0 and 4.2 do not.
        /// </summary>
        protected virtual void InitializeBootloader()
        {
            if (ModelInformation.Revision.Major == 3 &&
                ModelInformation.Revision.Minor > 0)
            {
                Features.HasBootloader = true;
            }
        }

        protected override void AddPinger()
        {
            // The second argument is passed as true to the enhanced pinger.
            DevPinger = new DevicePingerEnhanced(this, true);
        }

        /// <summary>
        /// Empty hook called from the constructor so subclasses can finish the model name once the
        /// common features are set.
        /// </summary>
        protected virtual void Complete2000Name() { }

        protected override void InitializeIcon()
        {
            Icon = Resources._2000_series;
        }

        /// <summary>
        /// Registers each parameter at a byte location in the configuration block. Optional entries
        /// depend on Features flags, so every flag must already be final when this runs. The date
        /// parameters receive 86400 / 60 / 60 / 24 = 1 tick per second.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            if (Features.HasDisplay)
                ConfigParameters[ConfigTypes.DisplayStatus] = new Display2000StatusConfigParameter(4);

            // Virtual hook so subclasses can place the power-status parameter differently. The
            // default puts it at location 8.
            SetPowerStatusParameter();

            if (Features.HasToggleableChannels)
                ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(12, 5);

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, endianness: Endianness.LittleEndian);
            if (Features.TriggerFeatures.HasTrigger)
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(30, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2, Endianness.LittleEndian, clockIsSet: Features.HasInternalClock);
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("Clock", 40, Features.TicksPerDay / 60 / 60 / 24);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(45, Features.TicksPerDay / 60 / 60 / 24);
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(55, Features.TicksPerDay / 60 / 60 / 24);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(60, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(64);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(68, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(72, 12);
            if (Features.HasPassword)
                ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(84, Endianness.BigEndian);

            // Channel definitions start at location 132, after the fixed header parameters.
            InitializeChannels(132);

            if (Features.DeviceType == SpecialDeviceType.Thermocouple)
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(88, Features.UsesTCLowMVCal);

            // The calibration ID (location 128, 2 bytes) and the calibration date (location 130, 2
            // bytes) sit next to each other. WriteCalibration depends on this when it writes them
            // as one span.
            if (Features.RequiresCalibration)
            {
                ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(128, 2, Endianness.LittleEndian);
                ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(130, 2, Features.HasInternalClock);
            }

            if (Features.HasNameableChannels)
            {
                // Ten bytes per nameable channel. For example, 4 nameable channels reserve 40
                // bytes starting at location 412.
                ConfigParameters[ConfigTypes.ChannelNames] = new ChannelNamesConfigParameter(412, NameableChannels * 10);
            }
        }

        /// <summary>
        /// Decodes the status flags from the first four bytes of the configuration block by bit
        /// index. It then derives the data and reset states from the address and wrap parameters,
        /// so those parameters must already hold current values.
        /// </summary>
        protected override void TranslateStatusFlags()
        {
            byte[] statusBytes = new byte[4];
            Array.Copy(Configuration, 0, statusBytes, 0, 4);

            StatusFlags.DND = statusBytes.BitTest(4);
            StatusFlags.TriggerActive = statusBytes.BitTest(5);
            StatusFlags.Running = statusBytes.BitTest(6);
            StatusFlags.Armed = statusBytes.BitTest(7);
            StatusFlags.ConfigurationEnabled = statusBytes.BitTest(8);
            StatusFlags.ClockEnabled = statusBytes.BitTest(9);
            StatusFlags.WraparoundEnabled = statusBytes.BitTest(10);
            StatusFlags.PushbuttonEnabled = statusBytes.BitTest(11);
            StatusFlags.PushbuttonActive = statusBytes.BitTest(29);
            // The trigger edge is a single bit converted to 0 or 1 and cast to the enum.
            StatusFlags.TriggerEdge = (TriggerEdge)Convert.ToInt32(statusBytes.BitTest(30));

            int stopAddress = (int)((AddressConfigParameter)ConfigParameters[ConfigTypes.Address]).Value;
            int wrapCount = 0;

            if (Features.HasWraparound)
                wrapCount = ((WrapConfigParameter)ConfigParameters[ConfigTypes.Wrap]).Value;

            // The logger counts as holding data when its write address has moved or its memory has
            // wrapped at least once. Wrap count is only read on models with wraparound.
            StatusFlags.ContainsData = stopAddress > 0 || wrapCount > 0;
            // Reset means stopped with no data, for example address 0 and no wraps while not
            // running.
            StatusFlags.Reset = !StatusFlags.Running && !StatusFlags.ContainsData;
        }

        protected virtual void SetPowerStatusParameter()
        {
            ConfigParameters[ConfigTypes.PowerStatus] = new PowerStatusConfigParameter(8);
        }

        /// <summary>
        /// Each channel gets two IEEE coefficients. Index 0 is read from offset+4 and index 1 from
        /// offset+0, so the second coefficient comes first in memory. The offset then moves by the
        /// channel's calibration length. For example, at 8 bytes per channel, three channels start
        /// at offset, offset+8 and offset+16, with a total of 24.
        /// </summary>
        protected override void DefineCalibration(int offset)
        {
            Endianness endianness = Endianness.LittleEndian;
            int totalBytes = 0;
            foreach (var chan in MeasurementChannels)
            {
                chan.Calibration = new CalibrationInfo(offset, ConfigParameters);
                chan.Calibration.AddParameter(new IEEE(offset + 4, endianness, 0));
                chan.Calibration.AddParameter(new IEEE(offset + 0, endianness, 1));

                offset += chan.Calibration.ByteLength;
                totalBytes += chan.Calibration.ByteLength;
            }

            CalibrationByteLength = totalBytes;
        }

        protected override void IntializeSupportedReadingRates()
        {
            // With a limit of 2, the sub-second rates and 1 second are left out. The table runs
            // from 2 seconds to 86400 seconds.
            LoadReadingRates(2);
        }

        /// <summary>
        /// Clears the table and rebuilds it from a fixed ladder of rates in seconds, keeping each
        /// rate at or above rateLimit. The key equals the seconds value, which is what the
        /// ReadingRate getter and setter use. For example, a limit of 0.5 keeps 0.5, 1, 2 and so
        /// on, but drops 0.125 and 0.25.
        /// </summary>
        protected override void LoadReadingRates(double rateLimit)
        {
            SupportedReadingRatesDefinitions.Clear();

            if (0.125 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo(0.125));
            if (0.25 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo(0.25));
            if (0.5 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo(0.5));
            if (1 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(1));
            if (2 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(2));
            if (3 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(3));
            if (4 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(4));
            if (5 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(5));
            if (6 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(6, new ReadingRateInfo(6));
            if (7 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(7, new ReadingRateInfo(7));
            if (8 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(8, new ReadingRateInfo(8));
            if (9 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(9, new ReadingRateInfo(9));
            if (10 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(10));
            if (15 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(15));
            if (30 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(30));
            if (60 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(60));
            if (120 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(120));
            if (180 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(180));
            if (240 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(240));
            if (300 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(300));
            if (360 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(360));
            if (420 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(420, new ReadingRateInfo(420));
            if (480 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(480));
            if (540 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(540, new ReadingRateInfo(540));
            if (600 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(600));
            if (900 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(900));
            if (1800 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(1800));
            if (3600 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(3600, new ReadingRateInfo(3600));
            if (7200 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(7200, new ReadingRateInfo(7200));
            if (10800 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(10800, new ReadingRateInfo(10800));
            if (14400 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(14400, new ReadingRateInfo(14400));
            if (18000 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(18000, new ReadingRateInfo(18000));
            if (21600 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(21600, new ReadingRateInfo(21600));
            if (28800 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(28800, new ReadingRateInfo(28800));
            if (43200 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(43200, new ReadingRateInfo(43200));
            if (86400 >= rateLimit)
                SupportedReadingRatesDefinitions.Add(86400, new ReadingRateInfo(86400));
        }

        protected override void InitializeDefaultConfiguration(bool sync)
        {
            // Default start is today's date at a fixed time of day, set through the StartDate
            // setter, so the same state checks and truncation apply.
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // Key 10 must be in the table. With the default limit of 2 it always is.
            ReadingRate = SupportedReadingRatesDefinitions[10];
            // Sets the address to room for 1000 readings. For example, a 6-byte reading gives
            // 6000.
            Address = 1000 * ReadingByteLength;
        }

        #endregion Initilization
        /// <summary>
        /// Refreshes the configuration first: the status flags, address and serial bytes used for
        /// packet checks all come from it. It then reads memory from address 0 up to the stop
        /// address in packets and converts the bytes into a dataset. The cleanup in the finally
        /// block runs on every exit, including the early null returns.
        /// </summary>
        protected override Dataset DownloadInternal(bool preview)
        {
            Dataset toReturn;
            int stopAddress;
            try
            {
                this.StartOperation();
                Wake();
                UpdateConfiguration();
                int timesToTry = 4;
                IsBusy = true;

                // Precedence: && binds tighter than ||. A normal download returns null if there
                // are no readings, or if the address is 0 and there are no wraps (or the model has
                // no wraparound). A preview never takes this path.
                if (preview == false &&
                    (Readings == 0 || Address == 0 &&
                    (!Features.HasWraparound || Wraps == 0))
                    )
                {
                    return null;
                }

                if (StatusFlags.Running)
                {
                    // A running logger may be downloaded only if the model doesn't require
                    // stopping and wraparound isn't enabled.
                    if (Features.RequiresStopOnDownload || IsWrapEnabled)
                        throw new InvalidOperationException(ExceptionsRes.DeviceMustBeStoppedBeforeDownload);
                }

                stopAddress = Address;

                // After a wrap, or for a preview, the whole memory is read, because valid data may
                // lie beyond the current write address.
                if (preview || (Features.HasWraparound 
                    && StatusFlags.WraparoundEnabled && Wraps > 0))
                {
                    stopAddress = (int) ModelInformation.Memory;
                }

                // A snapshot of the device state, used later to translate the bytes, so the
                // conversion uses the configuration as it was at download time.
                Device clone = Clone();
                int i = 0;
                // 0x1800 = 6144 bytes per request. For example, a stop address of 10000 is read as
                // 6144 bytes and then 3856 bytes.
                const int NORMAL_PACKET_SIZE = 0x1800;
                int remaining = NORMAL_PACKET_SIZE;

                int segmentNum = 1;
                List<byte> dataBytes = new List<byte>();

                OperationProgress.Total = stopAddress + 1;

                while (i < stopAddress)
                {
                    // Cancellation is checked between packets only. Returning null still runs the
                    // finally block.
                    AsyncContext ctx = AsyncOpContext;
                    if (ctx != null && ctx.CancellationPending)
                    {
                        return null;
                    }

                    OnStatusChanged(string.Format(Resources.DownloadingNumFormat,
                        GetProgressPercentage(i + 1, stopAddress)));

                    byte[] readBytes;
                    // The last packet is shortened so no bytes beyond the stop address are
                    // requested.
                    if (i + remaining > stopAddress)
                    {
                        readBytes = ReadPacket(timesToTry, i, stopAddress - i, segmentNum++);
                    }
                    else
                    {
                        readBytes = ReadPacket(timesToTry, i, remaining, segmentNum++);
                    }

                    dataBytes.AddRange(readBytes);
                    // The offset advances by the number of bytes actually returned, which can be
                    // smaller than requested after ReadPacket halves the length.
                    i += readBytes.Length;

                    OperationProgress.Progress = i + 1;
                    OnProgressChanged();
                }

                OnStatusChanged(Resources.ProcessingReadings);
                Dataset ds = TranslateDataToReading(dataBytes.ToArray(), preview, clone);
                StopOperation(true);
                toReturn = ds;
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                OperationProgress.Reset();
                OnProgressChanged();
                IsBusy = false;
            }

            return toReturn;
        }

        /// <summary>
        /// Makes up to timesToTry attempts. A valid packet whose address and length match the
        /// request returns its data. An invalid packet halves the length for the next attempt, and
        /// a valid but mismatched packet is retried at the same length. For example, a 6144-byte
        /// request over four attempts can drop to 3072, 1536 and 768. When every attempt fails, it
        /// throws TimeoutException with the segment number.
        /// </summary>
        private byte[] ReadPacket(int timesToTry, int address, int readLength, int segmentNum)
        {
            CommStream stream = Stream;
            for (int i = 0; i < timesToTry; ++i)
            {
                // Connection is checked on each attempt, so a disconnect during retries gives
                // InvalidOperationException rather than a timeout.
                if (!COMConnected)
                    throw new InvalidOperationException(ExceptionsRes.DeviceDisconnected);

                var commArgs = ((Command2000Series)CommandSet).ReadPacket(address, readLength);
                byte[] readBytes = new byte[readLength];
                stream.SendCommandCollectResponse(commArgs, out readBytes);

                // The stream's serial bytes feed the CRC check, so UpdateConfiguration must have
                // set them before any packet is read.
                Packet2000Series packet = new Packet2000Series(readBytes, commArgs.PerformValidation, stream.SerialBytes);

                if (packet.PacketValid)
                {
                    if (packet.Address == address && packet.Length == readLength)
                    {
                        return packet.DataBytes;
                    }
                }
                else
                {
                    readLength /= 2;
                }
            }

            throw new TimeoutException(string.Format(ExceptionsRes.UnableToReadPacketFormat, segmentNum));
        }

        /// <summary>
        /// Runs the base refresh first so the serial-number parameter is current, then copies its
        /// bytes onto the stream for packet CRC checks. With no stream, only the base refresh
        /// happens.
        /// </summary>
        internal override void UpdateConfiguration()
        {
            base.UpdateConfiguration();
            CommStream stream = Stream;
            if (stream != null)
            {
                stream.SerialBytes = ((SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber]).ConfigBytes;
            }
        }

        /// <summary>
        /// Fills one reading with per-channel values. Timestamp bytes are skipped when present,
        /// then each enabled channel takes its Length bytes in order. Disabled channels consume no
        /// bytes and leave a null slot in the result.
        /// </summary>
        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] readings, bool preview)
        {
            int j;
            int currentIndex;
            ReadingData rd;
            double dblVal;

            ReadingData[] channelValues = new ReadingData[MeasurementChannels.Count];

            currentIndex = 0;

            if (NeedsTimeStamps)
                currentIndex += Features.TimestampByteLength;

            for (j = 0; j < MeasurementChannels.Count; j++)
            {
                if (!MeasurementChannels[j].Enabled) continue;

                dblVal = MeasurementChannels[j].TranslateBytesToReading(readings, currentIndex);

                if (!preview)
                {
                    // Previews keep the raw translated value. Only a full download applies
                    // calibration.
                    dblVal = MeasurementChannels[j].Calibrate(dblVal);
                }
                if (!MeasurementChannels[j].HasThermocouple) // Clamping TCs throws off the already fragile TC calculation
                    dblVal = MeasurementChannels[j].Clamp(dblVal);

                // When the next channel holds a thermocouple-voltage unit, it is given the
                // device's thermocouple type before that channel is translated on the next pass.
                if (MeasurementChannels.Count > (j + 1) && MeasurementChannels[j + 1].SensorUnit is ITemp && MeasurementChannels[j + 1].SensorUnit.Type == UnitType.TCVoltage)
                {
                    ((VoltageTC)MeasurementChannels[j + 1].SensorUnit).TCType = ThermocoupleType;
                }

                rd = new ReadingData(dblVal);

                if (MeasurementChannels[j].Enabled)
                {
                    // The status code is decoded from the same bytes as the value. A value that
                    // decodes as OK keeps its number, while sentinel patterns flag the reading.
                    rd.Status = DecodeStatusBytes(readings, currentIndex, MeasurementChannels[j].Length);
                    if (rd.Status != ReadingStatus.OK)
                        DebugOut.WriteLine("TranslateReading from Bytes", "chanMsg from sensor bytes: {0}, at currentByteIndex {1} for channel {2}", rd.Status, currentIndex, j);
                }
                else
                {
                    rd.Status = ReadingStatus.Disabled;
                }

                channelValues[j] = rd;
                currentIndex += MeasurementChannels[j].Length;
            }

            readingValue.ChannelValues = new ReadOnlyCollection<ReadingData>(channelValues);
        }

        private string DebugPrintDatasetMeasurement(VelleNix.Channels.Channel channel, int idx, byte[] readings)
        {
            string strFormat = "Channel Value {0} from Bytes: {1}";
            VelleNix.Channels.Channel chan = channel;
            byte[] read = readings;
            int index = idx;
            var ret = string.Format(strFormat, chan.TranslateBytesToReading(read, index), readings.Skip(idx).Take(channel.Length).ToDebugString());
            return ret;
        }

        /// <summary>
        /// Marks unplug, reconnect and reset events. A one-reading list only has its unplugged
        /// channels annotated. Longer lists compare only the last two readings, so this branch
        /// needs at least two entries.
        /// </summary>
        void IAnnotation.CreateAnnotation(ReadingList dataset)
        {
            if (dataset.Count == 1)
            {
                var first = dataset[0];
                var errors = first.ChannelValues
                    .Where(ChannelValue => ChannelValue != null)
                    .Where(ChannelValue => ChannelValue.Status == ReadingStatus.Unplugged);

                foreach (var error in errors)
                {
                    error.Annotation = Resources.ChannelUnplugged;
                }
            }
            else
            {
                // firstDst is the newest reading and secondDst the one before it.
                ReadingValue firstDst = dataset[dataset.Count - 1];
                ReadingValue secondDst = dataset[dataset.Count - 2];

                for (int idx = 0; idx < MeasurementChannels.Count; idx++)
                {
                    ReadingData first = firstDst.ChannelValues[idx];
                    ReadingData second = secondDst.ChannelValues[idx];

                    //Skip if the first reading doesn't exist
                    if (first == null) continue;

                    //Skip if previous reading doesn't exist
                    if (second == null) continue;

                    // OK followed by Unplugged puts the unplugged note on the earlier reading, the
                    // last good value.
                    if (second.Status == ReadingStatus.OK && first.Status == ReadingStatus.Unplugged)
                    {
                        second.Annotation = Resources.ChannelUnplugged;
                        continue;
                    }

                    // Unplugged followed by OK turns the new reading into a discontinuity marked
                    // as reconnected.
                    if (second.Status == ReadingStatus.Unplugged && first.Status == ReadingStatus.OK)
                    {
                        first.Status = ReadingStatus.Discontinuity;
                        first.Annotation = Resources.ChannelConnected;
                        continue;
                    }
                }

                // Runs after the unplug pass, which changes only OK statuses, so Reset statuses
                // arrive here unchanged.
                for (int idx = 0; idx < MeasurementChannels.Count; idx++)
                {
                    ReadingData current = firstDst.ChannelValues[idx];
                    ReadingData previous = secondDst.ChannelValues[idx];

                    //Skip is this channel doesn't exist
                    if (current == null) continue;

                    //Skip if the current isn't reset
                    if (current.Status != ReadingStatus.Reset) continue;

                    // A reset reading takes the previous value where there is one, so the series
                    // has no sentinel value, and is marked as a discontinuity.
                    if (previous != null)
                        current.Value = previous.Value;
                    current.Status = ReadingStatus.Discontinuity;
                    current.Annotation = Resources.DeviceReset;
                }
            }
        }

        /// <summary>
        /// Builds a little-endian integer from the channel's bytes and compares it with sentinel
        /// patterns. Two-byte channels use the signed table unless the thermocouple type is a
        /// temperature type. Three-byte channels are checked only for temperature thermocouple
        /// types. Any other width returns OK.
        /// </summary>
        protected virtual ReadingStatus DecodeStatusBytes(byte[] readBytes, int currentByteIndex, int numBytes)
        {
            bool minFiveNegOffset = !ThermocoupleType.IsTemperature();

            if (numBytes == 3 && minFiveNegOffset)
                return ReadingStatus.OK;

            // Little-endian assembly. For example, bytes 0x01, 0x80 give 0x8001, which the signed
            // table reads as Unplugged.
            int pre = (readBytes[currentByteIndex + 1] << 8) + readBytes[currentByteIndex + 0];

            // Adds the third byte as the high part. For example, FC FF FF gives 0xFFFFFC, which
            // means Reset.
            if (numBytes == 3)
                pre += (readBytes[currentByteIndex + 2] << 16);

            switch (numBytes)
            {
                case 2:
                    return minFiveNegOffset
                        ? GetReadingStatusTwoByteSigned(pre)
                        : GetReadingStatusTwoByteUnsigned(pre);
                case 3:
                    return GetReadingStatusThreeByteUnsigned(pre);
                default:
                    return ReadingStatus.OK;
            }

        }

        /// <summary>
        /// Sentinel values for 3-byte readings: the two lowest and four highest codes mark a
        /// status, and every other value is OK.
        /// </summary>
        private ReadingStatus GetReadingStatusThreeByteUnsigned(int raw)
        {
            switch (raw)
            {
                case 0x0000:
                    return ReadingStatus.UnderRange;

                case 0x0001:
                    return ReadingStatus.Unplugged;

                case 0xFFFFFF:
                    return ReadingStatus.OverRange;

                case 0xFFFFFE:
                    return ReadingStatus.Errored;

                case 0xFFFFFD:
                    return ReadingStatus.Other;

                case 0xFFFFFC:
                    return ReadingStatus.Reset;

                default:
                    return ReadingStatus.OK;
            }
        }

        /// <summary>
        /// Same layout as the 3-byte table at 16 bits: 0x0000 and 0x0001 at the bottom, 0xFFFC to
        /// 0xFFFF at the top.
        /// </summary>
        private ReadingStatus GetReadingStatusTwoByteUnsigned(int raw)
        {
            switch (raw)
            {
                case 0x0000:
                    return ReadingStatus.UnderRange;

                case 0x0001:
                    return ReadingStatus.Unplugged;

                case 0xFFFF:
                    return ReadingStatus.OverRange;

                case 0xFFFE:
                    return ReadingStatus.Errored;

                case 0xFFFD:
                    return ReadingStatus.Other;

                case 0xFFFC:
                    return ReadingStatus.Reset;

                default:
                    return ReadingStatus.OK;
            }
        }

        /// <summary>
        /// Signed two-byte sentinels sit at the extremes of the int16 range. The value here is the
        /// unsigned assembly, so 0x8000 is int16 minimum and 0x7FFF is maximum.
        /// </summary>
        private ReadingStatus GetReadingStatusTwoByteSigned(int raw)
        {
            switch (raw)
            {
                case 0x8000:
                    return ReadingStatus.UnderRange;

                case 0x8001:
                    return ReadingStatus.Unplugged;

                case 0x7FFF:
                    return ReadingStatus.OverRange;

                case 0x7FFE:
                    return ReadingStatus.Errored;

                case 0x7FFD:
                    return ReadingStatus.Other;

                case 0x7FFC:
                    return ReadingStatus.Reset;

                default:
                    return ReadingStatus.OK;
            }
        }

        /// <summary>
        /// Synchronizes the clock and writes the time zone before the start date, so the date is
        /// read against a correct clock. With launch set, the given date is written and must still
        /// be in the future once written, or a timeout is raised. Otherwise the start is placed
        /// just ahead of now and pushed later until a write finishes in time.
        /// </summary>
        protected override void WriteStartDate(bool launch, LaunchDateTimeZoneConfigParameter tzParam, StartDateConfigParameter startDateParam, TimeConfigParameter clockParam = null)
        {
            SynchronizeClock();
            WriteTimeZone();

            var launchDT = startDateParam.Value;
            if (launch)
            {
                WriteLaunchDate(launchDT.ToLocalTime());
                var utcLaunchDT = launchDT.ToUniversalTime();
                // Checked after the write. A start time already past once written fails rather
                // than silently starting late.
                TimeSpan difference = utcLaunchDT.Subtract(DateTime.UtcNow);
                if (difference.TotalSeconds <= 0)
                {
                    throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
                }
            }
            else
            {
                const double waitConstant = 2;
                double secsToAdd = waitConstant, timeDiff = 0;
                for (int idx = 0; idx < 3; idx++)
                {
                    var utcNow = DateTime.UtcNow;
                    DateTime guiStart = utcNow.AddSeconds(secsToAdd);
                    WriteLaunchDate(guiStart.ToLocalTime());
                    utcNow = DateTime.UtcNow;
                    var difference = utcNow.Subtract(guiStart);
                    timeDiff = difference.TotalSeconds;
                    //Timediff if > 0 means were behind so add additional time
                    if (timeDiff <= 0) break;
                    // If the write ran late, the next target moves out by the lateness plus the
                    // margin. For example, 1.5 seconds late turns a 2-second margin into 2 + 1.5 +
                    // 2 = 5.5 seconds. Three late attempts raise a timeout.
                    secsToAdd += timeDiff + waitConstant;
                }

                if (timeDiff > 0)
                    throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
            }
        }

        /// <summary>
        /// Writes the library epoch as the start date. Configuration mode is toggled on before the
        /// write and off after it.
        /// </summary>
        internal void ResetStartDate()
        {
            ToggleConfiguration(true);
            DateTime start = Extensions.MTEPOCH;
            var loc = start.ToLocalTime();
            WriteLaunchDate(loc);
            ToggleConfiguration(false);
        }

        /// <summary>
        /// Stops the clock and writes a time slightly ahead of now, retrying with a longer lead
        /// when the write finishes after that time. It then waits until host UTC reaches the
        /// written time before restarting the clock, so the device starts counting at the moment it
        /// represents.
        /// </summary>
        internal void SynchronizeClock()
        {
            ToggleClock(false);

            //nominal comm time for this logger
            const double waitConstant = 2.0;

            double secsToAdd = waitConstant;
            double timeDiff = 0.0;
            DateTime start;

            int tryCount = 0;
            do
            {
                // The target is a little ahead so the write can finish before it. Each late
                // attempt increases the lead, as in WriteStartDate.
                start = DateTime.UtcNow.AddSeconds(secsToAdd);
                WriteClock(start);
                timeDiff = (DateTime.UtcNow.Subtract(start)).TotalSeconds;
                if (timeDiff <= 0)
                {
                    break;
                }

                secsToAdd += timeDiff + waitConstant;
                ++tryCount;
                Thread.Sleep(27);
            } while (tryCount < 3);

            // tryCount reaches 3 only when all three attempts finished after their target.
            if (tryCount >= 3)
            {
                throw new TimeoutException(ExceptionsRes.UnableToSynchronizeClock);
            }

            // Polls every 100 ms until host time reaches the written time. Starting the clock
            // earlier would leave the device ahead of real time.
            while (true)
            {
                timeDiff = (DateTime.UtcNow.Subtract(start)).TotalSeconds;
                if (timeDiff >= 0) break;
                Thread.Sleep(100);
            }
            ToggleClock(true);
        }

        protected void WriteTimeZone()
        {
            // Works on a clone, so the live parameter is replaced only by the value re-read from
            // the device. The host's time zone is written and confirmed by comparing eTimeZone
            // after each refresh. Three mismatches raise a timeout.
            LaunchDateTimeZoneConfigParameter tzPara = (LaunchDateTimeZoneConfigParameter)(ConfigParameters[ConfigTypes.LaunchDateTimeZone].Clone());
            tzPara.TimeZone = MTTimeZone.ReadTimeZoneByWindowsName();

            for (int idx = 0; idx < 3; idx++)
            {
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(tzPara));

                UpdateConfiguration();
                if (((LaunchDateTimeZoneConfigParameter)ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone.eTimeZone == tzPara.TimeZone.eTimeZone)
                    return;
            }

            throw new TimeoutException(ExceptionsRes.UnableToWriteTimeZone);
        }

        protected void WriteLaunchDate(DateTime date)
        {
            // Whole seconds in UTC, so the comparison after the re-read works with the same
            // precision the StartDate setter uses.
            date = date.Truncate(TimeSpan.TicksPerSecond).ToUniversalTime();

            for (int idx = 0; idx < 3; idx++)
            {
                ((StartDateConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value = date;
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(ConfigParameters[ConfigTypes.StartDate]));

                UpdateConfiguration();
                if (((StartDateConfigParameter)ConfigParameters[ConfigTypes.StartDate]).Value == date)
                    return;
            }

            throw new TimeoutException(ExceptionsRes.UnableToWriteStartDate);
        }

        internal override void WriteCalibration(DateTime calDate, bool save = false)
        {
            // Writes the calibration ID and date as one span starting at the ID's location. This
            // works only because the date directly follows the ID, giving 4 bytes from location
            // 128.
            int byteLength = ConfigParameters[ConfigTypes.CalibrationDate].Length + ConfigParameters[ConfigTypes.CalibrationID].Length;
            int index = ConfigParameters[ConfigTypes.CalibrationID].Location;

            WriteCalibrationToDevice(index, byteLength, calDate, save);
        }

        /// <summary>
        /// Returns null when the duplicate check fails, when the device isn't connected, or when no
        /// bytes come back. Otherwise it draws a 128x64 monochrome image from the returned bits.
        /// </summary>
        public virtual Bitmap GetDisplayImage()
        {
            if (!Features.HasDisplay)
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveADisplay);

            if (CheckForDuplicate() != DeviceErrorStatus.NoError)
            {
                return null;
            }

            byte[] readBytes = null;
            if (COMConnected)
            {
                CommStream stream = Stream;
                stream.SendCommandCollectResponse(((Command2000Series)CommandSet).GetDisplayImage(), out readBytes);
            }
            if (readBytes == null || readBytes.Length == 0)
            {
                return null;
            }
            Bitmap bmp = new Bitmap(128, 64);

            int y = 0;
            int x = 0;
            int bit = 0;
            // Bits are read column by column: the bit index is x * 64 + y. For example, pixel (2,
            // 5) is bit 133. Clear bits leave the pixel at the bitmap's default.
            for (x = 0; x < bmp.Width; x++)
            {
                for (y = 0; y < bmp.Height; y++)
                {
                    if (readBytes.BitTest(bit++))
                    {
                        bmp.SetPixel(x, y, Color.Black);
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Sends a single user-interface command byte to the display. Models without a display
        /// throw NotSupportedException.
        /// </summary>
        public virtual void SendUICommand(byte value)
        {
            if (!Features.HasDisplay)
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHaveADisplay);

            Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).SendInterfaceCommand(value));
        }

        /// <summary>
        /// Returns without action when the duplicate check reports an error, and sends nothing when
        /// disconnected. Configuration mode is enabled before the reset command is sent.
        /// </summary>
        internal void SoftwareReset()
        {
            if (CheckForDuplicate() != DeviceErrorStatus.NoError)
            {
                return;
            }

            if (COMConnected)
            {
                ToggleConfiguration(true);
                Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).FirmwareReset());
            }
        }

        /// <summary>
        /// base_value offsets the bootloader's own progress count, so several phases can share one
        /// progress bar.
        /// </summary>
        private void OnBootloaderProgressChanged(int progress, int total, int base_value)
        {
            OperationProgress.Total = total;
            OperationProgress.Progress = progress + base_value;
            OnProgressChanged();
        }

        /// <summary>
        /// The steps run in order: load the image, check it against this model (force is passed
        /// through), then reset into the bootloader and send. Only the reset-and-send step is
        /// retried, and only on BootloaderException; other exceptions propagate at once.
        /// </summary>
        protected override void DoFirmwareUpdate(Stream image, bool force)
        {
            try
            {
                IsBusy = true;
                Bootloader bootloader = Bootloader;
                bootloader.ProgressChanged += OnBootloaderProgressChanged;
                bootloader.StatusChanged += OnStatusChanged;

                //Step One: Read hex file
                bootloader.LoadHEX(image);
                //Step Two: Check IF correct revision/model
                bootloader.CheckImageCompatibility(ModelInformation, force);

                //Step Three: Reset logger into bootloader
                OnStatusChanged(Resources.ResettingDevice);
                int attempt = 0;
                while (true)
                {
                    try
                    {
                        SoftwareReset();
                        bootloader.SendHEX();
                        break;
                    }
                    catch (Bootloader.BootloaderException)
                    {
                        // The counter is tested before it is incremented. Attempts 0 to 3 retry
                        // and the fifth failure rethrows, so there are five tries in all.
                        if (attempt++ > 3)
                            throw;
                        DebugOut.WriteLine("Firmware Update", "Failed To Load S - Attempt #{0}");
                    }
                }
            }
            finally
            {
                if (Stream != null)
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Parses one framed response: two 0xAA bytes, a 4-byte address, a 2-byte length, the data,
        /// two CRC bytes and two 0xBB bytes. Total size equals the length plus 12. For example,
        /// 6144 data bytes make 6156 packet bytes.
        /// </summary>
        internal class Packet2000Series
        {
            internal Packet2000Series(byte[] packetBytes, bool validate, byte[] serial)
            {
                PacketValid = false;

                // Any failed check returns early with PacketValid false. DataBytes may then be
                // null and Address and Length partly set.
                if (packetBytes.Length < 12) return;
                if (packetBytes[0] != 0xAA || packetBytes[1] != 0xAA) return;
                if (packetBytes[packetBytes.Length - 1] != 0xBB || packetBytes[packetBytes.Length - 2] != 0xBB) return;            // Properly formed packet
                Address = BitConverter.ToInt32(packetBytes, 2);
                // Read as a signed 16-bit value, so a length field above 32767 comes out negative
                // and the packet is rejected.
                Length = BitConverter.ToInt16(packetBytes, 6);
                if (Address < 0 || Length < 0) return;
                if (packetBytes.Length != (Length + 12)) return;
                DataBytes = new byte[Length];
                Array.Copy(packetBytes, 8, DataBytes, 0, Length);

                // The CRC covers the address, length, data and device serial bytes, followed by
                // the packet's own two CRC bytes. A CCITT check over all of them passes only when
                // the packet's CRC matches.
                if (validate)
                {
                    List<byte> crcBytes = new List<byte>();
                    crcBytes.AddRange(BitConverter.GetBytes(Address));
                    crcBytes.AddRange(BitConverter.GetBytes((short)Length));
                    crcBytes.AddRange(DataBytes);
                    crcBytes.AddRange(serial);
                    crcBytes.Add(packetBytes[packetBytes.Length - 4]);
                    crcBytes.Add(packetBytes[packetBytes.Length - 3]);
                    if (!new CRCGenerator(CRCGenerator.CRCType.CCITT).Test(crcBytes.ToArray()))
                        return;
                }

                PacketValid = true;
            }

            internal int Address { get; private set; }
            internal int Length { get; private set; }
            internal byte[] DataBytes { get; private set; }
            internal bool PacketValid { get; private set; }
        }
    }
}
