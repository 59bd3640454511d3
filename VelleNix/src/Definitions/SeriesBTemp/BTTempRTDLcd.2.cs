using VelleNix.Channels;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTTempRTDLcd model.
    /// </summary>
    internal class BTTempRTDLcd : SeriesBTTempLcdDevice
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495475);
            Description = h.A(379495655);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The only channel; length accumulates from the base starting value.
            var channel = new BTempRTDChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
