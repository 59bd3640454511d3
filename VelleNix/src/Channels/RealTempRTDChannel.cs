/*
 * Models a two-byte temperature channel that is read and written in degrees Celsius. The
 * constructor fixes the scale: a raw little-endian count times ReferenceRange (0.01), minus
 * ReferenceValue (205), gives the reading, and writing reverses that.
 */
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A mathematical model of the RealTemp RTD
    /// </summary>
    internal class RealTempRTDChannel : Channel
    {
        internal const string DefaultChannelName = "Temperature";

        internal RealTempRTDChannel(string description = "Temperature")
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), description)
        {
            HasRTD = true;
            Length = 2;
            DisplayUnit = TemperatureC.Instance;
            SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200.0, 360.0);
            SensorRange = new Range(-40.0, 140.0);
            ReferenceRange = 0.01;
            ReferenceValue = 205;
            Resolution = 0.01;
        }

        #region Protected Methods

        internal override double TranslateBytesToReading(byte[] buffer, int index)
        {
            // The low byte comes first, so raw 0x2710 (10000) gives 10000 × 0.01 − 205 = −105. The
            // full count span covers −205 through 450.35.
            return ((buffer[index + 1] << 8) + buffer[index]) * ReferenceRange - ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int index)
        {
            // A reading of 25 becomes (25 + 205) / 0.01 = 23000 and is stored as 0xD8 then 0x59.
            // Readings below −205 clamp to 0, and readings above 450.35 clamp to 65535.
            UInt16 val = Convert.ToUInt16(Math.Max(Math.Min((reading + ReferenceValue) / ReferenceRange, 65535), 0));

            buffer[index + 1] = (byte)(val >> 8);
            buffer[index] = (byte)val;
            return buffer;
        }

        #endregion Protected Methods
    }
}
