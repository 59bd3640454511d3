using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTemp model.
    /// </summary>
    internal class BTemp : SeriesBTempDevice
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495489);
            Description = h.A(379500605);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Adds to length so BTempRH can append humidity after the base call.
            var channel = new BTempTemperatureChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
