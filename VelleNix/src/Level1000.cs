/*
 * Defines a data logger with a temperature channel followed by a level channel, each set up from
 * bit fields of the model subtype. Each channel then gets big-endian offset and gain parameters
 * laid out back to back, and a subtype flag chooses between fixed default values and the base
 * defaults.
 */
using VelleNix.Channels;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class Level1000 : Device_Standard64
    {
        internal Level1000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Level 1000";
            Description = "Level 1000 Data Logger";
            DefaultID = "141";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.level1000;
        }

        protected override void DefineChannels()
        {
            CalCalc twoPoint = new CalCalcTwoPoint();

            // Bits 5–7 of Subtype feed the temperature channel; for Subtype 99 (binary 1100011)
            // this is 3.
            Channel channel = new DallasTemperatureChannel((int)((ModelInformation.Subtype >> 5) & 7), Endianness.BigEndian, twoPoint, "Temperature");
            channel.SetSensorRange(-40, 80);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // The low five bits feed the level channel; Subtype 99 gives 3 here too.
            channel = new Type4LevelChannel((int)(ModelInformation.Subtype & 31));
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int i)
        {
            const Endianness end = Endianness.BigEndian;
            CalibrationByteLength = 0;

            // Gain sits at i and offset at i+2; i then advances by the channel's calibration
            // length, so the second channel's parameters begin where the first's end.
            foreach (Channel c in MeasurementChannels)
            {
                c.Calibration = new CalibrationInfo(i, ConfigParameters);
                c.Calibration.AddParameter(new OffsetTypeC(i + 2, end));
                c.Calibration.AddParameter(new GainTypeC(i, end));
                this.CalibrationByteLength += c.Calibration.ByteLength;
                i += c.Calibration.ByteLength;
            }
        }

        protected override void InitializeDefaultCalibration()
        {
            // With bit 0 of Subtype set, only the level channel's first two parameters get the
            // fixed values 400 and 1.
            if (ModelInformation.Subtype.BitTest(0))
            {
                var _tempCalibration = MeasurementChannels[1].Calibration;
                _tempCalibration[0] = 400;
                _tempCalibration[1] = 1;
            }
            else
            {
                base.InitializeDefaultCalibration();
            }
        }
    }
}
