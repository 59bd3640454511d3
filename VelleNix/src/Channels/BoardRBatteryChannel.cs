using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel of measured data.
    /// </summary>
    internal class BoardRBatteryChannel : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardRBatteryChannel"/> class.
        /// </summary>
        public BoardRBatteryChannel() : base("Battery")
        {
            // The battery is one raw byte in 0.01 V steps starting at 1.5 V. Byte 250 gives 4.0 V,
            // and 255 gives 4.05 V, above AbsoluteRange.
            Length = sizeof(byte);
            Resolution = 0.01;
            AbsoluteRange = new Range(1.5, 4);
            DisplayUnit = SensorUnit = Unit.GetUnitFromBase(UnitBase.Volts);
            IsDiagnostic = true;
        }
        
        /// <summary>
        /// Translates the byte array to a reading.
        /// </summary>
        /// <param name="tempBytes">The temporary bytes.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The reading.</returns>
        internal override double TranslateBytesToReading(byte[] tempBytes, int offset)
        {
            // Dividing by 100.0 keeps the arithmetic in floating point, whereas integer division
            // would truncate. Byte 75 gives 0.75 + 1.5 = 2.25 V.
            return tempBytes[offset] / 100.0 + 1.5;
        }

        /// <summary>
        /// Translates the reading to byte array.
        /// </summary>
        /// <param name="tempBytes">The temporary bytes.</param>
        /// <param name="reading">The reading.</param>
        /// <param name="offset">The offset.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        internal override byte[] TranslateReadingToBytes(byte[] tempBytes, double reading, int offset)
        {
            // Battery bytes can only be decoded. Any conversion of a reading back to bytes throws.
            throw new NotSupportedException();
        }
    }
}
