using System;
using System.Linq;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a <see cref="VelleNix.Channel"/> that records an on/off event state in a VelleNix logger.
    /// </summary>
    /// <remarks>
    /// Inherits from <see cref="VelleNix.Channel"/>.
    /// </remarks>
    internal class EventChannel : Channel
    {
        /// <summary>
        /// Creates a new <see cref="EventChannel"/> instance.
        /// </summary>
        /// <param name="name">The name of the channel.</param>
        internal EventChannel(string name = "Events")
            : base(name)
        {
            Length = 1;

            DisplayUnit = State.Instance;
            SensorUnit = State.Instance;
            SensorRange = AbsoluteRange = new Range(0, 1);
            Resolution = 1;
        }

        /// <summary>
        /// Only bit 0 is the state; other bits in the byte are ignored.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] data, int idx)
        {
            if (data[idx].BitTest(0))
                return 1;
            else
                return 0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double value, int offset)
        {
            // Any value other than exactly 1 clears the bit; the other seven bits are left as they
            // were.
            if (value == 1)
                data[offset] |= 0x01;
            else
                data[offset] &= 0xFE;

            return data;
        }
    }
}
