/*
 * Defines a combined recorder on Device_Shock128 with seven channels in fixed order: temperature,
 * humidity, pressure, shock X, Y, Z and a calculated vector sum. DefineChannels sums the stored
 * byte length over the first six channels. DefineCalibration lays out offset-and-gain blocks for
 * those six in the same order, and TranslateReadingFromBytes walks the data in that order. The
 * temperature value feeds the humidity channel, and the three axis values and calibrations feed
 * the vector channel, so the decoding order matters.
 */
namespace VelleNix
{
    #region Class Information

    internal class UltraShock_Rev2A : Device_Shock128
    {

        //Create a new instance of the Device class.
        internal UltraShock_Rev2A(ModelInformation ModelInfo)
            : base(ModelInfo)
        { }

        protected override void InitializeName()
        {
            Name = "UltraShock";
            Description = "Pressure, Humidity, Temperature and Shock Recorder";
        }

        protected override string GenerateFullName()
        {
            // The full name is built from the X-axis shock channel at index 3, not from the
            // temperature channel at index 0.
            return Name + "-" + MeasurementChannels[3].SensorRange.Maximum +
                        MeasurementChannels[3].DisplayUnit.Label;
        }

        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();
            Endianness endian = Endianness.BigEndian;

            // Subtype 7 has bit 2 set, so the Dallas channel uses two bytes per reading. 7 & 3 = 3
            // with polynomials off gives a resolution of 0.1, and its sensor range is then
            // narrowed to -20..60.
            Channel aChannel = new DallasTemperatureChannel(7, endian, calCalc);
            aChannel.SetSensorRange(-20.0, 60.0);
            ReadingByteLength = aChannel.Length;
            this.MeasurementChannels.Add(aChannel);

            aChannel = new SensirionHumidityChannel();
            aChannel.SetSensorRange(0.0, 95.0);
            ReadingByteLength += aChannel.Length;
            this.MeasurementChannels.Add(aChannel);

            // Shift binds tighter than &, so bits 5 and 6 of Subtype pick the pressure range. For
            // example, Subtype 0x45 gives 0x45 >> 5 = 2, then 2 & 3 = 2.
            int ipressureRange = (int)(ModelInformation.Subtype >> 5 & 0x03);
            aChannel = new UltraShockType4PressureChannel(ipressureRange);
            ReadingByteLength += aChannel.Length;
            this.MeasurementChannels.Add(aChannel);

            string[] channelDescription = { "Shock - X Axis", "Shock - Y Axis", "Shock - Z Axis", };
            int channelSubType = (((int) ModelInformation.Subtype) & 0x07) + 4;
            for (int i = 0; i < 3; ++i)
            {
                aChannel = new UnsignedShockChannel(channelSubType, endian, calCalc);
                aChannel.Description = channelDescription[i];
                ReadingByteLength += aChannel.Length;
                this.MeasurementChannels.Add(aChannel);
            }

            // The vector channel is not counted in ReadingByteLength, so a stored reading holds
            // only the six channels above.
            aChannel = new CalculatedVectorSumShockChannel(channelSubType, endian);
            aChannel.Description = "Shock - Vector Sum";
            this.MeasurementChannels.Add(aChannel);
        }

        protected override void DefineCalibration(int calibrationOffset)
        {
            Endianness endian = Endianness.BigEndian;
            int byteOffset;
            int cal_size = 0;
            int i;
            // Temperature, Humidity, Pressure
            for (i = 0; i < 3; ++i)
            {
                // Create the last two pts
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationOffset);
                // For temperature, humidity and pressure, the offset is read two bytes past the
                // block start and the gain at its start. Adding the offset first makes it
                // Calibration[0].
                this.MeasurementChannels[i].Calibration.AddParameter(new OffsetTypeA(calibrationOffset + 2,
                    endian,
                    ConfigBytes));
                this.MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationOffset,
                    endian,
                    this.ConfigBytes));
                calibrationOffset += MeasurementChannels[i].Calibration.ByteLength;
                cal_size += MeasurementChannels[i].Calibration.ByteLength;
            }

            // ADXL
            byteOffset = (((int) ModelInformation.Subtype) & 0x07) + 4;
            // i carries on at 3, and calibrationOffset continues from the end of the pressure
            // block, so the axis blocks follow the first three without a gap.
            i = 3;
            for (; i < 6; ++i)
            {
                // Create the last two pts
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationOffset);
                // byteOffset holds the same low-three-bits-plus-4 value the shock channels were
                // built with. Each axis's ReferenceValue is passed to its offset parameter.
                this.MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(calibrationOffset + 2,
                    endian,
                    ConfigBytes,
                    byteOffset, MeasurementChannels[i].ReferenceValue));
                this.MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationOffset,
                    endian,
                    this.ConfigBytes));
                calibrationOffset += MeasurementChannels[i].Calibration.ByteLength;
                cal_size += MeasurementChannels[i].Calibration.ByteLength;
            }
            CalibrationByteLength = cal_size;
        }

        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] data)
        {
            ReadingData rdVal;
            // Sized from the channel count, seven here, so index 6 is left for the vector result.
            ReadingData[] rdValues = new ReadingData[this.MeasurementChannels.Count];
            int offset = 0;
            // extract the temperature value
            double value = MeasurementChannels[0].TranslateBytesToReading(data, offset);
            // Set the temperature within the humidity channel to be the temperature
            ((SensirionHumidityChannel) MeasurementChannels[1]).Temperature = value;
            // calibrate
            value = MeasurementChannels[0].Calibrate(value);
            // clamp it to the range of the sensor
            value = MeasurementChannels[0].Clamp(value);
            // round it to the resolution
            value = MeasurementChannels[0].Round(value);
            // create the reading
            rdVal = new ReadingData(value);
            // add the reading
            rdValues[0] = rdVal;
            // offset advances past the temperature bytes. By this point the humidity channel's
            // Temperature already holds the uncalibrated value, which was set before Calibrate
            // ran.
            offset += MeasurementChannels[0].Length;

            // extract the humidity value
            value = MeasurementChannels[1].TranslateBytesToReading(data, offset);
            // calibrate
            value = MeasurementChannels[1].Calibrate(value);
            // clamp it to the range of the sensor
            value = MeasurementChannels[1].Clamp(value);
            // round it to the resolution
            value = MeasurementChannels[1].Round(value);
            // create the reading
            rdVal = new ReadingData(value);
            // add the reading
            rdValues[1] = rdVal;
            offset += MeasurementChannels[1].Length;

            // Pressure, then shock X, Y, Z
            CalculatedVectorSumShockChannel vector = (CalculatedVectorSumShockChannel) MeasurementChannels[6];
            // Index 2 is pressure and falls to the default case. So only indices 3 to 5 update the
            // vector channel, each before its own Calibrate runs.
            for (int i = 2; i < 6; ++i)
            {
                // extract the channel value
                value = MeasurementChannels[i].TranslateBytesToReading(data, offset);

                switch (i)
                {
                    case 3:
                        vector.XValue = value;
                        // Calibration[0] and [1] are the offset and gain, in the order
                        // DefineCalibration added them.
                        vector.XOffset = MeasurementChannels[i].Calibration[0];
                        vector.XGain = MeasurementChannels[i].Calibration[1];
                        break;
                    case 4:
                        vector.YValue = value;
                        vector.YOffset = MeasurementChannels[i].Calibration[0];
                        vector.YGain = MeasurementChannels[i].Calibration[1];
                        break;
                    case 5:
                        vector.ZValue = value;
                        vector.ZOffset = MeasurementChannels[i].Calibration[0];
                        vector.ZGain = MeasurementChannels[i].Calibration[1];
                        break;
                    default:
                        break;
                }
                // calibrate
                value = MeasurementChannels[i].Calibrate(value);
                // clamp it to the range of the sensor
                value = MeasurementChannels[i].Clamp(value);
                // round it to the resolution
                value = MeasurementChannels[i].Round(value);
                // create the reading
                rdVal = new ReadingData(value);
                // add the reading
                rdValues[i] = rdVal;
                offset += MeasurementChannels[i].Length;
            }

            // offset is now past all six stored channels. The vector value is only rounded, not
            // calibrated or clamped.
            value = vector.TranslateBytesToReading(data, offset);
            rdVal = new ReadingData(vector.Round(value));
            rdValues[6] = rdVal;

            readingValue.ChannelValues = rdValues;
        }
    }

    #endregion
}
