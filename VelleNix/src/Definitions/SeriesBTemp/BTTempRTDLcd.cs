/*
 * Describes a one-channel RTD logger on the LCD base with its own name resources.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal class BTTempRTDLcd : SeriesBTTempLcdDevice
    {
        internal BTTempRTDLcd(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.BTTempRTDLcdName;
            Description = Resources.BTempRTDDescription;
        }

        protected override void DefineChannels()
        {
            var channel = new BTempRTDChannel();
            // The RTD length is added to whatever ReadingByteLength already holds, and this is the
            // only channel defined here.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
