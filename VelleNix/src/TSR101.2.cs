using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.ObjectModel;

namespace VelleNix
{
    /// <summary>
    /// Three-axis shock recorder. Memory holds TriggerCount recordings, and each is turned into X,
    /// Y and Z readings with timestamps counted from its trigger.
    /// </summary>
    class TSR101 : Device_Shock128
    {
        /// <summary>
        /// Sets a name with the type of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TSR-101";
            Description = "Shock Logger/Recorder";
            DefaultID = "TSR-101";
        }

        /// <summary>
        /// Automatically adds the max sensor range to the full name of the device
        /// </summary>
        protected override string GenerateFullName()
        {
            // ex. "TSR-101 (250g)"
            return string.Format("{0} ({1}{2})", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Sets the icon
        /// </summary>
        protected override void InitializeIcon() { Icon = Resources.Shock; }

        /// <summary> 
        /// Sets the available reading rates 
        /// </summary> 
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        /// <summary>
        /// Keys are seconds per reading, doubling from 1/1024 s at index 0 to 1 s at index 10.
        /// Entries below startReadingRate are left out, so a start of 2 keeps indices 2 to 10.
        /// </summary>
        protected override void LoadReadingRates(double startReadingRate)
        {
            // Cleared first so a repeated call rebuilds the table instead of adding the same keys
            // again.
            SupportedReadingRatesDefinitions.Clear();
            if (0 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.0009765625, new ReadingRateInfo(0, 0.0009765625));
            if (1 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.001953125, new ReadingRateInfo(1, 0.001953125));
            if (2 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.00390625, new ReadingRateInfo(2, 0.00390625));
            if (3 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.0078125, new ReadingRateInfo(3, 0.0078125));
            if (4 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.015625, new ReadingRateInfo(4, 0.015625));
            if (5 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.03125, new ReadingRateInfo(5, 0.03125));
            if (6 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.0625, new ReadingRateInfo(6, 0.0625));
            if (7 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo(7, 0.125));
            if (8 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo(8, 0.25));
            if (9 >= startReadingRate) SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo(9, 0.5));
            if (10 >= startReadingRate) SupportedReadingRatesDefinitions.Add(1.0, new ReadingRateInfo(10, 1.0));
        }

        /// <summary>
        /// Load the configuration product information using generic methods.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Device Information
            ConfigParameters[ConfigTypes.Address] =
                new AddressConfigParameter(12, AddressByteLength, Endianness.LittleEndian);

            // Field layout: address at 12, launch time 20-24, start delay 26-28, rate 30, serial
            // 32-34, ID 36-41, password 42, calibration date 0x2E-0x2F, channels from 0x30. Each
            // field sets its own byte order.
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] =
                new LaunchDateTimeZoneConfigParameter(20, 5, Endianness.BigEndian, Features.HasInternalClock);

            ConfigParameters[ConfigTypes.StartDelay] =
                new StartDelayConfigParameter(26, 3, Endianness.LittleEndian, Features.StartDelayTicks, Features.TicksPerDay);

            ConfigParameters[ConfigTypes.ReadingRate] =
                new StandardReadingRateConfigParameter(30, typeof(enumReadingRatesTSR101));

            ConfigParameters[ConfigTypes.SerialNumber] =
                new SerialNumberConfigParameter(32, 3, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.DeviceID] =
                new DeviceIDConfigParameter(36, 6);

            ConfigParameters[ConfigTypes.Password] =
                new PasswordConfigParameter(42, Endianness.BigEndian);

            ConfigParameters[ConfigTypes.CalibrationDate] =
                new CalibrationDateConfigParameter(0x2E, 2, Features.HasInternalClock);

            // Channels
            InitializeChannels(0x30);

            // Trigger count
            ConfigParameters[ConfigTypes.TriggerCount] =
                new TriggerCountConfigParameter(0x3C, 2, Endianness.LittleEndian);

            // Trigger
            Channel[] channels = { MeasurementChannels[0], MeasurementChannels[1], MeasurementChannels[2] };
            // 17 bytes from 0x3E end at 0x4E, right before the extended ID at 0x4F. A longer
            // length runs into that field.
            ConfigParameters[ConfigTypes.TriggerSettings] =
                new TSRTriggerSettingsConfigParameter(0x3E, 0x11, channels);

            // Extended ID support
            ConfigParameters[ConfigTypes.ExtendedID] =
                new ExtendedIDConfigParameter(0x4F, 16);
        }

        /// <summary> 
        /// Defines device specific channels 
        /// </summary> 
        protected override void DefineChannels()
        {
            // Three shock channels
            CalCalc calcOne = new CalCalcTwoPoint();
            Endianness endianness = Endianness.LittleEndian;
            string[] Device_ChannelNames = { "X", "Y", "Z" };
            // The low three bits of the subtype plus 4, so 4 to 11. DefineCalibration computes the
            // same value, and the two must change together.
            int referenceValue = ((int)ModelInformation.Subtype & 0x07) + 0x4;

            // A reading is the X, Y and Z bytes in that order, and TranslateReadingFromBytes reads
            // them at these offsets.
            ReadingByteLength = 0;
            for (int i = 0; i < 3; i++)
            {
                Channel channel = new UnsignedShockChannel(referenceValue, endianness, calcOne, Device_ChannelNames[i]);
                channel.HasTrigger = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }

        /// <summary> 
        /// Sets the device's calibration information 
        /// </summary> 
        /// <param name="address">the address of the calibration data</param> 
        protected override void DefineCalibration(int address)
        {
            Endianness endianness = Endianness.LittleEndian;
            // Must match referenceValue in DefineChannels.
            int refVal = ((int)ModelInformation.Subtype & 0x07) + 0x4;

            // Since the reference value is the same, it doesn't make a difference which channel we access from
            int size = 0;
            for (int i = 0; i < 3; i++)
            {
                // The offset is added first, so index 0 is the offset and index 1 the gain, as
                // InitializeDefaultCalibration assumes. The gain sits at the block start and the
                // offset 2 bytes later. Each axis's block follows the previous one.
                MeasurementChannels[i].Calibration = new CalibrationInfo(address, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(address + 0x02, endianness, refVal,
                    MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(address, endianness));

                // Increment for next calibration
                address += MeasurementChannels[i].Calibration.ByteLength;
                size += MeasurementChannels[i].Calibration.ByteLength;
            };

            // Assigned rather than added, so a second call does not double the length.
            CalibrationByteLength = size;
        }

        /// <summary>
        /// Initializes the start date, reading rate, Shock limits, and clock type defaults
        /// </summary>
        /// <param name="resetAll">if resets all the defaults</param>
        protected override void InitializeDefaultConfiguration(bool resetAll)
        {
            // Trigger offsets are counted from this start time. The Address set below also bounds
            // parsing: a recording whose end index reaches it is rejected.
            StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37));
            // select the lowest allowed reading rate
            ReadingRate = SupportedReadingRatesDefinitions[0.0009765625];
            // Start recording on an block boundry (block = 1024 bytes)
            Address = 1024 * ReadingByteLength;
            // initialize trigger settings
            var triggerSettings = TriggerSettings;
            // All three axes are armed in window mode, each with its own high limit (0.5, 1.1 and
            // 1.5). Low limits keep their current values.
            triggerSettings.Status.TriggerMode = TriggerMode.Window;
            triggerSettings.Status.IsXAxisTriggerEnabled = triggerSettings.Status.IsYAxisTriggerEnabled
                = triggerSettings.Status.IsZAxisTriggerEnabled = true;
            triggerSettings.Samples = 1024;
            triggerSettings.XAxis.High = 0.5;
            triggerSettings.YAxis.High = 1.1;
            triggerSettings.ZAxis.High = 1.5;
        }

        /// <summary> 
        /// Sets the calibration defaults (used to reset to factory defaults) 
        /// </summary> 
        protected override void InitializeDefaultCalibration()
        {
            // Channel 1
            CalibrationInfo calInfoX = MeasurementChannels[0].Calibration;
            // Gain is 1 on every axis, so only the offset shifts a value: a Y reading of 1.0
            // becomes 1.3.
            calInfoX[0] = -0.1;
            calInfoX[1] = 1;

            // Channel 2
            CalibrationInfo calInfoY = MeasurementChannels[1].Calibration;
            calInfoY[0] = 0.3;
            calInfoY[1] = 1;

            // Channel 3
            CalibrationInfo calInfoZ = MeasurementChannels[2].Calibration;
            calInfoZ[0] = -0.2;
            calInfoZ[1] = 1;
        }

        /// <summary>
        /// This method will translate a single reading from the device.
        /// </summary>
        /// <param name="dataset">dataset the reading is added to</param>
        /// <param name="value">reading value to fill</param>
        /// <param name="bytesRead">bytes of the reading</param>
        /// <param name="triggered">whether the trigger has already fired</param>
        /// <returns>whether the trigger has fired</returns>
        protected bool TranslateReadingFromBytes(Dataset dataset, Device.ReadingValue value, byte[] bytesRead, bool triggered)
        {
            // Calibrates, clamps and rounds each axis in that order, and tests the trigger on the
            // rounded value. The reading is always added. TriggerStart marks only the first
            // crossing, on an enabled axis, while not yet triggered.
            int i, index;
            double[] values = new double[MeasurementChannels.Count];
            var data = new Device.ReadingData[MeasurementChannels.Count];
            index = 0;

            bool track;
            // Only read when track is true, and the switch always sets track and limits together.
            VelleNix.Configuration.SetpointLimits limits = default;

            // process all three channels
            for (i = 0; i < 3; ++i)
            {
                values[i] = MeasurementChannels[i].TranslateBytesToReading(bytesRead, index);

                track = false;

                // setup triggers (we will track only the triggers we need to track)
                switch (i)
                {
                    case 0:
                        track = TriggerSettings.Status.IsXAxisTriggerEnabled;
                        limits = TriggerSettings.XAxis;
                        break;
                    case 1:
                        track = TriggerSettings.Status.IsYAxisTriggerEnabled;
                        limits = TriggerSettings.YAxis;
                        break;
                    case 2:
                        track = TriggerSettings.Status.IsZAxisTriggerEnabled;
                        limits = TriggerSettings.ZAxis;
                        break;
                }

                // perform calibration on value
                values[i] = MeasurementChannels[i].Calibrate(values[i]);

                // clamp value
                values[i] = MeasurementChannels[i].Clamp(values[i]);

                // round final value
                values[i] = MeasurementChannels[i].Round(values[i]);

                var data_val = new Device.ReadingData(values[i]);

                if (!triggered & track)
                {
                    // Both bounds are inclusive: with an X high of 0.5, a value of exactly 0.5
                    // triggers.
                    if (values[i] <= limits.Low || values[i] >= limits.High)
                    {
                        data_val.Status = Device.ReadingStatus.TriggerStart;
                        triggered = true;
                    }
                }

                data[i] = data_val;

                // index += device channel size
                index += MeasurementChannels[i].Length;
            }

            value.ChannelValues = new ReadOnlyCollection<Device.ReadingData>(data);

            dataset.AddReading(value);

            return triggered;
        }

        /// <summary>
        /// NOTE: The only reason for this overloaded translate data to reading was because the timestamps were being calculated backward
        /// This method simply has a calculation is using a minus where it previously has a plus
        /// </summary>
        /// <param name="buffer">bytes read from the device</param>
        /// <param name="isAlarm">whether the data is alarm data</param>
        /// <param name="clonedDevice">device to use for the dataset, cloned if null</param>
        /// <returns>the translated dataset</returns>
        internal override Dataset TranslateDataToReading(byte[] buffer, bool isAlarm = false, Device clonedDevice = null)
        {
            // Each recording holds a 4-byte tick offset from StartDate, reading data up to
            // GetDataEndIndex, then 6 more bytes. The next recording begins right after. With no
            // triggers the loop is skipped and an empty dataset is returned.
            int i;

            // Clone the device passed in if the passed device is null
            var device = clonedDevice ?? Clone();

            // Create new dataset with cloned device
            Dataset dataset = new Dataset(device, device.ReadingRate, buffer);

            //variable setup
            int readingStartIndex, readingEndIndex, triggerStartIndex, totalSize, datasetReadingCount = 0;
            byte[] trigBuffer, readingBytes;
            int startBuffIndex = 0;
            int endBuffIndex;
            int reading;
            bool triggered;

            readingStartIndex = 0;
            triggerStartIndex = 0;
            endBuffIndex = 0;
            totalSize = 0;
            //start loop
            for (i = 0; i < device.TriggerCount; i++)
            {
                // Read trigger timestamp bytes
                readingStartIndex = startBuffIndex + 4;

                //Get the start of Post Trigger data
                readingEndIndex = GetDataEndIndex(readingStartIndex, buffer);

                //Check if Post Trigger Start index is valid
                if (readingEndIndex <= 0 || readingEndIndex <= readingStartIndex ||
                    readingEndIndex >= buffer.Length - 1 || readingEndIndex >= Address)
                {
                    // An invalid end aborts the whole translation, and recordings already decoded
                    // are not returned.
                    throw new IndexOutOfRangeException(Properties.ExceptionsRes.UnableToFindEndOfTriggerData);
                }

                //Get the start of Pre Trigger data
                triggerStartIndex = GetPreTriggerStartIndex(readingStartIndex, buffer);

                //Check if Pre Trigger Start index is valid
                if (triggerStartIndex < 0)
                {
                    throw new IndexOutOfRangeException(Properties.ExceptionsRes.UnableToFindStartOfTriggerData);
                }

                // An end index of 100 gives 106 here. The next recording's tick offset then starts
                // at 107 and its readings at 111.
                endBuffIndex = readingEndIndex + 6; // 6 = 2 bytes for ending reading and 4 bytes trigger timestamp

                var timeBytes = new byte[4];
                Array.Copy(buffer, startBuffIndex, timeBytes, 0, 4);

                // BitConverter uses machine byte order. With 86400 ticks per day, 43200 ticks add
                // half a day.
                var ticksToAdd = (double)BitConverter.ToInt32(timeBytes, 0);
                ticksToAdd /= Features.TicksPerDay; //Translate the TriggerOffsetTicks calculated on the device into days

                // get  trigger timestamp DateTime
                var trigTime = device.StartDate;
                // Offsets are added in UTC and each timestamp goes back through ToLocalTime, so a
                // DST change in between does not shift them.
                trigTime = trigTime.ToUniversalTime(); // this wasn't here originally, but needed to be added in order to fix daylight savings issue
                // TimeStamp is this recording's trigger time.
                DateTime triggerTS, TimeStamp = trigTime.AddDays(ticksToAdd);

                // The range includes readingEndIndex: a start of 10 and an end of 21 copy 12
                // bytes.
                totalSize = readingEndIndex - triggerStartIndex + 1;
                trigBuffer = new byte[totalSize];

                Array.Copy(buffer, triggerStartIndex, trigBuffer, 0, totalSize);
                readingBytes = new byte[ReadingByteLength];


                reading = 0;
                triggered = false;
                triggerTS = new DateTime();
                DateTime CurrentTimeStamp;

                // A trailing piece shorter than ReadingByteLength is not decoded.
                for (int j = 0; j <= trigBuffer.Length - ReadingByteLength; j += ReadingByteLength)
                {
                    Array.Copy(trigBuffer, j, readingBytes, 0, ReadingByteLength);
                    var value = new Device.ReadingValue();

                    if (triggered)
                    {
                        // Readings after the trigger are stamped as they are decoded, one reading
                        // period apart, counting from the recording's first reading.
                        CurrentTimeStamp = triggerTS.AddTicks((long)(reading * device.ReadingRate.Seconds * TimeSpan.TicksPerSecond));
                        value.TimeStamp = CurrentTimeStamp.ToLocalTime();

                        // The result is ignored, so once triggered no later value is marked
                        // TriggerStart.
                        TranslateReadingFromBytes(dataset, value, readingBytes, triggered);
                    }
                    else
                    {
                        triggered = TranslateReadingFromBytes(dataset, value, readingBytes, triggered);

                        if (triggered)
                        {
                            // Back-dates the recording's first reading so the trigger reading
                            // lands one period after TimeStamp. A trigger at reading 3 stamps
                            // readings 0-3 as T-2p, T-p, T and T+p.
                            triggerTS = TimeStamp.AddTicks((long)(-((reading - 1) * device.ReadingRate.Seconds * TimeSpan.TicksPerSecond)));

                            // Stamps the readings decoded so far, which had no timestamps until
                            // now.
                            SetTimestamps(dataset, triggerTS, datasetReadingCount);

                            // The first reading of every recording after the first gets
                            // Discontinuity on all channels, replacing any TriggerStart on it. A
                            // recording where nothing crosses a limit gets no timestamps and no
                            // mark.
                            if (i > 0)
                            {
                                foreach (var readingVal in dataset.Readings[datasetReadingCount].ChannelValues)
                                {
                                    readingVal.Status = Device.ReadingStatus.Discontinuity;
                                }
                            }
                        }
                    }
                    reading++;
                }

                // Marks where the next recording's readings start in the dataset.
                datasetReadingCount = dataset.Readings.Count;
                startBuffIndex = endBuffIndex + 1; // first reading starts after 8 bytes (2-byte Ending Sample + 6-byte TimeStamp)
            }

            OnStatusChanged(String.Empty);

            return dataset;
        }

        /// <summary>
        /// This method set all of the timestamps in a dataset from a given start index
        /// </summary>
        /// <param name="dataset">dataset whose readings get timestamps</param>
        /// <param name="startTime">timestamp of the first reading</param>
        /// <param name="datasetReadingCount">index of the first reading to set</param>
        private void SetTimestamps(Dataset dataset, DateTime startTime, int datasetReadingCount)
        {
            // From datasetReadingCount to the end, the nth reading gets startTime plus n periods
            // of this device's ReadingRate, in local time.
            int reading = 0;
            for (int i = datasetReadingCount; i < dataset.Readings.Count; i++)
            {
                dataset.Readings[i].TimeStamp =
                    startTime.AddTicks((long)(reading++ * ReadingRate.Seconds * TimeSpan.TicksPerSecond)).ToLocalTime();
            }
        }

        /// <summary>
        /// Gets the Pre-Trigger Start Index
        /// </summary>
        /// <param name="postTriggerStartIndex">index where the trigger data starts</param>
        /// <param name="bytes">bytes read from the device</param>
        /// <returns>the start index, or -1 if it is out of range</returns>
        private int GetPreTriggerStartIndex(int postTriggerStartIndex, byte[] bytes)
        {
            // Steps forward from postTriggerStartIndex one reading at a time, skipping all-zero
            // readings, for at most PreTriggerLength readings. With 6-byte readings and two zero
            // readings first, it returns postTriggerStartIndex + 12.
            int startIndex = postTriggerStartIndex;
            byte[] EmptyLastBytes = new byte[ReadingByteLength];
            byte[] preTriggerLastBytes = new byte[ReadingByteLength];

            for (int i = 0; i < Features.TriggerFeatures.PreTriggerLength; ++i)
            {
                var currPreTriggerBytesStart = postTriggerStartIndex + i * ReadingByteLength;
                // Array.Copy throws if a step runs past the end of bytes.
                Array.Copy(bytes, currPreTriggerBytesStart, preTriggerLastBytes, 0, ReadingByteLength);

                if (!EmptyLastBytes.IsEqualTo(preTriggerLastBytes))
                {
                    break;
                }

                startIndex = currPreTriggerBytesStart + ReadingByteLength;
            }

            if (startIndex > postTriggerStartIndex + (Features.TriggerFeatures.PreTriggerLength * ReadingByteLength))
            {
                startIndex = -1;
            }

            return startIndex;
        }
    }
}
