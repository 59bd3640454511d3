/*
 * Converts a three-byte raw sample into a Celsius reading and back, using two-point calibration, a
 * -40 to 125 °C range and 0.01 resolution.
 */
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    internal class ADC7124TemperatureChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the ADC7124TemperatureChannel class.  
        /// </summary>     
        public ADC7124TemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.TemperatureName)
        {
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            Length = 3;
            SensorRange = new Range(-40, 125);
            AbsoluteRange = new Range(-40, 125);
            Resolution = 0.01;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // The sample is offset by 8388608 (2^23), divided by 13584 and shifted by 272.5. For
            // example, raw 12463808 gives 4075200 / 13584 = 300, then 27.5 °C.
            return ((data.Skip(startIndex).Take(Length).ToArray().ToInt32() - 8388608) / 13584.0) - 272.5;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // Inverts the read formula, with Convert.ToInt32 rounding to the nearest integer. The
            // result is written as Length (3) bytes at startIndex.
            var bytes = (Convert.ToInt32(((reading + 272.5) * 13584) + 8388608)).ToByteArray(Length);
            bytes.CopyTo(data, startIndex);
            return data;            
        }

        #endregion Methods
    }
}
