/*
 * Defines a three-axis shock recorder on Device_Shock128: three unsigned shock channels plus a
 * calculated vector-sum channel. DefineChannels sizes a stored reading as the three axes only, and
 * DefineCalibration lays out one offset-and-gain block per axis. TranslateReadingFromBytes decodes
 * each axis while passing its raw value and calibration parameters into the vector channel, which
 * is evaluated last. These steps rely on the channel order X, Y, Z, vector, and on calibration
 * being defined before readings are translated.
 */
namespace VelleNix
{
    #region Class Information

    internal class Shock101_Rev2B : Device_Shock128
    {
        //Create a new instance of the Device class.
        internal Shock101_Rev2B(ModelInformation ModelInfo)
            : base(ModelInfo)
        {

        }

        protected override void InitializeName()
        {
            Name = "Shock101";
            Description = "Shock Recorder";
        }

        protected override string GenerateFullName()
        {
            // The range maximum and unit label are joined with no separator, so a maximum of 50
            // gives "Shock101-50" followed directly by the label.
            return Name + "-" + MeasurementChannels[0].SensorRange.Maximum +
                        MeasurementChannels[0].DisplayUnit.Label;
        }

        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();
            Endianness endian = Endianness.BigEndian;
            string[] channelDescription = { "Shock - X Axis", "Shock - Y Axis", "Shock - Z Axis", };
            // Only the low three bits of Subtype are kept, then 4 is added, giving 4 to 11. For
            // example, Subtype 0x2D gives 5 + 4 = 9.
            int channelSubType = (((int) ModelInformation.Subtype) & 0x07) + 4;
            ReadingByteLength = 0;
            for (int i = 0; i < 3; ++i)
            {
                Channel aChannel = new UnsignedShockChannel(channelSubType, endian, calCalc);
                aChannel.Description = channelDescription[i];
                ReadingByteLength += aChannel.Length;
                MeasurementChannels.Add(aChannel);
            }

            // The vector channel is added without touching ReadingByteLength, so it occupies no
            // bytes of its own in the reading size.
            Channel vectorChannel = new CalculatedVectorSumShockChannel(channelSubType, endian);
            vectorChannel.Description = "Shock - Vector Sum";
            MeasurementChannels.Add(vectorChannel);
        }

        protected override void DefineCalibration(int calibrationOffset)
        {
            Endianness endian = Endianness.BigEndian;
            int cal_size = 0;
            int channelSubType = (((int) ModelInformation.Subtype) & 0x07) + 4;
            for (int i = 0; i < 3; ++i)
            {
                // Create the last two pts
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationOffset);
                // The offset parameter is added first and is read two bytes past the gain. So
                // Calibration[0] is the offset and Calibration[1] the gain, which is the order
                // TranslateReadingFromBytes copies into the vector channel.
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(calibrationOffset + 2,
                    endian,
                    ConfigBytes,
                    channelSubType, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationOffset, endian, ConfigBytes));
                // Each axis block starts where the previous one ends. If each block were 4 bytes,
                // X, Y and Z would start at base, base + 4 and base + 8, and CalibrationByteLength
                // would be 12.
                calibrationOffset += MeasurementChannels[i].Calibration.ByteLength;
                cal_size += MeasurementChannels[i].Calibration.ByteLength;
            }
            CalibrationByteLength = cal_size;
        }

        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] data)
        {
            // signed or unsigned
            ReadingData rdVal;
            ReadingData[] rdValues = new ReadingData[4];
            int offset = 0;
            // Data is 3 bytes (X, Y, Z)
            double value;
            CalculatedVectorSumShockChannel vector = (CalculatedVectorSumShockChannel) MeasurementChannels[3];
            for (int i = 0; i < 3; ++i)
            {
                // extract the shock value
                value = MeasurementChannels[i].TranslateBytesToReading(data, offset);

                switch (i)
                {
                    case 0:
                        vector.XValue = value;
                        // The vector channel receives the value before Calibrate runs below,
                        // together with this axis's offset and gain.
                        vector.XOffset = MeasurementChannels[i].Calibration[0];
                        vector.XGain = MeasurementChannels[i].Calibration[1];
                        break;
                    case 1:
                        vector.YValue = value;
                        vector.YOffset = MeasurementChannels[i].Calibration[0];
                        vector.YGain = MeasurementChannels[i].Calibration[1];
                        break;
                    case 2:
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

            // offset now sits just past the three axes. The vector result is only rounded, not
            // calibrated or clamped.
            value = vector.TranslateBytesToReading(data, offset);
            rdVal = new ReadingData(vector.Round(value));
            rdValues[3] = rdVal;

            readingValue.ChannelValues = rdValues;
        }
    }

    #endregion
}
