using System;
using VelleNix.Communications.OctPro;

namespace VelleNix.Channels
{
    /// <summary>
    /// This class holds frequency channel mode information.
    /// </summary>
    /// <seealso cref="VelleNix.Communications.OctPro.OctProChannelModeInfo" />
    internal class FrequencyChannelModeInfo : OctProChannelModeInfo
    {
        /// <summary>
        /// Frequency is a whole count per interval, so the resolution is 1.
        /// </summary>
        internal FrequencyChannelModeInfo(Units.Unit unit, Range sensorRange, Range displayRange)
            : base(unit, unit, sensorRange, displayRange, 1)
        {
        }

        /// <summary>
        /// Converts the recordBytes to a sensor reading.
        /// </summary>
        /// <param name="recordBytes">Array of bytes representing the bits of a single data sample.</param>
        /// <returns>
        /// The
        /// <see cref="double"/>
        /// .
        /// </returns>
        public override double ConvertToSensorReading(byte[] recordBytes)
        {
            // The first four bytes are read as an unsigned count in the machine's byte order,
            // which is little-endian on .NET Framework.
            return BitConverter.ToUInt32(recordBytes, 0);
        }
    }
}
