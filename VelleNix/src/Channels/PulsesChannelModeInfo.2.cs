/*
 * Decodes a pulse count as an unsigned 32-bit integer from the first four packet bytes.
 */
using System;

namespace VelleNix.Channels
{
    internal class PulsesChannelModeInfo : OctProChannelModeInfo
    {
        public override double ConvertToSensorReading(byte[] bytes)
        {
            return BitConverter.ToUInt32(bytes, 0);
        }
    }
}
