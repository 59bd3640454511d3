/*
 * Converts between a two-byte signed count and degrees Celsius at 128 counts per degree, and sets
 * the length, ranges, unit and resolution the Channel base uses.
 */
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelleNix.Channels
{
    internal class TMP117TemperatureChannel : Channel
    {
        internal TMP117TemperatureChannel(string name = "Temperature") : base(Endianness.LittleEndian, new CalCalcTwoPoint(), name) 
        { 
            Length = 2;
            SensorRange = new Range(-40, 80);
            AbsoluteRange = new Range(-55, 150);
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            Resolution = 0.01;
        }


        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            // A count of 3200 reads as 3200 / 128 = 25.0.
            return BitConverter.ToInt16(data, index) / 128.0;
        }


        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int index)
        {
            double tmp = reading;
            tmp *= 128;

            // The cast to short truncates toward zero, so 25.004 becomes 3200.512 and then 3200.
            byte[] tempBytes = BitConverter.GetBytes((short)tmp);
            tempBytes.CopyTo(data, index);

            return data;
        }
    }
}
