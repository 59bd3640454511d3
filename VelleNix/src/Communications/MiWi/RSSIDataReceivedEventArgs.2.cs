using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// RSSI Data Received Event Args.
    /// </summary>
    public class RSSIDataReceivedEventArgs : EventArgs
    {
        #region Private Fields
        /// <summary>
        /// One byte per channel, with up to 16 entries in each collection.
        /// </summary>
        private ReadOnlyCollection<byte> _averageRssi;
        private ReadOnlyCollection<byte> _maxRssi;
        private ReadOnlyCollection<byte> _minRssi;
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RSSIDataReceivedEventArgs"/> class.
        /// </summary>
        public RSSIDataReceivedEventArgs(IEnumerable<byte> packetBytes)
        {
            // Take and Skip never throw on short input: fewer bytes give shorter collections.
            // packetBytes is enumerated once for each collection.
            MaxRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(count: 33).Take(count: 16).ToList());
            MinRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(count: 1).Take(count: 16).ToList());
            AverageRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(count: 17).Take(count: 16).ToList());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the averageRSSI.
        /// </summary>
        /// <value>The averageRSSI.</value>
        public ReadOnlyCollection<byte> AverageRSSI
        {
            get { return _averageRssi; }
            private set { _averageRssi = value; }
        }

        /// <summary>
        /// Gets the maxRSSI.
        /// </summary>
        /// <value>The maxRSSI.</value>
        public ReadOnlyCollection<byte> MaxRSSI
        {
            get { return _maxRssi; }
            private set { _maxRssi = value; }
        }

        /// <summary>
        /// Gets the minRSSI.
        /// </summary>
        /// <value>The minRSSI.</value>
        public ReadOnlyCollection<byte> MinRSSI
        {
            get { return _minRssi; }
            private set { _minRssi = value; }
        }

        #endregion
    }
}
