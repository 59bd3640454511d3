/*
 * Sets up an eight-channel voltage logger on the four-channel base, changing its name,
 * description, channel count, default ID and icon. Its calibration map gives each measurement
 * channel a block of its own, laid end to end from the given start location. OctVolt2000 changes
 * only the name, description, channel count and default ID.
 */
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Octernary Voltage logger device "VelleNix object".
    /// </summary>
    internal class OctVolt : QuadVolt
    {
        internal OctVolt(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctVolt;
            Description = Constants.OctVoltDescription;
            TotalChannels = 8;
            DefaultID = Constants.OctVoltDefaultID;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.OctProcess;
        }

        protected override void DefineCalibration(int calWriteLocation)
        {
            var endian = Endianness.BigEndian;
            int byteLength = 0;
            // Every channel, the first included, gets the same type E layout.
            foreach (var ch in MeasurementChannels)
            {
                ch.Calibration = new CalibrationInfo(calWriteLocation, ConfigParameters);

                // The offset sits one byte after the block start, and the gain at the start.
                ch.Calibration.AddParameter(new OffsetTypeE(calWriteLocation + 1, endian));
                ch.Calibration.AddParameter(new GainTypeE(calWriteLocation, endian));

                // The next block starts where this one ends; with 3-byte blocks starting at 10,
                // channels begin at 10, 13, 16 and so on.
                calWriteLocation += ch.Calibration.ByteLength;
                byteLength += ch.Calibration.ByteLength;
            }

            // Equals the final location minus the starting one.
            CalibrationByteLength = byteLength;
        }
    }

    internal class OctVolt2000 : QuadVolt2000
    {
        internal OctVolt2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctVolt2000;
            Description = Constants.OctVoltDescription;
            // Eight channels on top of the four-channel 2000 base.
            TotalChannels = 8;
            DefaultID = Constants.OctVolt2000DefaultID;
        }
    }
}
