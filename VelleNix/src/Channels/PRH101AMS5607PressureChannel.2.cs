/*
 * Adapts the MS5607 pressure channel to bar absolute by scaling the base conversion down by a
 * thousand on read and up by a thousand on write.
 */
using System;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    internal class PRH101AMS5607PressureChannel : MS5607PressureChannel
    {

        internal PRH101AMS5607PressureChannel()
            : base()
        {
            SensorRange = new Range(0.26, 1.26);
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            SensorUnit = Units.BarA.Instance;
            Resolution = 24.0e-6;
        }

        internal override double TranslateBytesToReading(byte[] b, int offset)
        {
            // A base reading of 1013.25 becomes 1.01325 here, and the write override multiplies by
            // 1000 so the two conversions stay inverse.
            return base.TranslateBytesToReading(b, offset) / 1000;
        }

        internal override byte[] TranslateReadingToBytes(byte[] b, double reading, int offset)
        {
            return base.TranslateReadingToBytes(b, reading * 1000, offset);
        }
    }
}
