/*
 * Mode info for pulse counts. Raw data is read as an unsigned 32-bit integer and reported in
 * pulses over 0 to uint.MaxValue with resolution 1.
 */
namespace VelleNix.Channels
{
    using System;

    using VelleNix.Communications.OctPro;
    using VelleNix.Units;

    using MTCommon;

    internal class PulsesChannelModeInfo : OctProChannelModeInfo
    {
        /// <summary>
        /// Pulses are an unsigned 32-bit count.
        /// </summary>
        internal PulsesChannelModeInfo()
            : base(Pulse.Instance, Pulse.Instance, new Range(0, uint.MaxValue), new Range(0, uint.MaxValue), 1)
        {
        }

        public override double ConvertToSensorReading(byte[] data)
        {
            // Reads the first four bytes in machine byte order. Fewer than four bytes makes
            // BitConverter throw.
            return BitConverter.ToUInt32(data, 0);
        }
    }
}
