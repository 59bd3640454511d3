/*
 * Maps a two-byte unsigned count of tenths of a degree, offset by 100, to Celsius over -100 to 200
 * °C with two-point calibration.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BTempRTDChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the BTempRTDChannel class.  
        /// </summary>     
        internal BTempRTDChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.TemperatureName)
        {
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            Length = 2;
            SensorRange = new Range(-100, 200);
            AbsoluteRange = new Range(-100, 200);
            Resolution = 0.1;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // Raw 1250 gives 125.0 - 100 = 25.0 °C. Raw 0 is the -100 °C floor and 3000 the 200 °C
            // ceiling.
            return (BitConverter.ToUInt16(data, startIndex) / 10D) - 100;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // The ushort cast truncates toward zero, so 25.07 °C becomes 1250.7 and is stored as
            // 1250.
            BitConverter.GetBytes((ushort)((reading + 100) * 10)).CopyTo(data, startIndex);
            return data;
            
        }

        #endregion Methods
    }
}
