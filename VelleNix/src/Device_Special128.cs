/*
 * Adapts the standard 128 device for a model whose channel 0 may be followed by a humidity channel
 * that needs the temperature reading for its calibration. When the pushbutton is enabled, the
 * device waits for a manual start instead of starting from software, and Status reports that
 * waiting state. Calibration is laid out per channel as big-endian gain and offset terms. The
 * alarm settings sit at a fixed location with a shift chosen by channel 0's byte length.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using System.Collections.ObjectModel;

namespace VelleNix
{
    internal abstract class Device_Special128 : Device_Standard128
    {
        internal Device_Special128(ModelInformation modelInformation) : base(modelInformation)
        {
        }

        public override string Status
        {
            get
            {
                // The waiting message is shown only when no operation is in progress, nothing is
                // recorded yet, and the pushbutton is both active and enabled; any other case
                // falls through to the base status.
                if (string.IsNullOrWhiteSpace(OperationStatus)
                    && !StatusFlags.ContainsData
                    && StatusFlags.PushbuttonActive
                    && StatusFlags.PushbuttonEnabled)
                {
                    return Resources.WaitingForManualStart;
                }

                return base.Status;
            }
        }

        /// <summary>
        ///   Initializes the devices icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.TransiTempII_models;
        }

        /// <summary>
        ///   Defines the device calibration and channels based on the configuration parameters.
        /// </summary>
        /// <param name="offset">
        ///   Offset to define calibration at.
        /// </param>
        protected override void DefineCalibration(int offset)
        {
            // Each channel's block holds the gain at its offset and the offset term two bytes
            // later, both big-endian. The running offset advances by the block length, so channels
            // sit back to back. The total is raised to at least 8, so one short block still
            // reserves 8 bytes.
            Endianness energyOrder = Endianness.BigEndian;
            CalibrationByteLength = 0;
            foreach (Channel tc in MeasurementChannels)
            {
                tc.Calibration = new CalibrationInfo(offset, ConfigParameters);
                tc.Calibration.AddParameter(new OffsetTypeCxFF(offset + 2, energyOrder));
                tc.Calibration.AddParameter(new GainTypeCxFF(offset, energyOrder));
                CalibrationByteLength += tc.Calibration.ByteLength;
                offset += tc.Calibration.ByteLength;
            }

            if (CalibrationByteLength < 8)
            {
                CalibrationByteLength = 8;
            }
        }

        /// <summary>
        ///   Loads the config parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // The same parameter object is stored in the config table and on channel 0, at
            // location 76 with 11 bytes, using the shift from GetShift.
            ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[0].AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(
                76,
                11,
                Endianness.BigEndian,
                Features.AlarmFeatures.HasAlarmWarning,
                Features.AlarmFeatures.HasAlarmDelay,
                Features.AlarmFeatures.HasCumulativeAlarmDelay,
                Features.TicksPerDay,
                GetShift(),
                MeasurementChannels[0]);
        }

        /// <summary>
        /// Returns -8 unless channel 0 reads two bytes, in which case it returns -0x6000; derived
        /// classes can override this.
        /// </summary>
        protected virtual int GetShift()
        {
            int ret = -8;
            if (MeasurementChannels[0].Length == 2)
            {
                ret = -0x6000;
            }

            return ret;
        }

        protected override void StartDevice()
        {
            // With the pushbutton enabled nothing is sent here, so the start is left to the button
            // press.
            if (!IsPushbuttonEnabled)
            {
                base.StartDevice();
            }
        }

        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] buffer, bool raw)
        {
            double value;

            ReadingData[] channelData = new ReadingData[MeasurementChannels.Count];

            ReadingData data;

            int index = 0;

            string strTimeStamp = string.Empty;

            // If channel data is null, then we are reading stored readings from the device.
            if (readingValue.Data == null || readingValue.Data.Length == 0)
            {
                // For stored readings, bit 0 of channel 0's last byte marks a timestamped reading.
                // Its time then goes into both channel annotations as local ISO-style text with an
                // offset.
                if (((buffer[MeasurementChannels[0].Length - 1]) & 1) != 0)
                {
                    strTimeStamp = readingValue.TimeStamp.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffK");
                }
            }

            // Channel 0 is read from buffer index 0, calibrated unless raw, then clamped and
            // rounded; that final value is what channel 1 receives as its temperature.
            value = MeasurementChannels[0].TranslateBytesToReading(buffer, 0);

            if (!raw)
            {
                value = MeasurementChannels[0].Calibrate(value);
            }

            value = MeasurementChannels[0].Clamp(value);
            value = MeasurementChannels[0].Round(value);
            data = new ReadingData(value) { Annotation = strTimeStamp };
            channelData[0] = data;

            // Hack to pass in the Temperature value, it is needed in the Calibrate method
            if (MeasurementChannels.Count > 1)
            {
                // Channel 1 starts right after channel 0's bytes, so a 2-byte channel 0 puts it at
                // index 2.
                index += MeasurementChannels[0].Length;
                ((SensirionHumidityChannel)MeasurementChannels[1]).Temperature = value;
                value = MeasurementChannels[1].TranslateBytesToReading(buffer, index);
                if (!raw)
                {
                    value = MeasurementChannels[1].Calibrate(value);
                }

                value = MeasurementChannels[1].Clamp(value);
                value = MeasurementChannels[1].Round(value);

                data = new ReadingData(value) { Annotation = strTimeStamp };
                channelData[1] = data;
            }

            readingValue.ChannelValues = new ReadOnlyCollection<ReadingData>(channelData);
        }
    }
}
