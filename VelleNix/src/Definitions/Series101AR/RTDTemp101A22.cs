/*
 * Describes a one-channel RTD logger whose resolution comes from the model subtype and whose
 * sensor range is set from fixed limits.
 */
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Configuration;
using VelleNix.Channels;
using VelleNix.Definitions.SeriesBTemp;
using VelleNix.Units;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class RTDTemp101A22 : Device101A22Series
    {
        internal RTDTemp101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.RTDTemp101A22;
            Description = Resources.RTDTemp101ADescription;
        }

        protected override void DefineChannels()
        {
            // Bit 1 set means standard resolution and clear means high resolution, so subtype 2
            // gives standard and subtype 1 gives high.
            bool highResolution = !((byte)this.ModelInformation.Subtype).BitTest(1); //Subtype is a bitmap, testing for the second bit is determining high resolution
            double sensorMin = 18, sensorMax = 400;
            // In high resolution, 18 and 400 go through TempOhms.ToRtdTemp with 1e-2 before use;
            // otherwise they are used as given.
            if (highResolution)
            {
                sensorMin = TempOhms.ToRtdTemp(sensorMin, 1e-2);
                sensorMax = TempOhms.ToRtdTemp(sensorMax, 1e-2);
            }

            Channel channel = new HighResolutionType3RTDChannel(highResolution);
            channel.SetSensorRange(sensorMin, sensorMax);
            channel.FCalculation = true;
            // Added to the current ReadingByteLength rather than assigned.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
