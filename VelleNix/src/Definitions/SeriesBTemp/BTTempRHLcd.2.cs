using VelleNix.Channels;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTTempRHLcd model.
    /// </summary>
    internal class BTTempRHLcd : BTTempLcd
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495458);
            Description = h.A(379501110);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Temperature first, then humidity, so the reading length is the sum of both.
            base.DefineChannels();

            var channel = new BTempHumidityChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
