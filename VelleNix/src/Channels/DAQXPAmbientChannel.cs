using VelleNix.Communications.OctPro;

namespace VelleNix.Channels
{
    /// <summary>
    /// DataController Xplorer Pro ambient channel.
    /// </summary>
    internal class DAQXPAmbientChannel : OctProAmbientChannel
    {
        internal DAQXPAmbientChannel(int channelLength)
            : base(channelLength)
        {
        }

        /// <summary>
        /// This method is called to translate the bytes that are read from the channel into a reading.
        /// </summary>
        /// <param name="recordBytes">
        /// The record bytes.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        internal override double TranslateBytesToReading(byte[] recordBytes, int index)
        {
            // The reading is decoded by the ADT7410 extension at the given offset rather than by
            // the base ambient conversion.
            return recordBytes.ToADT7410AmbientTemperatureCelsius(index);
        }
    }
}
