/*
 * Extends the LCD temperature definition with a humidity channel and its own name resources.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal class BTTempRHLcd : BTTempLcd
    {
        internal BTTempRHLcd(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.BTTempRHLcdName;
            Description = Resources.BTempRHDescription;
        }

        protected override void DefineChannels()
        {
            // Calling base first puts temperature ahead of humidity in each reading, and the
            // length becomes the sum of both channels.
            base.DefineChannels();
            var channel = new BTempHumidityChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
