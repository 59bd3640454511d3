/*
 * Pressure channel in pascals over 30000 to 110000 Pa, whose four-byte signed value holds
 * hundredths of a pascal.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BoschPressureChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the BoschPressureChannel class. 
        /// </summary>     
        public BoschPressureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.PressureName)
        {
            SensorUnit = PascalsA.Instance;
            DisplayUnit = PascalsA.Instance;
            Length = 4;
            SensorRange = new Range(30000, 110000);
            AbsoluteRange = new Range(30000, 110000);
            Resolution = 0.18;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // Raw 10132500 / 100 = 101325.0 Pa. The 110000 Pa ceiling scales to 11000000, well
            // within Int32.
            return BitConverter.ToInt32(data, startIndex) / 100.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // Truncation toward zero keeps whole hundredths, so 101325.257 Pa becomes 10132525.
            // The four bytes overwrite that slot in the caller's buffer, which is returned.
            var bytes = BitConverter.GetBytes((int)(reading * 100));
            Array.Copy(bytes, 0, data, startIndex, bytes.Length);
            return data;
        }

        #endregion Methods
    }
}
