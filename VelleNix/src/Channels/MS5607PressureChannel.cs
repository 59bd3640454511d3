/*
 * Maps a 4-byte little-endian pressure value, stored as signed hundredths of a millibar, to and
 * from millibar readings.
 */
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;
using System;
using System.IO.Ports;
using Unit = VelleNix.Units.Unit;
using System.Collections.Generic;

namespace VelleNix.Channels
{
    public class MS5607PressureChannel : Channel
    {
        internal MS5607PressureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Strings.Device_IDPressure)
        {
            Length = 4;
            AbsoluteRange = new Range(10, 1300);
            SensorRange = new Range(100, 1260);
            SensorUnit = DisplayUnit = MillibarA.Instance;
            Resolution = 0.05;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int i)
        {
            // Counts are hundredths, so 101325 reads as 1013.25 mbar.
            return BitConverter.ToInt32(bytes, i) / 100d;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int i)
        {
            // The cast truncates toward zero, so 1013.259 is stored as 101325 and anything finer
            // than 0.01 mbar is lost.
            var data = BitConverter.GetBytes((int)(reading * 100));
            data.CopyTo(bytes, i);

            return bytes;
        }
    }
}
