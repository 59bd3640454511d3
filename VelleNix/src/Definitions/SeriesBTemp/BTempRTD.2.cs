using VelleNix.Channels;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTempRTD model.
    /// </summary>
    internal class BTempRTD : SeriesBTempDevice
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495526);
            Description = h.A(379495655);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The single RTD channel; its length is added to the base value.
            var channel = new BTempRTDChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
