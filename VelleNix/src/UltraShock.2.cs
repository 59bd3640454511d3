/*
 * Defines a device with six channels and where each channel's reading and calibration bytes sit.
 * DefineChannels appends temperature, humidity, pressure and three shock channels in that fixed
 * order while totalling ReadingByteLength; DefineCalibration and GenerateFullName then address
 * channels by index and rely on that order. Bits of ModelInformation.Subtype set the pressure
 * channel's argument and the shock sample size.
 */
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// The class that represents a Ultra Shock device.
    /// </summary>
    internal class UltraShock : Device_Shock128
    {
        protected override void InitializeName()
        {
            Name = h.A(379511359);
            Description = h.A(379504777);
        }

        protected override string GenerateFullName()
        {
            // Index 3 is the first shock channel, so the full name shows its range maximum and
            // unit label.
            return string.Format(h.A(379490406), Name, MeasurementChannels[3].SensorRange.Maximum,
                MeasurementChannels[3].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Shock;
        }

        protected override void DefineChannels()
        {
            Channel channel;
            // One CalCalcTwoPoint instance is shared by the temperature channel and all three
            // shock channels.
            CalCalc calCalc = new CalCalcTwoPoint();

            #region Temperature

            Endianness endianness = Endianness.BigEndian;
            channel = new DallasTemperatureChannel(7, endianness,
                    calCalc, h.A(379490743));
            channel.SetSensorRange(-20, 60);
            // Plain assignment starts the total; every later channel adds its Length, so it ends
            // as the sum of all six lengths.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            #endregion Temperature

            #region Humidity

            channel = new SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);

            #endregion Humidity

            #region Pressure

            // Bits 5 and 6 of Subtype give 0 to 3; for Subtype 0x6B, (0x6B >> 5) & 3 = 3.
            int shockOffset = ((int)ModelInformation.Subtype >> 5) & 0x03;
            channel = new UltraShockType4PressureChannel(shockOffset);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);

            #endregion Pressure

            #region Shock

            string[] shockNames = new string[] { h.A(379506047), h.A(379506316), h.A(379506333) };
            // Low three bits plus 4 give 4 to 11; for 0x6B, (0x6B & 7) + 4 = 7. DefineCalibration
            // recomputes this the same way, so both must change together.
            int shockSize = ((int)ModelInformation.Subtype & 0x07) + 4;
            for (int i = 0; i < 3; i++)
            {
                channel = new UnsignedShockChannel(shockSize, endianness, calCalc, shockNames[i]);
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }

            #endregion Shock
        }

        /// <summary>
        /// Each channel's block starts at the running offset, with the gain there and the offset
        /// parameter two bytes later. The offset then advances by the block's ByteLength, and
        /// CalibrationByteLength ends as the sum of all six blocks.
        /// </summary>
        protected override void DefineCalibration(int calibrationOffset)
        {
            Endianness endianness = Endianness.BigEndian;
            int inctByteLength = 0;
            for (int i = 0; i < 3; ++i)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationOffset, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetTypeA(calibrationOffset + 2, endianness));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationOffset, endianness));
                calibrationOffset += MeasurementChannels[i].Calibration.ByteLength;
                inctByteLength += MeasurementChannels[i].Calibration.ByteLength;
            }

            int shockSize = ((int)ModelInformation.Subtype & 0x07) + 4;
            for (int i = 3; i < 6; ++i)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationOffset, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(calibrationOffset + 2, endianness,
                    shockSize, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationOffset, endianness));
                calibrationOffset += MeasurementChannels[i].Calibration.ByteLength;
                inctByteLength += MeasurementChannels[i].Calibration.ByteLength;
            }

            CalibrationByteLength = inctByteLength;
        }
    }
}
