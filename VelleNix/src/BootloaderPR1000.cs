using VelleNix.Communications;
using System;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// PR1000 Bootloader class
    /// </summary>
    /// <seealso cref="VelleNix.Bootloader" />
    internal class BootloaderPR1000 : Bootloader
    {
        /// <summary>
        /// Program memory, packet length, reset response and reserved block of the PR1000 loader,
        /// as BootloaderLoRa gives them for the same commands.
        /// </summary>
        internal BootloaderPR1000(CommStream stream)
            : this(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[] { new Bootloader.ReservedLocation(132096, 3072) })
        {
        }

        internal BootloaderPR1000(CommStream stream, int progmemLengthBytes, int pktLengthBytes, byte expectedResponse, IEnumerable<ReservedLocation> reservedLocations)
            : base(stream, progmemLengthBytes, pktLengthBytes, expectedResponse, reservedLocations)
        {
        }

        public override string ToString()
        {
            return "BootloaderHwcore";
        }

        /// <summary>
        /// Gets the crc calculation bytes.
        /// </summary>
        /// <returns></returns>
        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> calculationChecksumBytes = new List<byte>();

            // The checksum covers the bytes before the stored CRC and skips reserved locations.
            for (int i = 0; i < FirmwareInfo.Length - 3075; i++)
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
            // The CRC is two bytes in machine byte order at Length − 3075. For example, an image
            // Length of 65536 puts it at offset 62461.
            return BitConverter.ToUInt16(FirmwareInfo.MemoryMap, FirmwareInfo.Length - 3075);
        }
    }
}
