/*
 * Splits one RSSI report packet into three 16-byte read-only sets. Byte 0 is skipped, and the
 * constructor takes the minimum, average and maximum values from fixed slices that follow it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelleNix.Communications.MiWi
{
    public class RSSIDataReceivedEventArgs : EventArgs
    {
        public RSSIDataReceivedEventArgs(System.Collections.Generic.IEnumerable<byte> packetBytes)
        {
            // Bytes 33–48 hold the maxima. A packet shorter than 49 bytes is not rejected; Take
            // just returns fewer bytes, so a collection can hold fewer than 16 entries or none.
            MaxRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(33).Take(16).ToList());
            MinRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(1).Take(16).ToList());
            AverageRSSI = new ReadOnlyCollection<byte>(packetBytes.Skip(17).Take(16).ToList());
        }

        public ReadOnlyCollection<byte> AverageRSSI { get; private set; }
        public ReadOnlyCollection<byte> MaxRSSI { get; private set; }
        public ReadOnlyCollection<byte> MinRSSI { get; private set; }
    }
}
