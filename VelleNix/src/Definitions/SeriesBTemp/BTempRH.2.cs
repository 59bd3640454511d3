using VelleNix.Channels;

namespace VelleNix.Definitions.SeriesBTemp
{
    /// <summary>
    /// Defines the BTempRH model.
    /// </summary>
    internal class BTempRH : BTemp
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495508);
            Description = h.A(379501110);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Temperature comes first; humidity is appended after it in each reading.
            base.DefineChannels();

            var channel = new BTempHumidityChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
