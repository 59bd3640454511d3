/*
 * Extends BTemp with a humidity channel and its own name resources.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal class BTempRH : BTemp
    {
        internal BTempRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.BTTempRHName;
            Description = Resources.BTempRHDescription;
        }

        protected override void DefineChannels()
        {
            // Calling base first keeps temperature ahead of humidity, and the reading length
            // becomes the sum of both channel lengths.
            base.DefineChannels();
            var channel = new BTempHumidityChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
