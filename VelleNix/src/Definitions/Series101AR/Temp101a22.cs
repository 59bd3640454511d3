/*
 * Describes a single-channel temperature logger built on the TMP117 channel; RHTemp101A22 calls
 * its DefineChannels first and appends humidity.
 */
using MTCommon;

using VelleNix.Channels;
using VelleNix.Units;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Temp101A22 : Device101A22Series
    {
        internal Temp101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Temp101A22Name;
            Description = Resources.Temp101ADescription;
        }

        protected override void DefineChannels()
        {
            var channel = new TMP117TemperatureChannel();
            // Added to rather than assigned, so the length builds on any value already present.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

    }
}
