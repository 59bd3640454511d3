/*
 * Describes a single-channel pressure device that records readings around triggers, built on the
 * base Device hooks. The constructor sets timing and trigger capabilities, and the overrides lay
 * out the configuration block, packet framing sized from model memory, the channel, calibration,
 * reading-rate table and default trigger setpoints. TranslateDataToReading walks TriggerCount
 * records in downloaded memory and turns each one into timestamped Dataset readings. Each record
 * starts with a 4-byte time and may begin with zero-filled pre-trigger slots. GetTriggerEndIndex
 * rounds to the DataContent length set by LoadPacketParameters, so packet parameters must be
 * loaded before any decoding.
 */
namespace VelleNix
{
    using System;
    using VelleNix.Channels;
    using VelleNix.Configuration;
    using VelleNix.Properties;
    using VelleNix.Units;
    using MTCommon;
    using MTCommon.Extensions;

    /// <summary>
    /// Class describing functionality for the PR Trans 1000.
    /// </summary>
    internal class PRTrans1000 : Device
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PRTrans1000"/> class.
        /// </summary>
        /// <param name="modelInformation">Model information of the device.</param>
        internal PRTrans1000(ModelInformation modelInformation)
            : base(modelInformation)
        {
            // LoadConfigParameters reads this length for the address parameter, so it must be set
            // before configuration parameters are built.
            AddressByteLength = 3;
            // TranslateDataToReading divides each record's start-time count by this value to get
            // days. For example, 43,200,000 counts gives 0.5 day, or 12 hours after StartDate.
            Features.TicksPerDay = 86400000;
            Features.RequiresStopOnDownload = true;
            Features.StartDelayTicks = 86400;
            Features.MaxStartDelayInterval = 604800;
            // PreTriggerLength of 32 is the number of reading slots that GetPreTriggerStartIndex
            // scans before a trigger, and it is also the sample offset that decides which reading
            // is marked TriggerStart.
            Features.TriggerFeatures = new TriggerFeatures
            {
                HasTrigger = true,
                TriggerType = DeviceTriggerType.PrTrans1000,
                TriggeredData = true,
                PreTriggerLength = 32,
                HasTriggerSampleCount = true,
                HasTriggerCount = true,
                CanTriggerFillMemory = true,
                TriggerWindow = true,
                TriggerTwoPoint = true,
            };
        }

        /// <summary>
        /// Load Config Parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Each parameter is stored under its ConfigTypes key with a byte position in the
            // configuration block, and assigning by key replaces any parameter already loaded for
            // that type.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(2, AddressByteLength, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(4, 3, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(7, 5, Endianness.BigEndian, Features.HasInternalClock);
            ConfigParameters[ConfigTypes.ReadingRate] = new StandardReadingRateConfigParameter(12, typeof(enumReadingRatesPRTrans1000));
            ConfigParameters[ConfigTypes.StartDelay] = new StartDelayConfigParameter(13, 3, Endianness.BigEndian, Features.StartDelayTicks, Features.TicksPerDay);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(16, 6);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(22, 2, Features.HasInternalClock);

            // Measurement Channels
            InitializeChannels(24);

            // Trigger Settings
            ConfigParameters[ConfigTypes.TriggerSettings] = new PRTrans1000TriggerSettingsConfigParameter(32, 7, new[] { MeasurementChannels[0] });
            // The trigger settings parameter gets only the first measurement channel, which is the
            // channel that RoundTriggerSetting later converts setpoints against.
            ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(58, 1, Endianness.BigEndian);
        }

        /// <summary>
        /// Load the Packet Parameters.
        /// </summary>
        protected override void LoadPacketParameters()
        {
            // Starts at zero so a model reporting no memory falls through to the minimum and lower
            // clamps below.
            int dataContentLength = 0;
            if (ModelInformation.Memory > 0)
            {
                // Sizes the data area as the largest power of two not above a 256th of memory. For
                // example, 1,048,576 bytes gives 4096 → log2 12 → 4096, and 100,000 bytes gives
                // about 390 → log2 8.6 → truncated to 8 → 256.
                double bufferExponent = Math.Log(ModelInformation.Memory / 256) / Math.Log(2);
                dataContentLength = 1 << (int)bufferExponent;
            }

            if (dataContentLength < MinPacketSize)
            {
                dataContentLength = MinPacketSize;
            }

            // Whatever the memory or MinPacketSize, the data area ends up between 256 and 16384
            // bytes.
            if (dataContentLength < 256)
            {
                dataContentLength = 256;
            }
            else if (dataContentLength > 16384)
            {
                dataContentLength = 16384;
            }

            // The 4 extra bytes are the 2-byte frame header, the 1-byte packet header and the
            // 1-byte validation byte that surround the data content in the layout below.
            int packetLength = dataContentLength + 4;
            byte[] frameHeader = new byte[] { 0xAA, 0xAA };
            // Empties the table first so reloading builds a fresh layout instead of adding keys to
            // entries left from an earlier load.
            PacketParameters.Clear();

            PacketParameters.Add(
                PacketParameterKey.Packet,
                new structPacketParameters
                {
                    Location = 0,
                    Length = packetLength,
                });

            PacketParameters.Add(
                PacketParameterKey.FrameHeader,
                new structPacketParameters
                {
                    Location = 0,
                    Length = 2,
                    Bytes = frameHeader,
                });

            PacketParameters.Add(
                PacketParameterKey.PacketHeader,
                new structPacketParameters
                {
                    Location = 2,
                    Length = 1,
                });

            // GetTriggerEndIndex reads this Length to align trigger records on data-content
            // boundaries.
            PacketParameters.Add(
                PacketParameterKey.DataContent,
                new structPacketParameters
                {
                    Location = 3,
                    Length = dataContentLength,
                });

            // With a 256-byte data area the packet is 260 bytes, so the validation byte sits at
            // 259, right after data bytes 3 to 258.
            PacketParameters.Add(
                PacketParameterKey.Validation,
                new structPacketParameters
                {
                    Location = packetLength - 1,
                    Length = 1,
                });
        }

        /// <summary>
        /// Initialize name and description.
        /// </summary>
        protected override void InitializeName()
        {
            Name = FilterExtensions.FilterDeviceTypeString("PR_TRANS_1000");
            Description = FilterExtensions.FilterDeviceDescriptionString("PR Trans 1000");
            DefaultID = FilterExtensions.FilterDefaultSerialNoString("00KY");
        }

        /// <summary>
        /// Generate the Full Name.
        /// </summary>
        /// <returns>Generated name.</returns>
        protected override string GenerateFullName()
        {
            // Combines the name with the channel's maximum sensor range and its unit label, so the
            // channel must already be defined.
            return string.Format(
                Resources.FullNameFormatting,
                Name,
                MeasurementChannels[0].SensorRange.Maximum,
                MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Initialize icon to display.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._1000_with_NPT;
        }

        /// <summary>
        /// Define measurement channel(s).
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low five bits of the subtype (0 to 31) are passed to the channel.
            Channel channel = new LowResolutionPressureChannel(ModelInformation.Subtype & 0x1F);
            channel.HasTrigger = true;
            // Every slicing step in TranslateDataToReading and GetPreTriggerStartIndex steps by
            // this reading size.
            ReadingByteLength = channel.Length;

            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Define device's calibration.
        /// </summary>
        /// <param name="calInfoStart">Calibration start location.</param>
        protected override void DefineCalibration(int calInfoStart)
        {
            Endianness endianness = Endianness.BigEndian;

            // Calibration Info
            MeasurementChannels[0].Calibration = new CalibrationInfo(calInfoStart, ConfigParameters);
            // The offset is read 2 bytes after the start and the gain at the start itself,
            // although the offset is added to the calibration first.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(calInfoStart + 2, endianness));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(calInfoStart, endianness));

            // Reserves 8 bytes for this calibration block.
            CalibrationByteLength = 8;
        }

        /// <summary>
        /// Initialize Supported Reading Rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Only entries whose guard number is at least 5 are added, starting with the 10 ms
            // rate, so the faster rates guarded by 1, 2 and 3 are left out for this device.
            LoadReadingRates(5);
        }

        /// <summary>
        /// Load reading rates.
        /// </summary>
        /// <param name="achievableReadingRate">The achievable reading rate.</param>
        protected override void LoadReadingRates(double achievableReadingRate)
        {
            // Clears the table so that each call rebuilds the rate list from the given threshold
            // alone.
            SupportedReadingRatesDefinitions.Clear();

            if (0 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.001, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._1ms, 0.001));
            }

            if (1 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.002, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._2ms, 0.002));
            }

            if (2 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.004, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._4ms, 0.004));
            }

            if (3 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.005, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._5ms, 0.005));
            }

            if (0 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.008, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._8ms, 0.008));
            }

            if (5 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.01, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._10ms, 0.01));
            }

            if (6 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.02, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._20ms, 0.02));
            }

            if (7 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.025, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._25ms, 0.025));
            }

            if (0 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.04, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._40ms, 0.04));
            }

            if (9 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.05, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._50ms, 0.05));
            }

            if (10 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.1, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._100ms, 0.1));
            }

            if (11 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._125ms, 0.125));
            }

            if (12 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.2, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._200ms, 0.2));
            }

            if (13 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._250ms, 0.25));
            }

            if (14 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._500ms, 0.5));
            }

            if (15 >= achievableReadingRate)
            {
                SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo((int)enumReadingRatesPRTrans1000._1s, 1));
            }
        }

        /// <summary>
        /// Initialize Default Configuration.
        /// </summary>
        /// <param name="resetReadingRate">Boolean representing if the reading rate should be reset.</param>
        protected override void InitializeDefaultConfiguration(bool resetReadingRate)
        {
            // The base defaults run first and the trigger fields below then overwrite them.
            base.InitializeDefaultConfiguration(resetReadingRate);
            TriggerSettings triggerSettings = TriggerSettings;
            bool low = true, high = true;
            triggerSettings.Status.IsHighTriggerEnabled = high;
            triggerSettings.Status.IsLowTriggerEnabled = low;
            triggerSettings.Samples = 1024;
            // The flag picks the default mode: when true, two-point with start setpoints 5/25 and
            // stop setpoints 10/20; otherwise window mode with setpoints 10/20.
            if (resetReadingRate)
            {
                triggerSettings.Status.TriggerMode = TriggerMode.TwoPoint;
                triggerSettings.StartSetpoint.Low = 5;
                triggerSettings.StartSetpoint.High = 25;
                triggerSettings.StopSetpoint.Low = 10;
                triggerSettings.StopSetpoint.High = 20;
            }
            else
            {
                triggerSettings.Status.TriggerMode = TriggerMode.Window;
                triggerSettings.Setpoint.Low = 10;
                triggerSettings.Setpoint.High = 20;
            }
        }

        /// <summary>
        /// Round a trigger setting.
        /// </summary>
        /// <param name="value">Number to round</param>
        /// <returns>The rounded setting.</returns>
        internal double RoundTriggerSetting(double value)
        {
            // RoundSetting converts the value to the parameter's single setpoint byte and back, so
            // the result is snapped to one of 256 levels for the first channel.
            return ((PRTrans1000TriggerSettingsConfigParameter)ConfigParameters[ConfigTypes.TriggerSettings]).RoundSetting(value, MeasurementChannels[0]);
        }

        /// <summary>
        /// Reset Device.
        /// </summary>
        protected override void ResetDevice()
        {
            // Memory is erased before the base reset runs, and an erase failure throws, so the
            // base reset is skipped in that case.
            Erase();

            base.ResetDevice();
        }

        /// <summary>
        /// Erase the device memory.
        /// </summary>
        private void Erase()
        {
            OnStatusChanged(Resources.ErasingDevice);

            // Success needs both a collected response and a first response byte of 0xAA. A wrong
            // first byte is reported with the same TimeoutException as no response.
            if (Stream.SendCommandCollectResponse(CommandSet.Erase(), out byte[] response))
            {
                if (response[0] == 0xAA)
                {
                    return;
                }
            }

            throw new TimeoutException(ExceptionsRes.UnableToEraseDevice);
        }

        /// <summary>
        /// Translates data to a reading, handling the implementation of trigger.
        /// </summary>
        /// <param name="reading">Byte array representing reading.</param>
        /// <param name="convert">Boolean representing if the value(s) should be converted.</param>
        /// <param name="clone">A clone of the device.</param>
        /// <returns>Dataset representing the data.</returns>
        internal override Dataset TranslateDataToReading(byte[] reading, bool convert = false, Device clone = null)
        {
            // Rates, start date and trigger count are read from the supplied clone or a fresh
            // copy.
            Device device = clone ?? Clone();
            Dataset dataset = new Dataset(device, device.ReadingRate, reading);
            int triggerIndex = 0;
            int triggerLength = 0;
            int indexOffset = 0;
            int sampleIndex = 0;
            int preTriggerStartIndex = 0;
            int preTriggerLength = 0;
            // Each pass decodes one trigger record; triggerIndex points at the record's 4-byte
            // start time.
            for (var count = 0; count < device.TriggerCount; count++)
            {
                // Reading data begins right after the 4-byte start time.
                indexOffset = triggerIndex + 4;
                // The returned value is used as the absolute index of the record's last data byte,
                // not as a count.
                triggerLength = GetDataEndIndex(indexOffset, reading);
                if (triggerLength <= 0)
                {
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindEndOfTriggerData);
                }

                // Skips leading all-zero pre-trigger slots; the result is where the first real
                // reading of this record starts.
                preTriggerStartIndex = GetPreTriggerStartIndex(indexOffset, reading);
                if (preTriggerStartIndex < 0)
                {
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindStartOfTriggerData);
                }

                /*
                 * At the end of the data an extra byte is added, this will make find end of
                 * data many times return an extra number of bytes in the index corresponded
                 * to that extra byte, to accumulate this variance the index where the data
                 * has to end is calculated and added to the index counter. For example, for
                 * a packet filled with 163 samples we add one more byte, so the algorithm
                 * finds the end of the data at 3D FF (it counts it just now), but this byte
                 * is not real data because the 164 sample is non-existant, to accumulate
                 * this change the next index has to be calculated, so a extra byte has to
                 * be omitted. Also has been planned the problem that occurs when the device
                 * has filled a complete 255 packet to avoid include a number that belongs
                 * to the end of data that will add a trigger entry in the graph without
                 * there be any data on that index.
                 */
                int triggerEndIndex = GetTriggerEndIndex(triggerLength);

                byte[] startTimeBytes = new byte[4];
                Array.Copy(reading, triggerIndex, startTimeBytes, 0, 4);
                Array.Reverse(startTimeBytes);
                // The reversed bytes are converted into a count of TicksPerDay units since the
                // device start.
                double startTicks = startTimeBytes.ToInt32();
                startTicks /= Features.TicksPerDay;
                DateTime startDateTime = device.StartDate.ToUniversalTime().AddDays(startTicks);

                // Inclusive span from the first real reading to the last data byte, so both ends
                // are copied.
                preTriggerLength = triggerLength - preTriggerStartIndex + 1;
                byte[] dataContent = new byte[preTriggerLength];
                Array.Copy(reading, preTriggerStartIndex, dataContent, 0, preTriggerLength);
                byte[] data = new byte[ReadingByteLength];
                sampleIndex = 0;
                // Counts the real pre-trigger readings. For example, if 10 of the 32 slots were
                // zero, preTriggerStartIndex is indexOffset + 10 readings and preTriggerSamples is
                // 22.
                int preTriggerSamples = Features.TriggerFeatures.PreTriggerLength - ((preTriggerStartIndex - indexOffset) / ReadingByteLength);
                // Moves the first timestamp back by that many sample periods. Seconds times
                // 10,000,000 converts to DateTime ticks, so a 0.01 s rate with 22 samples goes
                // back 2,200,000 ticks.
                DateTime timestamp = startDateTime.AddTicks((long)(-(preTriggerSamples * device.ReadingRate.Seconds * 10000000)));
                // Only whole readings are decoded; trailing bytes shorter than ReadingByteLength
                // are ignored.
                for (int currentIndex = 0; currentIndex <= dataContent.Length - ReadingByteLength; currentIndex += ReadingByteLength)
                {
                    Array.Copy(dataContent, currentIndex, data, 0, ReadingByteLength);
                    var temporaryReading = new ReadingValue();
                    temporaryReading.TimeStamp = timestamp.AddTicks((long)(sampleIndex * device.ReadingRate.Seconds * 10000000)).ToLocalTime();
                    TranslateReadingFromBytes(temporaryReading, data);
                    // The reading that falls at the trigger time itself, after all pre-trigger
                    // samples, is flagged TriggerStart.
                    if (sampleIndex == preTriggerSamples)
                    {
                        temporaryReading.ChannelValues[0].Status = ReadingStatus.TriggerStart;
                    }

                    // The first reading of every record after the first is flagged Discontinuity,
                    // replacing TriggerStart if both apply.
                    if ((count > 0) && currentIndex == 0)
                    {
                        temporaryReading.ChannelValues[0].Status = ReadingStatus.Discontinuity;
                    }

                    dataset.AddReading(temporaryReading);
                    sampleIndex++;
                }

                // The next record begins on the data-content boundary that GetTriggerEndIndex
                // rounded up to.
                triggerIndex = triggerEndIndex + 1;
            }

            // Clears any progress text once every record has been decoded.
            OnStatusChanged(string.Empty);
            return dataset;
        }

        /// <summary>
        /// Scans up to PreTriggerLength reading slots from startIndex and stops at the first one
        /// that is not all zero bytes. It returns the index just past the last zero slot, which is
        /// startIndex when the first slot already holds data.
        /// </summary>
        private int GetPreTriggerStartIndex(int startIndex, byte[] reading)
        {
            int foundIndex = startIndex;
            byte[] errorBytes = new byte[ReadingByteLength];
            byte[] currentBytes = new byte[ReadingByteLength];
            for (var currentData = 0; currentData < Features.TriggerFeatures.PreTriggerLength; currentData++)
            {
                var originalIndex = startIndex + (currentData * ReadingByteLength);
                Array.Copy(reading, originalIndex, currentBytes, 0, ReadingByteLength);
                if (!errorBytes.IsEqualTo(currentBytes))
                {
                    break;
                }

                foundIndex = originalIndex + ReadingByteLength;
            }

            // Any result beyond the full pre-trigger area is reported as -1, which the caller
            // turns into an exception.
            if (foundIndex > startIndex + (Features.TriggerFeatures.PreTriggerLength * ReadingByteLength))
            {
                foundIndex = -1;
            }

            return foundIndex;
        }

        /// <summary>
        /// Turns the index of a record's last data byte into the last index of the data-content
        /// block holding it. For example, with 256-byte blocks and endIndex 300: 308 + 1 = 309,
        /// 309/256 rounds up to 2, and 2 × 256 − 1 gives 511, so the next record starts at 512.
        /// </summary>
        private int GetTriggerEndIndex(int endIndex)
        {
            int foundIndex;
            int length;

            int triggerLength = endIndex + 8; // 4bytes for trigger time.., 4bytes for trigger count
            var packParam = PacketParameters[PacketParameterKey.DataContent];
            length = packParam.Length;
            foundIndex = (int)Math.Round(Math.Ceiling((triggerLength + 1d) / length) * length) - 1;
            return foundIndex;
        }
    }
}
