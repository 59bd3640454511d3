/*
 * Two-byte temperature channel whose unsigned raw value counts tenths of a degree above -30 °C.
 * Its sensor range is -20 to 60 °C within an absolute -40 to 125 °C.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BTempTemperatureChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the BTempTemperatureChannel class.  
        /// </summary>     
        internal BTempTemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.TemperatureName)
        {
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            Length = 2;
            SensorRange = new Range(-20, 60);
            AbsoluteRange = new Range(-40, 125);
            Resolution = 0.1;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // Raw 550 gives 55.0 - 30 = 25.0 °C.
            return (BitConverter.ToUInt16(data, startIndex) / 10D) - 30;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // Adds the 30 °C offset back before scaling by 10. The ushort cast drops any fraction,
            // so 21.46 °C gives 514.6 and stores 514.
            BitConverter.GetBytes((ushort)((reading + 30) * 10)).CopyTo(data, startIndex);
            return data;

        }

        #endregion Methods
    }
}
