using System;

namespace VelleNix
{
    /// <summary>
    /// Class to hold event arguments pertaining to a Real Time Reading Event.
    /// </summary>
    public class RealTimeReadingRetrievedEventArgs : EventArgs
    {
        /// <summary>
        /// <see cref="Device.ReadingValue"/> from a real-time read.
        /// </summary>
        public Device.ReadingValue Reading { get; private set; }

        /// <summary>
        /// Create a new instance of <see cref="RealTimeReadingRetrievedEventArgs"/> from <see cref="Device.ReadingValue"/> given.
        /// </summary>
        /// <param name="reading"><see cref="Device.ReadingValue"/> to be added to this <see cref="RealTimeReadingRetrievedEventArgs"/>.</param>
        public RealTimeReadingRetrievedEventArgs(Device.ReadingValue reading)
        {
            Reading = reading;
        }
    }

    internal class MiWiRealTimeReadingRetrievedEventArgs : RealTimeReadingRetrievedEventArgs
    {
        /// <summary>
        /// Settable so a handler can mark that it has already used this reading.
        /// </summary>
        internal bool ReadingConsumed { get; set; }

        internal byte[] LegacyData { get; private set; }

        /// <summary>
        /// The legacy data bytes are stored as given and may be null.
        /// </summary>
        internal MiWiRealTimeReadingRetrievedEventArgs(Device.ReadingValue reading, byte[] legacyData)
            : base(reading)
        {
            LegacyData = legacyData;
        }

        internal MiWiRealTimeReadingRetrievedEventArgs(Device.ReadingValue reading)
            : this(reading, null)
        {
        }
    }
}
