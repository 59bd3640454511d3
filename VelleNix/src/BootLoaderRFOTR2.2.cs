/*
 * Collects the image bytes that feed the CRC and reads the stored CRC, which sits at the start of
 * a 15-byte tail left out of the calculation.
 */
using System;
using System.Collections.Generic;

namespace VelleNix
{
    internal class BootloaderRFOTR2 : Bootloader
    {
        public override string ToString()
        {
            return h.A(379490311);
        }

        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> bytes = new List<byte>();
            // With a 100-byte map, indices 0 to 84 are checked and the CRC comes from bytes 85 and
            // 86.
            for (int x = 0; x < _MemoryMap.Length - 15; x++)
            {
                if (!_reservedLocations.IsReserved(x))
                    bytes.Add(_MemoryMap.MemoryMap[x]);
            }

            return bytes.ToArray();
        }

        internal override int GetImageCRC()
        {
            return BitConverter.ToUInt16(_MemoryMap.MemoryMap, _MemoryMap.Length - 15);
        }
    }
}
