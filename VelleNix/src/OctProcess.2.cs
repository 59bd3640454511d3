/*
 * Sets up an eight-channel variant of QuadProcess, including its name, icon and a calibration
 * layout in which each channel's big-endian offset and gain sit in consecutive EEPROM blocks.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal class OctProcess : QuadProcess
    {
        protected override void InitializeName()
        {
            Name = h.A(379503195);
            Description = h.A(379499266);
            TotalChannels = 8;
            DefaultID = h.A(379503208);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.OctProcess;
        }

        protected override void DefineCalibration(int eepromIndex)
        {
            Endianness endian = Endianness.BigEndian;
            int calibLength = 0;

            // Each channel's block starts where the previous one ended. For example, starting at
            // 10 with 4-byte blocks, channels start at 10, 14, 18 and so on.
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(eepromIndex, ConfigParameters);
                // The offset is read one byte past the block start, and the gain at the start
                // itself.
                channel.Calibration.AddParameter(new OffsetTypeE(eepromIndex + 1, endian));
                channel.Calibration.AddParameter(new GainTypeE(eepromIndex, endian));
                eepromIndex += channel.Calibration.ByteLength;
                calibLength += channel.Calibration.ByteLength;
            }

            CalibrationByteLength = calibLength;
            return;
        }
    }
}
