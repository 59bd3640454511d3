/*
 * MS5607 pressure channel variant that reads in BarA over 0.26 to 1.26. Its absolute range comes
 * from ExtendByPercent(12) applied to that sensor range.
 */
namespace VelleNix.Channels
{
    using VelleNix.Units;

    using MTCommon;

    internal class PRH101AMS5607PressureChannel : MS5607PressureChannel
    {
        internal PRH101AMS5607PressureChannel()
        {
            SensorRange = new Range(0.26, 1.26);
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            SensorUnit = BarA.Instance;
            Resolution = 0.000024;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The base reading is divided by 1000. For example, 1013 from the base becomes 1.013.
            return base.TranslateBytesToReading(bytes, index) / 1000;
        }

        internal override byte[] TranslateReadingToBytes(byte[] byteArray, double value, int offset)
        {
            // Multiplies by 1000 before the base encoding, undoing the division in
            // TranslateBytesToReading.
            return base.TranslateReadingToBytes(byteArray, value * 1000, offset);
        }
    }
}
