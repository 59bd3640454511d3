using VelleNix.Communications;
using System;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// RFOT R2 Bootloader class
    /// </summary>
    internal class BootloaderRFOTR2 : Bootloader
    {
        internal BootloaderRFOTR2(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }

        public override string ToString()
        {
            return "BootloaderPrsBle";
        }

        /// <summary>
        /// Gets the crc calculation bytes.
        /// </summary>
        /// <returns></returns>
        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> calculationChecksumBytes = new List<byte>();

            // The checksum covers the bytes before the stored CRC and skips reserved locations.
            for (int i = 0; i < FirmwareInfo.Length - 15; i++)
            {
                if (!this._reservedLocations.IsReserved(i))
                    calculationChecksumBytes.Add(FirmwareInfo.MemoryMap[i]);
            }

            return calculationChecksumBytes.ToArray();
        }

        /// <summary>
        /// Gets the image crc that is in the file.
        /// </summary>
        /// <returns></returns>
        internal override int GetImageCRC()
        {
            // The CRC is two bytes at Length − 15. For example, with Length 1000 the checksum
            // covers 0–984 and the CRC sits at 985–986.
            return BitConverter.ToUInt16(FirmwareInfo.MemoryMap, FirmwareInfo.Length - 15);
        }
    }
}
