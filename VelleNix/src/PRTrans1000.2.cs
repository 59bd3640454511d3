/*
 * Describes the PRTrans-1000 pressure logger to the shared Device framework. The constructor fixes
 * timing and trigger features, and the load overrides lay out the config bytes, packet framing and
 * reading rates. TranslateDataToReading turns a downloaded memory image into timestamped readings,
 * walking it one trigger at a time: a 4-byte time marker, up to 32 pre-trigger readings with
 * leading zero readings skipped, the triggered readings, then padding up to a whole multiple of
 * the packet's data length, where the next marker begins. ReadingByteLength, set in
 * DefineChannels, sizes every reading slice.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    internal partial class PRTrans1000 : Device
    {
        #region Constructors

        /// <summary>
        /// Sets fixed capabilities before anything reads Features; LoadConfigParameters later
        /// passes TicksPerDay and StartDelayTicks into the start-delay parameter.
        /// </summary>
        internal PRTrans1000(ModelInformation model) : base(model)
        {
            AddressByteLength = 3;

            // 86,400,000 ticks per day makes one tick a millisecond; TranslateDataToReading
            // divides the 4-byte time marker by this to get days since StartDate.
            Features.TicksPerDay = 86400000;
            Features.RequiresStopOnDownload = true;
            Features.StartDelayTicks = 86400;
            Features.MaxStartDelayInterval = 604800;

            // PreTriggerLength 32 is the number of reading slots scanned before each trigger's
            // data, and it sets how far back the first timestamp is placed.
            Features.TriggerFeatures = new TriggerFeatures()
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

        #endregion

        #region Overrides

        protected override void LoadConfigParameters()
        {
            // Each config parameter is given a byte offset and a length within the device's config
            // block; the serial number and the multi-byte fields are big-endian.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(2, AddressByteLength, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(4, 3, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(7, 5, Endianness.BigEndian, Features.HasInternalClock);
            ConfigParameters[ConfigTypes.ReadingRate] = new StandardReadingRateConfigParameter(12, typeof(enumReadingRatesPRTrans1000));
            ConfigParameters[ConfigTypes.StartDelay] = new StartDelayConfigParameter(13, 3, Endianness.BigEndian, Features.StartDelayTicks, Features.TicksPerDay);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(16, 6);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(22, 2, Features.HasInternalClock);

            // Must run before the trigger settings below, because that parameter is built around
            // MeasurementChannels[0], which this call makes available.
            InitializeChannels(24);

            //Trigger
            ConfigParameters[ConfigTypes.TriggerSettings] = new PRTrans1000TriggerSettingsConfigParameter(32, 7, new Channel[] { MeasurementChannels[0] });
            ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(58, 1, Endianness.BigEndian);
        }

        protected override void LoadPacketParameters()
        {
            // Starts at zero so that a model reporting no memory falls through to the minimum
            // sizes below.
            int dataBufferLength = 0;
            byte[] frameHeaderBytes;

            #region dataBufferLength

            //performs the log based 2 operation (log(x)/log(2) == log2(x))
            if (ModelInformation.Memory > 0)
            {
                // Takes log2 of Memory / 256, and the next line rounds it down to a power of two;
                // for example, Memory 1,048,576 gives 4096, log2 12 and a 4096-byte data buffer,
                // which the later check keeps between 256 and 16384.
                double pow = Math.Log(ModelInformation.Memory / 256) / Math.Log(2);
                dataBufferLength = 1 << ((int)pow);
            }

            //a little sanity check (probably not needed)
            if (dataBufferLength < MinPacketSize)
                dataBufferLength = MinPacketSize; //forced to this min

            //this is the real value that is important
            if (dataBufferLength < 256)
                dataBufferLength = 256; //min size is 256
            else if (dataBufferLength > 16384)
                dataBufferLength = 16384; //max size is 16384

            #endregion

            #region Parameter Calculations

            //packet length = data length + 3 (header = 2 + data type = 1), validation = 1 at the end
            int packetByteLength = dataBufferLength + 4;

            // Both frame header bytes are 0xAA, the same byte Erase expects back as its
            // acknowledgement.
            frameHeaderBytes = new byte[2];
            frameHeaderBytes[0] = 0xAA;
            frameHeaderBytes[1] = 0xAA;

            // Cleared first so that a repeated load does not make Add throw on duplicate keys.
            PacketParameters.Clear();
            // With a 4096-byte buffer the packet is 4100 bytes: header at 0–1, type byte at 2,
            // data at 3–4098 and the validation byte at 4099.
            PacketParameters.Add(PacketParameterKey.Packet, new structPacketParameters { Location = 0, Length = packetByteLength });
            PacketParameters.Add(PacketParameterKey.FrameHeader, new structPacketParameters { Location = 0, Length = 2, Bytes = frameHeaderBytes });
            PacketParameters.Add(PacketParameterKey.PacketHeader, new structPacketParameters { Location = 2, Length = 1 });
            PacketParameters.Add(PacketParameterKey.DataContent, new structPacketParameters { Location = 3, Length = dataBufferLength });
            // The validation byte is always the last byte, so its location follows the packet
            // length rather than being fixed.
            PacketParameters.Add(PacketParameterKey.Validation, new structPacketParameters { Location = packetByteLength - 1, Length = 1 });
            #endregion
        }

        protected override void InitializeName()
        {
            Name = "PRTrans-1000";
            Description = "Pressure Data Logger";
            DefaultID = Resources.PRTrans_Default;
        }

        protected override string GenerateFullName()
        {
            // Joins the name, the sensor range maximum and the unit label, with no space between
            // the last two.
            return String.Format("{0} {1}{2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._1000_with_NPT;
        }

        protected override void DefineChannels()
        {
            // The low five bits of the model subtype select the pressure channel variant.
            Channel channel = new LowResolutionPressureChannel((int)ModelInformation.Subtype & 0x1F);
            channel.HasTrigger = true;

            // Every reading in downloaded data is this many bytes; the decoding loops step by this
            // value.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int start)
        {
            Endianness endianness = Endianness.BigEndian;

            // The gain coefficient sits at the start of the calibration block and the offset two
            // bytes later, both big-endian.
            MeasurementChannels[0].Calibration = new CalibrationInfo(start, ConfigParameters);
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(start + 2, endianness));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(start, endianness));

            // Reports an 8-byte calibration block for this model.
            CalibrationByteLength = 8;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(5d);
        }

        /// <summary>
        /// Rebuilds the table from scratch; each entry is keyed by its interval in seconds and
        /// carries the device's rate code, and is added only when its condition against avgRate
        /// holds, so a larger avgRate leaves out the faster rates.
        /// </summary>
        protected override void LoadReadingRates(double avgRate)
        {
            SupportedReadingRatesDefinitions.Clear();

            if (0 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.001, new ReadingRateInfo(0, 0.001));
            }
            if (1 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.002, new ReadingRateInfo(1, 0.002));
            }
            if (2 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.004, new ReadingRateInfo(2, 0.004));
            }
            if (3 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.005, new ReadingRateInfo(3, 0.005));
            }
            if (0 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.008, new ReadingRateInfo(4, 0.008));
            }
            if (5 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.01, new ReadingRateInfo(5, 0.01));
            }
            if (6 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.02, new ReadingRateInfo(6, 0.02));
            }
            if (7 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.025, new ReadingRateInfo(7, 0.025));
            }
            if (0 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.04, new ReadingRateInfo(8, 0.04));
            }
            if (9 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.05, new ReadingRateInfo(9, 0.05));
            }
            if (10 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.1, new ReadingRateInfo(10, 0.1));
            }
            if (11 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo(11, 0.125));
            }
            if (12 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.2, new ReadingRateInfo(12, 0.2));
            }
            if (13 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo(13, 0.25));
            }
            if (14 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo(14, 0.5));
            }
            if (15 >= avgRate)
            {
                SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(15, 1));
            }
        }

        protected override void InitializeDefaultConfiguration(bool isTriggered)
        {
            // Base defaults are applied first so the trigger values set here replace them.
            base.InitializeDefaultConfiguration(isTriggered);

            var setttings = TriggerSettings;
            var triggerStatus = setttings.Status;
            triggerStatus.IsHighTriggerEnabled = true;
            triggerStatus.IsLowTriggerEnabled = true;
            // Each trigger is configured to capture 1024 samples.
            setttings.Samples = 1024;

            if (isTriggered)
            {
                // Triggered setups use separate start and stop bands (5–25 to start, 10–20 to
                // stop); otherwise a single 10–20 window is used.
                setttings.Status.TriggerMode = TriggerMode.TwoPoint;
                setttings.StartSetpoint.Low = 5;
                setttings.StartSetpoint.High = 25;
                setttings.StopSetpoint.Low = 10;
                setttings.StopSetpoint.High = 20;
            }
            else
            {
                setttings.Status.TriggerMode = TriggerMode.Window;
                setttings.Setpoint.Low = 10;
                setttings.Setpoint.High = 20;
            }
        }

        /// <summary>
        /// Sends the value through the device's one-byte trigger encoding and back, so callers see
        /// the value that will actually be stored.
        /// </summary>
        internal double RoundTriggerSetting(double setting)
        {
            PRTrans1000TriggerSettingsConfigParameter parameter = ((PRTrans1000TriggerSettingsConfigParameter)ConfigParameters[ConfigTypes.TriggerSettings]);
            return parameter.RoundSetting(setting, MeasurementChannels[0]);
        }

        protected override void ResetDevice()
        {
            // Erase runs before the base reset; if it throws, the base reset never runs.
            Erase();
            base.ResetDevice();
        }

        private void Erase()
        {
            OnStatusChanged(Resources.ErasingDevice);
            byte[] response;

            // Succeeds only when a response arrives and its first byte is 0xAA; a missing response
            // and any other first byte both raise the timeout below.
            if (Stream.SendCommandCollectResponse(CommandSet.Erase(), out response))
            {
                if (response[0] == (byte)0xAA)
                    return;
            }

            throw new TimeoutException(ExceptionsRes.UnableToEraseDevice);
        }

        internal override Dataset TranslateDataToReading(byte[] data, bool sampleOnly = false, Device refDevice = null)
        {
            ReadingValue value;

            // With no reference device, decoding works against a clone, so its reading rate and
            // start date are fixed for the whole pass.
            Device device = refDevice ?? this.Clone();
            Dataset result = new Dataset(device, device.ReadingRate, data);

            int timeMarkerIndex = 0;
            int triggerEndIndex = 0;
            int preTriggerStartIndex = 0;
            int preTriggerEndIndex = 0;
            int dataIndex = 0;
            int currentPosition = 0;

            // Each pass decodes one trigger block; timeMarkerIndex moves to the start of the next
            // block at the end of the pass.
            for (int i = 0; i < device.TriggerCount; i++)
            {
                preTriggerEndIndex = timeMarkerIndex + 4; // 4-bytes of timestamp, so data must start after

                // GetDataEndIndex gives the last data byte of this trigger; a value of zero or
                // less means none was found, and decoding stops with an exception.
                dataIndex = GetDataEndIndex(preTriggerEndIndex, data);
                if (dataIndex <= 0)
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindEndOfTriggerData);

                /* find end of invalid leading data (continuous zero values) */
                preTriggerStartIndex = GetPreTriggerStartIndex(preTriggerEndIndex, data);
                // Leading readings that are all zero are skipped; the index returned is where the
                // first nonzero reading begins.
                if (preTriggerStartIndex < 0)
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindStartOfTriggerData);

                // Rounds the end up to the block boundary where the next time marker sits.
                triggerEndIndex = GetTriggerEndIndex(dataIndex);

                byte[] byteArray = new byte[4];
                System.Array.Copy(data, timeMarkerIndex, byteArray, 0, 4);
                // The marker's bytes are reversed before ToInt32 turns them into a tick count.
                System.Array.Reverse(byteArray);

                // Dividing by TicksPerDay gives days; for example, 3,600,000 ticks is 1/24 day, so
                // the trigger time is one hour after StartDate in UTC.
                double ticks = byteArray.ToInt32();
                ticks /= Features.TicksPerDay;
                var triggerTime = device.StartDate.ToUniversalTime().AddDays(ticks);

                //
                // All the setup is complete.  Next is to decode the binary blob of data into
                // separate readings.
                //
                int segmentLength = dataIndex - preTriggerStartIndex + 1;
                // The segment runs from the first nonzero pre-trigger reading through the last
                // data byte inclusive, hence the +1 in its length.
                byte[] segmentBytes = new byte[segmentLength];
                System.Array.Copy(data, preTriggerStartIndex, segmentBytes, 0, segmentLength);

                byte[] bytes = new byte[ReadingByteLength];
                currentPosition = 0;

                // Counts the pre-trigger readings that were kept; with 2-byte readings and 5 zero
                // readings skipped, this gives 32 - 5 = 27.
                var preTriggerSamples = Features.TriggerFeatures.PreTriggerLength - ((preTriggerStartIndex - preTriggerEndIndex) / ReadingByteLength);
                // Places the first kept reading that many reading intervals before the trigger
                // time, using 1e7 DateTime ticks per second; at 0.01 s and 27 samples that is 0.27
                // s earlier.
                var startTime = triggerTime.AddTicks((long)-(preTriggerSamples * device.ReadingRate.Seconds * 1e7));

                // Only whole readings are decoded; a trailing partial reading is ignored.
                for (int index = 0; index <= segmentBytes.Length - ReadingByteLength; index += ReadingByteLength)
                {
                    System.Array.Copy(segmentBytes, index, bytes, 0, ReadingByteLength);
                    value = new ReadingValue();
                    // Timestamps are built in UTC from startTime and converted to local time for
                    // each reading.
                    value.TimeStamp = startTime.AddTicks((long)(currentPosition * device.ReadingRate.Seconds * 1e7)).ToLocalTime();

                    TranslateReadingFromBytes(value, bytes, false);

                    // The reading that falls exactly at the trigger time is marked as the trigger
                    // start.
                    if (currentPosition == preTriggerSamples)
                        value.ChannelValues[0].Status = ReadingStatus.TriggerStart;

                    // The first reading of every trigger after the first is marked as a
                    // discontinuity; this is set after the trigger-start check, so it wins when
                    // both apply.
                    if ((i > 0) && (index == 0))
                        value.ChannelValues[0].Status = ReadingStatus.Discontinuity;

                    result.AddReading(value);

                    currentPosition++;
                }

                // The next trigger's time marker begins right after the padded end of this block.
                timeMarkerIndex = triggerEndIndex + 1;
            }

            // Clears any status message shown during the download.
            OnStatusChanged(String.Empty);
            return result;
        }

        /// <summary>
        /// Scans up to PreTriggerLength readings from preTriggerEndIndex and stops at the first one
        /// that is not all zero.
        /// </summary>
        private int GetPreTriggerStartIndex(int preTriggerEndIndex, byte[] data)
        {
            int dataStartIndex = preTriggerEndIndex;
            // A fresh array of zeros, used as the comparison baseline for an empty reading.
            byte[] bytes = new byte[ReadingByteLength];
            byte[] valueBytes = new byte[ReadingByteLength];

            for (int i = 0; i < Features.TriggerFeatures.PreTriggerLength; i++)
            {
                int index = preTriggerEndIndex + (i * ReadingByteLength);
                System.Array.Copy(data, index, valueBytes, 0, ReadingByteLength);
                if (!bytes.IsEqualTo(valueBytes))
                {
                    break;
                }

                // Moves the start past each zero reading; if all 32 are zero, the start ends just
                // after the 32nd slot.
                dataStartIndex = index + ReadingByteLength;
            }

            if (dataStartIndex > (preTriggerEndIndex + (Features.TriggerFeatures.PreTriggerLength * ReadingByteLength)))
                dataStartIndex = -1;
            return dataStartIndex;
        }

        /// <summary>
        /// Rounds the data end up to a multiple of the DataContent length, after first adding 8
        /// bytes beyond the data end.
        /// </summary>
        private int GetTriggerEndIndex( int dataEndIndex )
        {
            var parameter = PacketParameters[PacketParameterKey.DataContent];
            int packetLength = parameter.Length;
            // For example, with a 4096-byte data length and a data end of 5000: (5000 + 9) / 4096
            // ≈ 1.22, which rounds up to 2, so 2 × 4096 - 1 = 8191, and the next marker starts at
            // 8192.
            int triggerEndIndex = (int)Math.Round(Math.Ceiling(((dataEndIndex + 8 + 1) / (double)packetLength)) * packetLength) - 1;

            return triggerEndIndex;
        }

        #endregion
    }
}
