using VelleNix.Communications;
using System;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// RFC1000 (MiWi network) bootloader. Its image ends in the same 15-byte trailer as the other
    /// MiWi board images (BootloaderBoardW, BootloaderRFOTR2), with the CRC in its first two bytes.
    /// </summary>
    internal class BootloaderRFC1000 : Bootloader
    {
        internal BootloaderRFC1000(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }

        public override string ToString() => "RFC1000 " + (FirmwareInfo == null ? Loc.ReaderNotConnected : FirmwareInfo.Version.ToString("X8"));

        /// <summary>
        /// Gets the crc calculation bytes: those before the trailer, reserved locations skipped.
        /// </summary>
        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> crcBytes = new List<byte>();
            for (int i = 0; i < FirmwareInfo.Length - 15; i++)
            {
                if (_reservedLocations.IsReserved(i))
                    continue;

                crcBytes.Add(FirmwareInfo.MemoryMap[i]);
            }
            return crcBytes.ToArray();
        }

        /// <summary>
        /// Gets the image crc that is in the file.
        /// </summary>
        internal override int GetImageCRC()
        {
            return BitConverter.ToUInt16(FirmwareInfo.MemoryMap, FirmwareInfo.Length - 15);
        }
    }
}
