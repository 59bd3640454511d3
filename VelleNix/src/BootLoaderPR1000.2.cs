/*
 * Collects the image bytes that feed the CRC and reads the stored CRC, which sits at the start of
 * a 3075-byte tail left out of the calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    internal class BootloaderPR1000 : Bootloader
    {
        public override string ToString()
        {
            return h.A(379490537);
        }

        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> bytes = new List<byte>();
            // With a 4000-byte map, indices 0 to 924 are checked and the CRC is read from bytes
            // 925 and 926.
            for (int x = 0; x < _MemoryMap.Length - 3075; x++)
            {
                if (!_reservedLocations.IsReserved(x))
                    bytes.Add(_MemoryMap.MemoryMap[x]);
            }

            return bytes.ToArray();
        }

        internal override int GetImageCRC()
        {
            return BitConverter.ToUInt16(_MemoryMap.MemoryMap, _MemoryMap.Length - 3075);
        }
    }
}
