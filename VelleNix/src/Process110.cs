/*
 * Adapts the Process101 logger to the Process110: it widens addresses for large memories, sets a
 * 1024 minimum packet size, and replaces the name and icon. It also defines big-endian gain and
 * offset calibration and a default milliamp engineering unit on channel 0.
 */
using VelleNix.Channels;
using VelleNix.Properties;
using System;

namespace VelleNix
{
    /// <summary>
    /// Object for the Vellenix Process110 Data Logger
    /// </summary>
    internal class Process110 : Process101
    {
        internal Process110(ModelInformation info) : base(info)
        {
            // Memory above 65535 no longer fits in two address bytes, so a 131072-byte memory, for
            // example, uses three.
            if (0x0000FFFFU < ModelInformation.Memory)
            {
                AddressByteLength = 3;
                WrapByteLength = 1;
            }
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            // The base runs first so its other settings stay and only Name is replaced.
            base.InitializeName();

            Name = "Process110";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineCalibration(int offset)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(offset, ConfigParameters);
            // Gain is read at the block's offset and the offset parameter two bytes after it.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(offset + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(offset, Endianness.BigEndian));
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;

            MeasurementChannels[0].EngineeringUnit = new VelleNix.Units.EngineeringUnit(false)
            {
                Description = "Current",
                Label = "mA",
                Gain = 6.25,
                Offset = -25.0
            };
        }
    }
}
