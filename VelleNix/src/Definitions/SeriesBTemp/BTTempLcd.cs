/*
 * Describes a one-temperature-channel logger on the LCD base, and serves as the base whose channel
 * list the humidity variant extends.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal class BTTempLcd : SeriesBTTempLcdDevice
    {
        internal BTTempLcd(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.BTTempLcdName;
            Description = Resources.BTempDescription;
        }

        protected override void DefineChannels()
        {
            var channel = new BTempTemperatureChannel();
            // Adds to ReadingByteLength so that subclasses can append channels after this one.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
