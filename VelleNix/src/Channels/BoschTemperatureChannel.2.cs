/*
 * Temperature channel for -40 to 85 °C, stored as a four-byte signed count of hundredths of a
 * degree, so negative temperatures are held directly.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BoschTemperatureChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the BoschTemperatureChannel class.  
        /// </summary>     
        public BoschTemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.TemperatureName)
        {
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            Length = 4;
            SensorRange = new Range(-40, 85);
            AbsoluteRange = new Range(-40, 85);
            Resolution = 0.01;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // Raw -1234 reads as -12.34 °C, and raw 2500 as 25.00 °C.
            return BitConverter.ToInt32(data, startIndex) / 100.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // The int cast truncates toward zero, so -12.345 °C gives -1234 rather than -1235. The
            // BitConverter bytes overwrite data at startIndex, and the same array is returned.
            var bytes = BitConverter.GetBytes((int)(reading * 100));
            Array.Copy(bytes, 0, data, startIndex, bytes.Length);            
            return data;
        }

        #endregion Methods
    }
}
