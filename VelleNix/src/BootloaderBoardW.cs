/*
 * Reads the board's data from the end of the firmware memory map. A 16-bit CRC is stored at
 * Length-15. The checksum covers every unreserved byte before it, and eight model bytes sit just
 * below it. GetDevice builds a logger from the parsed model.
 */
using VelleNix.Communications;
using System;
using System.Collections.Generic;

namespace VelleNix
{
    internal class BootloaderBoardW : Bootloader, ISupportHEXVersion
    {
        internal BootloaderBoardW(CommStream stream)
            : base(stream, 135168, 3072, 224, new Bootloader.ReservedLocation[0])
        {
        }

        public override string ToString() => "Board W " + (FirmwareInfo == null ? Loc.ReaderNotConnected : FirmwareInfo.Version.ToString("X8"));

        protected override byte[] GetCRCCalculationBytes()
        {
            List<byte> crcBytes = new List<byte>();
            // The loop stops before offset Length-15, so the stored CRC and everything after it
            // are left out of the checksum.
            for (int i = 0; i < FirmwareInfo.Length - 15; i++)
            {
                if (_reservedLocations.IsReserved(i))
                    continue;

                crcBytes.Add(FirmwareInfo.MemoryMap[i]);
            }
            return crcBytes.ToArray();            
        }

        internal override int GetImageCRC()
        {
            // The CRC is two bytes at Length-15, read in the machine's byte order.
            return BitConverter.ToUInt16(FirmwareInfo.MemoryMap, FirmwareInfo.Length - 15);
        }

        private ModelInformation Get()
        {
            byte[] model = new byte[16];
            // Byte pairs are taken at 12/11, 9/8, 6/5 and 3/2 below the CRC, skipping every third
            // byte. Model bytes 8 to 15 stay zero.
            model[0] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 12];
            model[1] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 11];
            model[2] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 9];
            model[3] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 8];
            model[4] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 6];
            model[5] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 5];
            model[6] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 3];
            model[7] = FirmwareInfo.MemoryMap[FirmwareInfo.Length - 15 - 2];

            return ModelInformation.ParseModelInformation(model);
        }

        public ModelInformation Model
        {
            get
            {
                // The model is parsed again on every read, so FirmwareInfo must already be set.
                return Get();
            }
        }

        public Device GetDevice()
        {
            return Device.GetNewLogger(Model, null, new Command2000Series(true));
        }
    }
}
