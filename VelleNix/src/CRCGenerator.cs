using System;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// Generates and tests the CRC that validated packets carry (most significant byte first;
    /// Modbus CRCs least significant byte first).
    /// </summary>
    internal class CRCGenerator
    {
        internal enum CRCType
        {
            /// <summary>
            /// CRC-16 CCITT: polynomial 0x1021, start value 0xFFFF.
            /// </summary>
            CCITT,

            /// <summary>
            /// CRC-32 (IEEE 802.3): reflected polynomial 0xEDB88320, start and final XOR 0xFFFFFFFF.
            /// </summary>
            CRC32,

            /// <summary>
            /// CRC-16 Modbus: reflected polynomial 0xA001, start value 0xFFFF, sent low byte first.
            /// </summary>
            CRC16Modbus
        }

        private readonly CRCType _type;

        internal CRCGenerator(CRCType type)
        {
            _type = type;
        }

        /// <summary>
        /// Number of CRC bytes.
        /// </summary>
        internal int Length => _type == CRCType.CRC32 ? 4 : 2;

        /// <summary>
        /// CRC of <paramref name="data"/>, high byte first.
        /// </summary>
        internal byte[] Generate(IList<byte> data)
        {
            if (_type == CRCType.CRC32)
            {
                uint crc32 = Compute32(data, data.Count);
                return new byte[] { (byte)(crc32 >> 24), (byte)(crc32 >> 16), (byte)(crc32 >> 8), (byte)crc32 };
            }
            ushort crc = Compute(data, data.Count);
            if (_type == CRCType.CRC16Modbus)
            {
                return new byte[] { (byte)crc, (byte)(crc >> 8) };
            }
            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }

        /// <summary>
        /// True when <paramref name="dataWithCrc"/> ends with the CRC of the bytes before it.
        /// </summary>
        internal bool Test(IList<byte> dataWithCrc)
        {
            return dataWithCrc != null && Test(dataWithCrc, dataWithCrc.Count);
        }

        /// <summary>
        /// True when the first <paramref name="count"/> bytes end with the CRC of the bytes before it.
        /// </summary>
        internal bool Test(IList<byte> dataWithCrc, int count)
        {
            if (dataWithCrc == null || count < Length || count > dataWithCrc.Count)
            {
                return false;
            }
            if (_type == CRCType.CRC32)
            {
                byte[] crc32 = Generate(new List<byte>(dataWithCrc).GetRange(0, count - Length));
                for (int i = 0; i < Length; i++)
                {
                    if (dataWithCrc[count - Length + i] != crc32[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return Compute(dataWithCrc, count) == 0;
        }

        private static uint Compute32(IList<byte> data, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        private ushort Compute(IList<byte> data, int count)
        {
            switch (_type)
            {
                case CRCType.CCITT:
                    ushort crc = 0xFFFF;
                    for (int i = 0; i < count; i++)
                    {
                        crc ^= (ushort)(data[i] << 8);
                        for (int bit = 0; bit < 8; bit++)
                        {
                            crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                        }
                    }
                    return crc;
                case CRCType.CRC16Modbus:
                    ushort modbus = 0xFFFF;
                    for (int i = 0; i < count; i++)
                    {
                        modbus ^= data[i];
                        for (int bit = 0; bit < 8; bit++)
                        {
                            modbus = (modbus & 1) != 0 ? (ushort)((modbus >> 1) ^ 0xA001) : (ushort)(modbus >> 1);
                        }
                    }
                    return modbus;
                default:
                    throw new NotSupportedException(_type.ToString());
            }
        }
    }
}
