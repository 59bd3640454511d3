/*
 * Humidity channel holding a signed 32-bit count of 1/1024 %RH, read and written with BitConverter
 * in the host's byte order over a 0 to 100 %RH range.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class BoschHumidityChannel : Channel
    {
        #region Constructor

        /// <summary>  
        /// Initializes a new instance of the BoschHumidityChannel class.  
        /// </summary>     
        public BoschHumidityChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), StringResources.HumidityName)
        {
            SensorUnit = HumidityRH.Instance;
            DisplayUnit = HumidityRH.Instance;
            Length = 4;
            SensorRange = new Range(0, 100);
            AbsoluteRange = new Range(0, 100);
            Resolution = 0.008;
        }

        #endregion Constructor

        #region Methods

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // Four bytes are read from startIndex. For example, raw 51200 / 1024 = 50.0 %RH.
            return BitConverter.ToInt32(data, startIndex) / 1024.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int startIndex)
        {
            // Scales by 1024 and truncates toward zero, so 45.3 %RH gives 46387.2 and stores
            // 46387. All four bytes are copied, so data needs at least startIndex + 4 bytes.
            var bytes = BitConverter.GetBytes((int)(reading * 1024));
            Array.Copy(bytes, 0, data, startIndex, bytes.Length);
            return data;
        }

        #endregion Methods
    }
}
