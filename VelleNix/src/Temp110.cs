/*
 * Temp101 variant with wraparound enabled, a minimum packet size of 1024 and its own icon. Each
 * channel gets a two-point calibration made of a gain and an offset parameter.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    internal class Temp110 : Temp101
    {
        internal Temp110(ModelInformation info)
            : base(info, false)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            // The base runs first, so Description and DefaultID keep the Temp101 values and only
            // Name changes.
            base.InitializeName();

            Name = "Temp110 Series";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineChannels()
        {
            // Same channel as Temp101 apart from CalCalcTwoPoint in place of the offset-only
            // calculation.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 7, Endianness.BigEndian, new CalCalcTwoPoint(), UnitManager.GetUnitInfo(typeof(TemperatureC)));
            channel.SetSensorRange(-40, 80);

            ReadingByteLength = channel.Length;

            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int index)
        {
            Endianness bytePlacement = Endianness.BigEndian;

            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(index, ConfigParameters);
                // Each channel's block has gain at its start and offset two bytes later. Index
                // then moves on by the block's byte length, so a further channel's block would
                // follow directly.
                channel.Calibration.AddParameter(new OffsetTypeC(index + 2, bytePlacement));
                channel.Calibration.AddParameter(new GainTypeC(index, bytePlacement));
                index += channel.Calibration.ByteLength;
            }
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo cal = MeasurementChannels[0].Calibration;

            cal[0] = -0.1;
            cal[1] = 1.0;
        }
    }
}
