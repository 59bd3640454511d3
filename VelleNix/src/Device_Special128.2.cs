/*
 * Adds pushbutton-start behaviour, fixed calibration and alarm layouts, and reading decoding to an
 * abstract 128 device. The Status property and StartDevice both depend on the pushbutton state.
 * TranslateReadingFromBytes turns one reading's bytes into a temperature, and when a second
 * channel exists, into a humidity value that uses that temperature. DefineCalibration gives each
 * channel calibration parameters at consecutive offsets.
 */
namespace VelleNix
{
    using VelleNix.Channels;
    using VelleNix.Configuration;
    using VelleNix.Properties;

    internal abstract class Device_Special128 : Device_Standard128
    {
        #region Properties

        public override string Status
        {
            get
            {
                // All four conditions must hold. Any operation status text, stored data, or an
                // inactive or disabled pushbutton falls through to the base status.
                if (string.IsNullOrWhiteSpace(this.OperationStatus) && !this.StatusFlags.ContainsData && this.StatusFlags.PushbuttonActive && this.StatusFlags.PushbuttonEnabled)
                {
                    return Resources.WaitingForManualStart;
                }

                return base.Status;
            }
        }
        #endregion Properties

        #region Methods
        protected override void InitializeIcon()
        {
            this.Icon = Resources.TransiTempII_models;
        }

        protected override void DefineCalibration(int offset)
        {
            Structs.Endianness endianness = Structs.Endianness.BigEndian;
            // Reset before the loop because it is accumulated per channel below.
            this.CalibrationByteLength = 0;

            foreach (Channel channel in this.MeasurementChannels)
            {
                // Each channel's calibration starts at the current offset. Gain is read at that
                // offset and the calibration offset two bytes later, both big-endian.
                channel.Calibration = new CalibrationInfo(offset, this.ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeCxFF(offset + 2, endianness)); // for two-point calibration offset won't be directly after gain
                channel.Calibration.AddParameter(new GainTypeCxFF(offset, endianness));

                this.CalibrationByteLength += channel.Calibration.ByteLength;
                // Advancing the offset places the next channel's calibration directly after this
                // one.
                offset += channel.Calibration.ByteLength;
            }

            // The length never drops below 8. If all channels' calibration totals 4 bytes, the
            // length still becomes 8.
            if (this.CalibrationByteLength < 8)
            {
                this.CalibrationByteLength = 8;
            }
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Alarms Config Parameter
            this.ConfigParameters[ConfigTypes.AlarmSettings] = this.MeasurementChannels[0].AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(76, 11, Structs.Endianness.BigEndian, this.Features.AlarmFeatures.HasAlarmWarning, this.Features.AlarmFeatures.HasAlarmDelay, this.Features.TicksPerDay, this.GetShift(), this.MeasurementChannels[0]);
        }

        protected virtual int GetShift()
        {
            // Returns -8 unless the first channel is exactly 2 bytes long, in which case it
            // returns -24576.
            int shift = -8;
            if (this.MeasurementChannels[0].Length == 2)
            {
                shift = -24576;
            }

            return shift;
        }

        protected override void StartDevice()
        {
            // When the pushbutton is enabled, the start is left to the button and the base start
            // is skipped.
            if (!this.IsPushbuttonEnabled)
            {
                base.StartDevice();
            }
        }

        /// <summary>
        /// Decodes a temperature (and dew point / humidity) reading from the array of bytes passed from the device
        /// </summary>
        /// <param name="value">Device's reading value</param>
        /// <param name="args">Byte array from the device</param>
        /// <param name="uncalibratedData">Specifies that the returned value should not receive offset and gain calibration</param>
        protected override void TranslateReadingFromBytes(Device.ReadingValue value, byte[] args, bool uncalibratedData)
        {
            double temp;
            Device.ReadingData[] data = new Device.ReadingData[this.MeasurementChannels.Count];
            Device.ReadingData reading;
            int offset = 0;

            // Pushbutton start check
            string annotation = string.Empty;
            // The pushbutton-start flag is the low bit of the last byte of the first channel. With
            // a 2-byte channel, args[1] & 1 is tested, and only when value.Data is null or empty.
            if ((value.Data == null || value.Data.Length == 0) && ((args[this.MeasurementChannels[0].Length - 1] & 1) != 0))
            {
                annotation = value.TimeStamp.ToLocalTime().ToString(AlarmDateFormat);
            }

            // Get temperature
            temp = this.MeasurementChannels[0].TranslateBytesToReading(args, 0);
            if (!uncalibratedData)
            {
                temp = this.MeasurementChannels[0].Calibrate(temp);
            }

            // Clamping and rounding are also applied to uncalibrated data. Only calibration is
            // skipped.
            temp = this.MeasurementChannels[0].Clamp(temp);
            temp = this.MeasurementChannels[0].Round(temp);

            reading = new Device.ReadingData(temp)
            {
                Annotation = annotation,
            };
            data[0] = reading;

            // Get dew point
            if (this.MeasurementChannels.Count > 1)
            {
                // The second channel's bytes start right after the first channel's bytes.
                offset += this.MeasurementChannels[0].Length;
                ((SensirionHumidityChannel)this.MeasurementChannels[1]).Temperature = temp;
                temp = this.MeasurementChannels[1].TranslateBytesToReading(args, offset);
                if (!uncalibratedData)
                {
                    temp = this.MeasurementChannels[1].Calibrate(temp);
                }

                temp = this.MeasurementChannels[1].Clamp(temp);
                temp = this.MeasurementChannels[1].Round(temp);

                reading = new Device.ReadingData(temp) { Annotation = annotation };
                data[1] = reading;
            }

            // The array has one slot per channel, but only the first two slots are filled here.
            value.ChannelValues = new System.Collections.ObjectModel.ReadOnlyCollection<Device.ReadingData>(data);
        }
        #endregion Methods
    }
}
