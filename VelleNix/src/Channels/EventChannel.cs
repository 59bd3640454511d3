/*
 * Models a one-bit on/off state held in bit 0 of a single byte, with range 0–1 and step 1.
 */
using System;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix.Channels
{
    internal class EventChannel : Channel
    {
        internal EventChannel(string name) : base(name)
        {
            this.Length = 1;

            SensorUnit = Units.State.Instance;
            DisplayUnit = Units.State.Instance;
            this.SensorRange = AbsoluteRange = new Range(0, 1);
            Resolution = 1;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            return bytes[offset].BitTest(0) ? 1 : 0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            // Only a reading of exactly 1 sets bit 0. Any other value clears it. The other seven
            // bits of the byte are kept.
            if (reading == 1)
                bytes[offset] |= 1;
            else
                bytes[offset] &= 254;

            return bytes;
        }
    }
}
