using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTTempLcd model.
    /// </summary>
    internal class BTTempLcd : SeriesBTTempLcdDevice
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495440);
            Description = h.A(379500605);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Adds rather than sets length, so BTTempRHLcd can append humidity after this channel.
            var channel = new BTempTemperatureChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
