/*
 * Defines a device with a temperature channel followed by a level channel, each configured from
 * model subtype bits. Each channel gets a big-endian calibration block holding gain and offset,
 * with the blocks placed back to back from the given offset.
 */
using System.Drawing;
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix
{
    class Level1000 : Device_Standard64
    {
        protected override void InitializeName()
        {
            Name = "Level 1000";
            Description = "The Level 1000 device is used to collect liquid level data, as well as temperature.";
            DefaultID = "MT.L1000";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.level1000;
        }

        protected override void DefineChannels()
        {
            CalCalc calibration = new CalCalcTwoPoint();

            // Subtype bits 5 to 7 pick the temperature variant, so subtype 0x45 gives 0x45 >> 5 &
            // 7 = 2.
            var temperature = new DallasTemperatureChannel(ModelInformation.Subtype >> 5 & 0x07, Endianness.BigEndian, calibration, "Temperature");
            temperature.SetSensorRange(-40.0, 80.0);
            
            ReadingByteLength = temperature.Length;
            MeasurementChannels.Add(temperature);

            // The low five bits pick the level variant, so subtype 0x45 gives 5.
            var level = new Type4LevelChannel(ModelInformation.Subtype & 0x1F);
            ReadingByteLength += level.Length;
            MeasurementChannels.Add(level);
        }

        protected override void DefineCalibration(int offset)
        {
            //always BE
            Endianness endian = Endianness.BigEndian;

            CalibrationByteLength = 0;
            foreach (var channel in MeasurementChannels)
            {
                //build the calibration information
                channel.Calibration = new CalibrationInfo(offset, ConfigParameters);

                // Offset sits two bytes after gain within the block, though it is added first.
                channel.Calibration.AddParameter(new OffsetTypeC(offset + 2, endian));
                channel.Calibration.AddParameter(new GainTypeC(offset, endian));

                CalibrationByteLength += channel.Calibration.ByteLength;
                // The next channel's block starts where this one ends.
                offset += channel.Calibration.ByteLength;
            }
        }

        protected override void InitializeDefaultCalibration()
        {
            // When Subtype.BitTest(0) is true, the level channel (index 1) gets entries 400.0 and
            // 1.0 instead of the base defaults.
            if (ModelInformation.Subtype.BitTest(0))
            {
                CalibrationInfo calibration = MeasurementChannels[1].Calibration;
                calibration[0] = 400.0;
                calibration[1] = 1.0;
            }
            else
            {
                base.InitializeDefaultCalibration();
            }
        }
    }
}
