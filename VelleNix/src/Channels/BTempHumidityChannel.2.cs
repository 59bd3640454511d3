/*
 * Keeps the HDC2080 humidity channel setup but decodes a two-byte unsigned value in tenths, so raw
 * 456 reads as 45.6.
 */
using System;

namespace VelleNix.Channels
{
    internal class BTempHumidityChannel : HDC2080HumidityChannel
    {
        internal override double TranslateBytesToReading(byte[] data, int startIndex) => BitConverter.ToUInt16(data, startIndex) / 10D;
        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            BitConverter.GetBytes((ushort)(reading * 10)).CopyTo(data, startIndex);
            return data;
        }
    }
}
