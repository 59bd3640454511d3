using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VelleNix.Helpers
{
    /// <summary>
    /// The event arguments for the <see cref="Device.RealTimeReadingsRetrieved"/> event
    /// </summary>
    public class RealTimeReadingsRetrievedEventArgs : EventArgs
    {
        private ReadOnlyCollection<Device.ReadingValue> readingValues;

        /// <summary>
        /// Constructs a new instance of the <see cref="RealTimeReadingsRetrievedEventArgs"/> class.
        /// </summary>
        public RealTimeReadingsRetrievedEventArgs(Device.ReadingValue reading)
        {
            // A single reading is wrapped in a one-element read-only list.
            this.ConstructParameters(new ReadOnlyCollection<Device.ReadingValue>(new[] { reading }));
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="RealTimeReadingsRetrievedEventArgs"/> class.
        /// </summary>
        public RealTimeReadingsRetrievedEventArgs(IList<Device.ReadingValue> readings)
        {
            // ReadOnlyCollection wraps the list without copying it, so later changes to readings
            // show through Readings. A null list throws ArgumentNullException.
            this.ConstructParameters(new ReadOnlyCollection<Device.ReadingValue>(readings));
        }

        /// <summary>
        /// Gets the collection of realtime readings of type <see cref="Device.ReadingValue"/>
        /// </summary>
        public ReadOnlyCollection<Device.ReadingValue> Readings
        {
            get
            {
                return this.readingValues;
            }
        }

        private void ConstructParameters(ReadOnlyCollection<Device.ReadingValue> values)
        {
            readingValues = values;
        }
    }

    /// <summary>
    /// ReadingIgnored starts false and can be changed after construction. LegacyData returns the
    /// array exactly as it was passed in, not a copy.
    /// </summary>
    internal class MiWiRealTimeReadingsRetrievedEventArgs : RealTimeReadingsRetrievedEventArgs
    {
        private bool readingIgnored;
        private byte[] legacyData;

        internal MiWiRealTimeReadingsRetrievedEventArgs(IList<Device.ReadingValue> readings, byte[] data)
            : base(readings)
        {
            Construct(data);
        }

        internal bool ReadingIgnored
        {
            get
            {
                return readingIgnored;
            }
            set
            {
                readingIgnored = value;
            }
        }

        internal byte[] LegacyData
        {
            get { return legacyData; }
        }

        private void Construct(byte[] data)
        {
            legacyData = data;
        }
    }
}
