using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VelleNix.Configuration.LoRa {
    internal static class LoRaExtensions {
        /// <summary>
        /// Consumes 16 bytes: the first 8 become Low, the next 8 High, each read little-endian.
        /// </summary>
        internal static UInt128 ReadUInt128(this BinaryReader b) {
            UInt128 value = new UInt128 {
                Low  = b.ReadUInt64(),
                High = b.ReadUInt64()
            };
            return value;
        }

        /// <summary>
        /// Produces 16 bytes with the Low half first, each half in BitConverter byte order, the
        /// inverse of ReadUInt128.
        /// </summary>
        internal static byte[] GetBytes(this UInt128 b) {
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes(b.Low));
            list.AddRange(BitConverter.GetBytes(b.High));
            byte[] ui8 = list.ToArray();

            return ui8;
        }
    }
}
