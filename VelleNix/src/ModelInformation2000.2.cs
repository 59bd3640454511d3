/*
 * Packs and unpacks the 16-byte model-information record of this device family: the
 * TranslateModelInfo* overrides map each field to a fixed offset (model 0–1, group 2, architecture
 * 3, revision letter/minor/major 4–6, protocol 7, subtype 8–11, memory 12–15). Memory is stored as
 * a 32-bit value whose top two bits of byte 15 choose a unit and whose low six bits of that byte
 * give a block count. Equality is byte-for-byte on the packed record.
 */
using System;

using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class ModelInformation2000 : ModelInformation
    {
        internal ModelInformation2000(Device.DeviceModel model, ModelRevision revision, uint partNum, uint memory, DeviceProtocols protocol)
            : base(model, revision, partNum, memory)
        {
            Protocol = protocol;
        }

        protected override void TranslateModelInfoToBytes()
        {
            // Offsets here must mirror those read back in TranslateModelInfo, or a round trip
            // scrambles fields.
            byte[] blob = new byte[16]; // model info is 16 bytes

            Array.Copy(BitConverter.GetBytes((ushort)Model), 0, blob, 0, 2);

            blob[2] = (byte)Group;
            blob[3] = (byte)Architecture;

            // Revision is stored letter, minor, major, the same order ModelRevision.Bytes uses.
            blob[4] = (byte)Revision.Letter;
            blob[5] = (byte)Revision.Minor;
            blob[6] = (byte)Revision.Major;

            blob[7] = (byte)Protocol;

            Array.Copy(BitConverter.GetBytes(Subtype), 0, blob, 8, 4);
            Array.Copy(TranslateMemoryToBytes(), 0, blob, 12, 4);

            Bytes = blob;
        }

        private byte[] TranslateMemoryToBytes()
        {
            // Memory is written in kilobyte units, so any remainder below 1024 is dropped.
            byte[] mem = BitConverter.GetBytes(Memory / 1024);
            // If BitSet(6) sets bit 6, the top two bits become 01, which TranslateMemoryBytes
            // reads as kilobytes: 2,097,152 becomes 2048, bytes 00 08 00 00, then byte 3 is 0x40;
            // decoding gives 2048 << 10 = 2,097,152.
            mem[3] = mem[3].BitSet(6);

            return mem;
        }

        protected override void AssignProtocolGroup()
        {
            Protocol = DeviceProtocols.Revision3;
            Group = DeviceGroups.Version3;
        }

        protected override void ValidateByteLength()
        {
            if (Bytes.Length != 16)
            {
                throw new ArgumentException(ExceptionsRes.InvalidModelInformation);
            }
        }

        private uint TranslateMemoryBytes(byte[] b)
        {
            uint memory = BitConverter.ToUInt32(b, 0);

            // The top two bits of the high byte pick the unit; the 24-bit mask then clears that
            // whole byte, block-count bits included, before scaling.
            switch (b[3] >> 6)
            {
                case 3:
                    memory &= 0x00FFFFFF;
                    memory <<= 0x1E; // x 1024^3
                    break;
                case 2:
                    memory &= 0x00FFFFFF;
                    memory <<= 0x14; // x 1024^2
                    break;
                case 1:
                    memory &= 0x00FFFFFF;
                    memory <<= 0x0A; // x 1024
                    break;
                // Top bits 00 mean a raw value; only bit 31 is cleared.
                default:
                    memory &= 0x7FFFFFFF;
                    break;
            }
            return memory;
        }

        protected override void TranslateModelInfo()
        {
            // Model and subtype are assembled little-endian by hand rather than through
            // BitConverter.
            int test = Bytes[0] + (Bytes[1] << 8); // Model
            Model = (Device.DeviceModel)test;
            Group = (DeviceGroups)Bytes[2];
            Architecture = (DeviceArchitectures)Bytes[3];
            Revision = new ModelRevision(Bytes[6], Bytes[5], (RevisionLetter)Bytes[4]);
            Protocol = (DeviceProtocols)Bytes[7];
            Subtype = Bytes[8] + ((uint)Bytes[9] << 8) + ((uint)Bytes[10] << 16) + ((uint)Bytes[11] << 24);

            byte[] memArr = new byte[4];

            Array.Copy(Bytes, 12, memArr, 0, 4);
            Memory = TranslateMemoryBytes(memArr);
            // The low six bits of byte 15 hold the block count minus one, giving 1 to 64 blocks;
            // 0x40 yields one block.
            MemoryBlocks = (memArr[3] & 0x3Fu) + 1u;
            MemoryBlockSize = Memory / MemoryBlocks;
        }

        public override bool Equals(object obj)
        {
            // Any ModelInformation compares by its packed bytes; null or other types are unequal.
            ModelInformation info = obj as ModelInformation;
            if (info == null)
            {
                return false;
            }
            return ByteUtils.ByteArraySequenceEqual(info.Bytes, (Bytes));
        }
    }
}
