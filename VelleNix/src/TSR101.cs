/*
 * Decodes data from a three-axis shock logger and describes the logger's configuration memory.
 * DefineChannels builds one unsigned shock channel per axis. LoadConfigParameters and
 * DefineCalibration index those three channels, so the channels must exist before either runs. The
 * reading-rate table is a doubling series that starts at 1/1024 s. TranslateDataToReading walks
 * memory one trigger segment at a time: it reads a 4-byte tick stamp, bounds the segment and skips
 * its leading all-zero readings. TranslateReadingFromBytes then decodes each reading and reports
 * when a window limit is first crossed, and the timestamps of the segment are laid out backwards
 * and forwards from that reading.
 */
namespace VelleNix
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using MTCommon.Extensions;
    using VelleNix.Configuration;
    using VelleNix.Channels;
    using VelleNix.Properties;

    /// <summary>
    /// Represents the logic for a TSR101.
    /// </summary>
    class TSR101 : Device_Shock128
    {
        internal TSR101(ModelInformation modelInformation)
            : base(modelInformation)
        {
            // The X/Y/Z trigger settings, window mode, sample and trigger counts that
            // LoadConfigParameters and InitializeDefaultConfiguration set up.
            Features.TriggerFeatures = new TriggerFeatures
            {
                HasTrigger = true,
                TriggerType = DeviceTriggerType.TSR101,
                HasTriggerSampleCount = true,
                HasTriggerCount = true,
                TriggerWindow = true,
            };
        }

        /// <summary>
        /// Initializes the <see cref="Device.Name"/> and <see cref="Device.Description" /> properties for the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TSR-101";
            Description = "Shock and Vibration Shock Response Datalogger";
            DefaultID = "TSR-101";
        }
        
        /// <summary>
        /// Generates a user friendly string that indicates the sensor range of the device.
        /// </summary>
        /// <returns>User friendly string indicating the sensor range.</returns>
        protected override string GenerateFullName()
        {
            // Channel 0 stands for the whole device here: all three axes are built with the same
            // range value, so its sensor maximum and unit label fill the name format.
            return string.Format(Resources.FullDisplayName, Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Initializes the device icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.Shock;
        }

        /// <summary>
        /// Defines the device's <see cref="Device.SupportedReadingRatesDefinitions"/>.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // A minimum index of 0 filters nothing out, so all eleven rates from 1/1024 s to 1 s
            // are offered.
            LoadReadingRates(0);
        }

        /// <summary>
        /// Loads the reading rates.
        /// </summary>
        /// <param name="maxReadingRate">The max reading rate.</param>
        protected override void LoadReadingRates(double maxReadingRate)
        {
            // Clearing first means a repeated call rebuilds the table instead of adding to it.
            SupportedReadingRatesDefinitions.Clear();

            // The period doubles on each pass: index 0 is 1/1024 s, index 3 is 8/1024 s and index
            // 10 is exactly 1 s. Indexes below maxReadingRate are skipped, so a value of 3 makes
            // 1/128 s the fastest rate.
            double seconds = 1d / 1024d;
            for (int index = 0; index <= 10; index++)
            {
                if (index >= maxReadingRate)
                {
                    SupportedReadingRatesDefinitions.Add(seconds, new ReadingRateInfo(index, seconds));
                }

                seconds *= 2d;
            }
        }

        /// <summary>
        /// Initializes the list of config parameters supported by this device.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // The first argument of each parameter is its byte offset in the configuration block.
            // The offsets rise from 12 through 79, so reordering or resizing one shifts nothing
            // else automatically.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(12, AddressByteLength, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(20, 5, Endianness.BigEndian, Features.HasInternalClock);
            ConfigParameters[ConfigTypes.StartDelay] = new StartDelayConfigParameter(26, 3, Endianness.LittleEndian, Features.StartDelayTicks, Features.TicksPerDay);
            ConfigParameters[ConfigTypes.ReadingRate] = new StandardReadingRateConfigParameter(30, typeof(enumReadingRatesTSR101));
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(32, 3, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(36, 6);
            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(42, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(46, 2, Features.HasInternalClock);

            // The channel parameters start at 48, right after the 2-byte calibration date at 46.
            // The trigger count starts at 60, which leaves bytes 48 to 59 for this region.
            InitializeChannels(48);

            ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(60, 2, Endianness.LittleEndian);
            // The trigger settings take bytes 62 to 78 and cover exactly the three axis channels,
            // so DefineChannels must already have added them.
            Channel[] channels = new Channel[3] { MeasurementChannels[0], MeasurementChannels[1], MeasurementChannels[2] };
            ConfigParameters[ConfigTypes.TriggerSettings] = new TSRTriggerSettingsConfigParameter(62, 17, channels);

            //Extended ID
            ConfigParameters[ConfigTypes.ExtendedID] = new ExtendedIDConfigParameter(79, 16);
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/>s.
        /// </summary>
        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();
            Endianness endianness = Endianness.LittleEndian;
            string[] labels = new string[3] { nameof(Resources.XAxis), nameof(Resources.YAxis), nameof(Resources.ZAxis) };

            // The low three bits of the subtype plus 4 give a value from 4 to 11.
            // DefineCalibration computes the same value, and the two must stay in step.
            int range = ((int)ModelInformation.Subtype & 0x7) + 4;
            
            // The byte length is reset so that it ends up as the sum of the three axis channel
            // lengths.
            ReadingByteLength = 0;

            //Build up a channel for each of the three axes
            for (int i = 0; i < 3; i++)
            {
                Channel channel = new UnsignedShockChannel(range, endianness, calCalc, labels[i]);
                channel.HasTrigger = true;

                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/> <see cref="CalibrationInfo"/>.
        /// </summary>
        /// <param name="address">The base address of where channel's calibration parameters are stored.</param>
        protected override void DefineCalibration(int address)
        {
            Endianness endianness = Endianness.LittleEndian;
            int range = ((int)ModelInformation.Subtype & 0x7) + 4;
            int calLength = 0;

            // For each axis the gain sits at the block base and the offset sits two bytes later.
            // The address then moves past the whole block, so the three blocks lie back to back,
            // and CalibrationByteLength is assigned their total.
            for (int i = 0; i < 3; i++)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(address, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(address + sizeof(short), endianness, range, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(address, endianness));

                address += MeasurementChannels[i].Calibration.ByteLength;
                calLength += MeasurementChannels[i].Calibration.ByteLength;
            }

            CalibrationByteLength = calLength;
        }

        /// <summary>
        /// Sets up the device's default <see cref="Device.Configuration"/> elements.
        /// </summary>
        protected override void InitializeDefaultConfiguration(bool templateLaunch)
        {
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // This lookup succeeds because LoadReadingRates(0) stores the key 1d/1024d computed
            // the same way. Powers of two are exact in a double, so the keys compare equal.
            ReadingRate = SupportedReadingRatesDefinitions[1d / 1024d];
            // The default address is 1024 readings' worth of bytes.
            Address = 1024 * ReadingByteLength;

            TriggerSettings ts = TriggerSettings;
            // Only the High limits are given defaults here. With window mode on, any enabled axis
            // reading at or above them, or at or below Low, starts a trigger.
            ts.Status.TriggerMode = TriggerMode.Window;
            ts.Status.IsXAxisTriggerEnabled = ts.Status.IsYAxisTriggerEnabled = ts.Status.IsZAxisTriggerEnabled = true;
            ts.Samples = 1024;
            ts.XAxis.High = 0.5;
            ts.YAxis.High = 1.1;
            ts.ZAxis.High = 1.5;
        }

        /// <summary>
        /// Initializes the device's default Channel'ss <see cref="CalibrationInfo"/>.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo ci;

            ci = MeasurementChannels[0].Calibration; //measurement channel 1 range 0 (+/-16g)
            ci[0] = -0.1;    //offset
            ci[1] = 1;       //gain

            ci = MeasurementChannels[1].Calibration; //measurement channel 2 range 1 (+/-50g)
            ci[0] = 0.3;    //offset
            ci[1] = 1;       //gain

            ci = MeasurementChannels[2].Calibration; //measurement channel 3 range 2 (+/-100g)
            ci[0] = -0.2;    //offset
            ci[1] = 1;       //gain
        }

        /// <summary>
        /// Decodes one reading's three axis slices in channel order. Each value is calibrated,
        /// clamped and rounded before it is compared with that axis's limits. The method returns
        /// true once a trigger has started, either from the triggerStarted argument or from a
        /// crossing found here.
        /// </summary>
        protected bool TranslateReadingFromBytes(Dataset dataset, Device.ReadingValue rdgValue, byte[] rdgBytes, bool triggerStarted)
        {
            Device.ReadingData[] readings = new Device.ReadingData[MeasurementChannels.Count];

            int index = 0;
            bool triggeredChannel = false;

            // Translate the reading from the byte array here
            SetpointLimits limits = new SetpointLimits();
            for (int i = 0; i < 3; ++i)
            {

                // The index moves forward by each channel's Length, so the slices follow the order
                // in which DefineChannels added the channels.
                double d = MeasurementChannels[i].TranslateBytesToReading(rdgBytes, index);
                switch (i)
                {
                    case 0:
                        triggeredChannel = TriggerSettings.Status.IsXAxisTriggerEnabled;
                        limits = TriggerSettings.XAxis;
                        break;

                    case 1:
                        triggeredChannel = TriggerSettings.Status.IsYAxisTriggerEnabled;
                        limits = TriggerSettings.YAxis;
                        break;

                    case 2:
                        triggeredChannel = TriggerSettings.Status.IsZAxisTriggerEnabled;
                        limits = TriggerSettings.ZAxis;
                        break;
                }

                d = MeasurementChannels[i].Calibrate(d);
                d = MeasurementChannels[i].Clamp(d);
                d = MeasurementChannels[i].Round(d);

                Device.ReadingData rdg = new Device.ReadingData(d);

                // The check runs only until the first crossing. For example, an X value of 0.6
                // against the default High of 0.5 marks X as TriggerStart, and Y and Z in the same
                // reading are then not checked.
                if (!triggerStarted && triggeredChannel)
                {
                    if (d <= limits.Low || d >= limits.High)
                    {
                        rdg.Status = Device.ReadingStatus.TriggerStart;
                        triggerStarted = true;
                    }
                }

                readings[i] = rdg;
                index += MeasurementChannels[i].Length;
            }

            // The reading is added even before any trigger, which is why SetTimestamps can later
            // re-stamp the earlier readings of the segment.
            rdgValue.ChannelValues = new ReadOnlyCollection<Device.ReadingData>(readings);
            dataset.AddReading(rdgValue);

            return triggerStarted;
        }

        /// <summary>
        /// Converts the reading bytes into a readings dataset.
        /// </summary>
        /// <param name="data">The array of reading bytes to be translated.</param>
        /// <param name="applyDeviceStatus">Specifies whether or not to update this device's device status.</param>
        /// <param name="device">Cloned device used for parsing data if read in non-blocking mode.</param>
        /// <returns>A readings dataset.</returns>
        /// <exception cref="IndexOutOfRangeException">if start/end of trigger data not found</exception>
        internal override VelleNix.Dataset TranslateDataToReading(byte[] data, bool applyDeviceStatus = false, Device device = null)
        {
            int endOfReading;
            // Configuration values such as TriggerCount, ReadingRate and StartDate come from dvc,
            // a clone unless a device is passed in.
            Device dvc = device ?? Clone();
            Dataset dataset = new Dataset(dvc, dvc.ReadingRate, data);
            int subReadingsRead;
            bool inTriggerLevelMode;

            int nextStartIndex = 0;
            int preTriggerStartIndex = 0;

            int triggerIndex = 0;
            int datasetLocation = 0;
            double secondsAtTrigger;

            // triggerIndex points at the segment's 4-byte tick stamp, and the segment's reading
            // data begins 4 bytes after it.
            for (int trigger = 0; trigger < dvc.TriggerCount; trigger++)
            {
                //trigger time is located 4 bytes past the time offset
                int metadataLocation = triggerIndex + 4;

                endOfReading = GetDataEndIndex(metadataLocation, data);
                // The end must lie after the metadata start, before the last byte of data and
                // below Address. Otherwise parsing stops with an exception.
                if (endOfReading <= 0 || endOfReading <= metadataLocation || endOfReading >= data.Length - 1 || endOfReading >= Address)
                {
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindEndOfTriggerData);
                }

                preTriggerStartIndex = GetPreTriggerStartIndex(metadataLocation, data);
                if (preTriggerStartIndex < 0)
                {
                    throw new IndexOutOfRangeException(ExceptionsRes.UnableToFindStartOfTriggerData);
                }

                // The next segment's stamp begins 7 bytes after this segment's end, since
                // triggerIndex is set to nextStartIndex + 1. For example, an end of 100 gives a
                // next stamp at 107.
                nextStartIndex = endOfReading + 6;

                byte[] timeData = new byte[4];
                Array.Copy(data, triggerIndex, timeData, 0, 4);
                // Dividing the tick count by TicksPerDay gives a number of days, which AddDays
                // applies to the start date in UTC.
                secondsAtTrigger = BitConverter.ToInt32(timeData, 0); //convert trigger time
                secondsAtTrigger /= Features.TicksPerDay; //convert to seconds
                DateTime preTriggerStamp = dvc.StartDate.ToUniversalTime().AddDays(secondsAtTrigger);

                // The end index is inclusive, hence the + 1.
                int triggerLength = endOfReading - preTriggerStartIndex + 1;
                byte[] triggerData = new byte[triggerLength];
                Array.Copy(data, preTriggerStartIndex, triggerData, 0, triggerLength);

                byte[] reading = new byte[ReadingByteLength];
                subReadingsRead = 0;
                DateTime triggerStamp = default(DateTime);
                inTriggerLevelMode = false;

                // The loop steps in whole readings and drops any trailing partial reading. With 20
                // bytes and 6-byte readings, it reads at 0, 6 and 12, and the last 2 bytes are
                // ignored.
                for (int i = 0; i <= triggerData.Length - ReadingByteLength; i += ReadingByteLength)
                {
                    Array.Copy(triggerData, i, reading, 0, ReadingByteLength);
                    Device.ReadingValue rdgValue = new Device.ReadingValue();

                    if (inTriggerLevelMode)
                    {
                        // After the trigger, reading k of the segment gets triggerStamp plus k
                        // periods, which matches the numbering that SetTimestamps used.
                        rdgValue.TimeStamp = triggerStamp.AddTicks((long)(subReadingsRead * dvc.ReadingRate.Seconds * TimeSpan.TicksPerSecond)).ToLocalTime();
                        TranslateReadingFromBytes(dataset, rdgValue, reading, inTriggerLevelMode);
                    }
                    else
                    {
                        inTriggerLevelMode = TranslateReadingFromBytes(dataset, rdgValue, reading, inTriggerLevelMode);
                        if (inTriggerLevelMode)
                        {
                            // If the crossing is found at reading n, the segment's first reading
                            // is stamped n−1 periods before the stored stamp. For example, with n
                            // = 3 at 1/1024 s, triggerStamp is 2/1024 s earlier. A segment with no
                            // crossing is never passed to SetTimestamps.
                            triggerStamp = preTriggerStamp.AddTicks((long)(-((subReadingsRead - 1) * dvc.ReadingRate.Seconds * TimeSpan.TicksPerSecond)));
                            SetTimestamps(dataset, triggerStamp, datasetLocation);

                            // From the second segment on, every channel of the segment's first
                            // reading is set to Discontinuity. This overwrites a TriggerStart
                            // status if that reading was the trigger.
                            if (trigger > 0)
                            {
                                foreach (Device.ReadingData readingData in dataset.Readings[datasetLocation].ChannelValues)
                                {
                                    readingData.Status = Device.ReadingStatus.Discontinuity;
                                }
                            }
                        }
                    }

                    subReadingsRead++;
                }

                // This records where the next segment's readings will begin in the dataset.
                datasetLocation = dataset.Readings.Count;
                triggerIndex = nextStartIndex + 1;
            }

            OnStatusChanged(string.Empty);

            return dataset;
        }

        /// <summary>
        /// Re-stamps the readings from start to the end of the dataset at consecutive reading-rate
        /// intervals from timeStamp, converted to local time.
        /// </summary>
        private void SetTimestamps(Dataset dataset, DateTime timeStamp, int start)
        {
            int i = 0;
            for (int j = start; j < dataset.Readings.Count; j++)
            {
                dataset.Readings[j].TimeStamp = timeStamp.AddTicks((long)(i++ * ReadingRate.Seconds * TimeSpan.TicksPerSecond)).ToLocalTime();
            }
        }

        /// <summary>
        /// Starting at startIndex, skips reading-sized slices that IsEqualTo matches against a
        /// freshly allocated zero-filled buffer, for at most PreTriggerLength readings. It stops at
        /// the first slice that differs. For example, with 6-byte readings starting at 4 and two
        /// zero readings, it returns 16.
        /// </summary>
        private int GetPreTriggerStartIndex(int startIndex, byte[] data)
        {
            int preTriggerStartIndex = startIndex;
            byte[] tempreading = new byte[ReadingByteLength];
            byte[] indexedReading = new byte[ReadingByteLength];

            for (int i = 0; i < Features.TriggerFeatures.PreTriggerLength; ++i)
            {
                int index = startIndex + (i * ReadingByteLength);

                Array.Copy(data, index, indexedReading, 0, ReadingByteLength);

                if (!tempreading.IsEqualTo(indexedReading))
                {
                    break;
                }

                preTriggerStartIndex = index + ReadingByteLength;
            }

            if (preTriggerStartIndex > startIndex + (Features.TriggerFeatures.PreTriggerLength * ReadingByteLength))
            {
                preTriggerStartIndex = -1;
            }

            return preTriggerStartIndex;
        }
    }
}
