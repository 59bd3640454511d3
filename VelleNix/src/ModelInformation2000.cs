using System;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// ModelInformation class.
    /// </summary>
    internal class ModelInformation2000 : ModelInformation
    {
        /// <summary>
        /// Initializes a new instance of the ModelInformation class for a 20xx device.
        /// </summary>
        /// <param name="model">model description</param>
        /// <param name="revision">device revision</param>
        /// <param name="memoryConfig">memory configuration</param>
        /// <param name="subType">The device sub-type</param>
        /// <param name="protocol">protocol revision</param>
        internal ModelInformation2000(byte[] modelInfoBytes)
            : base(modelInfoBytes)
        {
        }

        internal ModelInformation2000(Device.DeviceModel model, ModelRevision revision, uint subtype, uint memory)
            : base(model, revision, subtype, memory)
        {
        }

        internal ModelInformation2000(Device.DeviceModel model, ModelRevision revision, uint memoryConfig, uint subType, DeviceProtocols protocol)
            : base(model, revision, memoryConfig, subType)
        {
            Protocol = protocol;
        }

        /// <summary>
        /// Converts the model properties to a byte array.
        /// </summary>
        protected override void TranslateModelInfoToBytes()
        {
            // Layout: 0-1 model, 2 group, 3 architecture, 4-6 revision letter, minor and major, 7
            // protocol, 8-11 sub-type, 12-15 memory. Multi-byte fields are written low byte first.
            var bytes = new byte[16];

            Array.Copy(BitConverter.GetBytes((ushort)Model), 0, bytes, 0, 2); // Model
            bytes[2] = (byte)Group;                                     // Device Group
            bytes[3] = (byte)Architecture;                              // Processor Architecture
            bytes[4] = (byte)Revision.Letter;                           // Revision Letter
            bytes[5] = (byte)Revision.Minor;                            // Revision Minor
            bytes[6] = (byte)Revision.Major;                            // Revision Major
            bytes[7] = (byte)Protocol;                                  // Protocol Revision
            Array.Copy(BitConverter.GetBytes(Subtype), 0, bytes, 8, 4); // 2nd Device ID
            Array.Copy(TranslateMemoryToBytes(), 0, bytes, 12, 4);      // Memory Configuration

            Bytes = bytes;
        }


        private byte[] TranslateMemoryToBytes()
        {
            // Memory is stored as a kilobyte count, and any remainder below 1024 bytes is dropped.
            // Example: 8388608 bytes gives 8192 = 0x2000, written as 00 20 00 00.
            var memoryConfig = BitConverter.GetBytes(Memory / 1024);
            // Bit 6 of byte 3 is bit 30 of the word, so the top two bits become 01, which
            // TranslateMemoryBytes reads as kilobytes: 0x2000 << 10 = 8388608 again. Bits 24-29
            // stay 0 for counts below 2^24, so the block count reads back as 1.
            memoryConfig[3] = memoryConfig[3].BitSet(6);
            return memoryConfig;
        }

        protected override void AssignProtocolGroup()
        {
            Protocol = DeviceProtocols.Revision3;
            Group = DeviceGroups.Version3;
        }

        /// <summary>
        /// Validates that the byte length of the model information equals 16.
        /// </summary>
        protected override void ValidateByteLength()
        {
            // TranslateModelInfo indexes up to byte 15, so any other length is rejected here.
            if (Bytes.Length != 16)
                throw new ArgumentException(ExceptionsRes.InvalidModelInformation);
        }

        private uint TranslateMemoryBytes(byte[] bytes)
        {
            var result = BitConverter.ToUInt32(bytes, 0);
            // The top two bits select the unit: 00 raw bytes, 01 kilobytes, 10 megabytes, 11
            // gigabytes. For 01-11 the low 24 bits hold the count. Example: 0x80000010 gives 16 <<
            // 20 = 16777216.
            switch (bytes[3] >> 6) // first 2 MSB of the integer
            {
                default:
                    result &= 0x7FFFFFFF;
                    break;
                case 3:
                    result &= 0xFFFFFF;
                    result <<= 30; // Gb
                    break;
                case 2:
                    result &= 0xFFFFFF;
                    result <<= 20; // Mb
                    break;
                case 1:
                    result &= 0xFFFFFF;
                    result <<= 10; // kb
                    break;
            }
            return result;
        }

        protected override void TranslateModelInfo()
        {
            // Low byte first, matching the order written by TranslateModelInfoToBytes.
            var model = (ushort)(Bytes[0] + (Bytes[1] << 8));
            Model = (Device.DeviceModel)model;
            Group = (DeviceGroups)Bytes[2];                              // Device Group
            Architecture = (DeviceArchitectures)Bytes[3];                // Processor Architecture
            // Byte 4 is the letter, 5 the minor and 6 the major, the same order
            // ModelRevision.Parse(byte[], int) reads.
            Revision = new ModelRevision(Bytes[6], Bytes[5], (RevisionLetter)Bytes[4]);  // Revision
            Protocol = (DeviceProtocols)Bytes[7];
            Subtype = (uint)(Bytes[8] + (Bytes[9] << 8) + (Bytes[10] << 16) + (Bytes[11] << 24));

            var m = new byte[4];
            Array.Copy(Bytes, 12, m, 0, 4);                    // Memory Configuration
            Memory = TranslateMemoryBytes(m);
            // Bits 0-5 of byte 3 hold the block count minus one, so the count is 1 to 64 and the
            // division below never divides by zero.
            MemoryBlocks = (uint)(m[3] & 0x3F) + 1;
            MemoryBlockSize = Memory / MemoryBlocks;

        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var b = obj as ModelInformation;

            if(b == null)
                return false;

            // Equality is by the raw 16 bytes, so instances of any ModelInformation type compare
            // equal when their encodings match.
            return b.Bytes.IsEqualTo(Bytes);
        }

    }
}
