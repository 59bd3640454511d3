/*
 * Converts two-byte ADC counts to volts or milliamperes and back. VoltageChannel holds both
 * conversions, which pick one of two count formats from bit 3 of Subtype and scale by
 * ReferenceRange. StandardVoltageChannel and CurrentChannel only set units, ReferenceRange, ranges
 * and resolution from a table keyed by the constructor's subtype, and any subtype not listed
 * throws ArgumentException.
 */
using System;

namespace VelleNix
{
    internal abstract class VoltageChannel : Channel
    {
        internal VoltageChannel(int subtype, Endianness endian, CalCalc calCalc) : base(endian, calCalc, subtype)
        {

        }
        #region Implementation of IChannel

        /// <summary>
        /// Get the voltage reading from bytes.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            int value = 0;
            double adcVal = 0;
            // With bit 3 set, the bytes are a 16-bit two's-complement count over 0x8000, spanning
            // -1 to just under 1. For example, 0xC000 gives 49152/32768 - 2 = -0.5.
            if ((Subtype & 8) != 0)
            {
                value = ((int)abytReadingBytes[Offset + 0] << 8) + (int)abytReadingBytes[Offset + 1]; // CNTS
                adcVal = (double)value / 0x8000;
                if (abytReadingBytes[Offset + 0].BitTest(7))
                    adcVal -= 2;
            }
            else
            {
                // With bit 3 clear, the low 15 bits give the count, and when bit 7 is set, bit 6
                // decides whether 1 is subtracted or added. For example, 0xF0 0x00 gives
                // 28672/32768 - 1 = -0.125, and 0x8F 0xFF gives about 1.125.
                value = ((int)(abytReadingBytes[Offset + 0] & 0x7F) << 8) + (int)abytReadingBytes[Offset + 1]; // CNTS
                adcVal = (double)value / 0x8000;
                if (abytReadingBytes[Offset + 0].BitTest(7))
                {
                    if (abytReadingBytes[Offset + 0].BitTest(6))
                        adcVal--;
                    else
                        adcVal++;
                }
            }
            // The normalized value is scaled by ReferenceRange. Both formats always read the first
            // byte as the high byte, whatever Endianness says.
            return adcVal * ReferenceRange;
        }

        /// <summary>
        /// Get voltage reading as bytes.
        /// </summary>
        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            int response = 0;
            if ((Subtype & 8) != 0)
            {
                // Rounded counts are clamped to the signed 16-bit range, then written in two's
                // complement by the shifts below.
                response = (int)Math.Round(0x8000 * value / ReferenceRange);
                if (response < -0x8000) response = -0x8000;
                else if (response > 0x7FFF) response = 0x7FFF;
            }
            else
            {
                response = (int)Math.Round(0x8000 * value / ReferenceRange);
                // The clamp keeps the count within -0.125 to about 1.125 of ReferenceRange, the
                // span the bit-3-clear read branch decodes back to the same value.
                if (response < -0x1000) response = -0x1000;
                else if (response > 0x8FFF) response = 0x8FFF;
            }
            // Written high byte first, matching the read path.
            abytReadingBytes[Offset + 0] = (byte)((response >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(response & 0xFF);
            return abytReadingBytes;
        }
        #endregion
    }

    internal class StandardVoltageChannel : VoltageChannel
    {
        internal StandardVoltageChannel(int subtype, Endianness endian, CalCalc calCalc) : base(subtype, endian, calCalc)
        {
            Length = 2; /* Size of one reading in bytes */
            Description = "Voltage";
            SensorUnit = DisplayUnit = Volts.Instance;
            ReferenceValue = 0.0;
            Range range;
            // Subtypes 0x00 to 0x05, 0x100s and 0x200s have bit 3 clear and use the offset format,
            // with equal sensor and absolute ranges. Subtypes 0x08 to 0x0F use the
            // two's-complement format with a sensor range inside the absolute range. For example,
            // 0x0E reads count 0x7FFF as 7.5 × 32767/32768 ≈ 7.4998 V.
            switch (subtype)  //Subtype is actually the file version followed by the channel subtype.
            {
                case 0x00:
                    ReferenceRange = 15;
                    AbsoluteRange = range = new Range(-1.0, 16.0);
                    SensorRange = range;
                    Resolution = 0.0005;
                    break;
                case 0x01:
                    ReferenceRange = 30;
                    AbsoluteRange = range = new Range(-2.0, 32.0);
                    SensorRange = range;
                    Resolution = 0.001;
                    break;
                case 0x02:
                    ReferenceRange = 5;
                    AbsoluteRange = range = new Range(-0.5, 5.5);
                    SensorRange = range;
                    Resolution = 0.0002;
                    break;
                case 0x03:
                    ReferenceRange = 2.5;
                    AbsoluteRange = range = new Range(-0.25, 2.75);
                    SensorRange = range;
                    Resolution = 0.0001;
                    break;
                case 0x04:
                    ReferenceRange = 1.25;
                    AbsoluteRange = range = new Range(-0.125, 1.375);
                    SensorRange = range;
                    Resolution = 0.00005;
                    break;
                case 0x05:
                    ReferenceRange = 10;
                    AbsoluteRange = range = new Range(-1.0, 11.0);
                    SensorRange = range;
                    Resolution = 0.0005;
                    break;
                case 0x08:
                    ReferenceRange = 0.078125;
                    AbsoluteRange = new Range(-0.075, 0.075);
                    SensorRange = new Range(-0.05, 0.05);
                    Resolution = 2e-6;
                    break;
                case 0x09:
                    ReferenceRange = 0.15625;
                    AbsoluteRange = new Range(-0.15, 0.15);
                    SensorRange = new Range(-0.1, 0.1);
                    Resolution = 5e-6;
                    break;
                case 0x0A:
                    ReferenceRange = 0.3125;
                    AbsoluteRange = new Range(-0.3, 0.3);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 1e-5;
                    break;
                case 0x0B:
                    ReferenceRange = 0.625;
                    AbsoluteRange = new Range(-0.6, 0.6);
                    SensorRange = new Range(-0.5, 0.5);
                    Resolution = 2e-5;
                    break;
                case 0x0C:
                    ReferenceRange = 1.25;
                    AbsoluteRange = new Range(-1.25, 1.25);
                    SensorRange = new Range(-1.0, 1.0);
                    Resolution = 5e-5;
                    break;
                case 0x0D:
                    ReferenceRange = 2.5;
                    AbsoluteRange = new Range(-2.5, 2.5);
                    SensorRange = new Range(-2.0, 2.0);
                    Resolution = 0.0001;
                    break;
                case 0x0E:
                    ReferenceRange = 7.5;
                    AbsoluteRange = new Range(-7.5, 7.5);
                    SensorRange = new Range(-5, 5);
                    Resolution = 0.00025;
                    break;
                case 0x0F:
                    ReferenceRange = 12.5;
                    AbsoluteRange = new Range(-12.5, 12.5);
                    SensorRange = new Range(-10.0, 10.0);
                    Resolution = 0.0005;
                    break;
                // The 0x100 and 0x200 pairs share ranges and differ only in resolution, by a
                // factor of ten.
                case 0x100:
                    ReferenceRange = 2.5;
                    SensorRange = AbsoluteRange = range = new Range(0, 2.5);
                    Resolution = 0.01;
                    break;
                case 0x101:
                    ReferenceRange = 5;
                    SensorRange = AbsoluteRange = range = new Range(0, 5);
                    Resolution = 0.02;
                    break;
                case 0x200:
                    ReferenceRange = 2.5;
                    SensorRange = AbsoluteRange = range = new Range(0, 2.5);
                    Resolution = 0.001;
                    break;
                case 0x201:
                    ReferenceRange = 5;
                    SensorRange = AbsoluteRange = range = new Range(0, 5);
                    Resolution = 0.002;
                    break;
                default:
                    throw new ArgumentException(Resources.Translations.InvalidChannelSubtype, "subtype");
            }
        }
    }

    internal class CurrentChannel : VoltageChannel
    {
        internal CurrentChannel(int subtype, Endianness endian, CalCalc calCalc) : base(subtype, endian, calCalc)
        {
            Length = 2; /* Size of one reading in bytes */
            Description = "Current";
            SensorUnit = DisplayUnit = Milliamperes.Instance;
            ReferenceValue = 0.0;
            // 0x00 and 0x01 use the offset format, and 0x08 to 0x0B use the two's-complement
            // format. For example, 0x0B with ReferenceRange 1562.5 reads count 0x7FFF as about
            // 1562.45 mA, beyond its ±1200 absolute range.
            switch (subtype) //Subtype is actually the file version followed by the channel subtype.
            {
                case 0x00:
                    ReferenceRange = 250;
                    AbsoluteRange = new Range(-25, 125);
                    SensorRange = new Range(-20, 100);
                    Resolution = 0.01;
                    break;
                case 0x01:
                    ReferenceRange = 25;
                    AbsoluteRange = new Range(-2.5, 27.5);
                    SensorRange = new Range(-2, 24);
                    Resolution = 0.001;
                    break;
                case 0x08:
                    ReferenceRange = 1.5625;
                    AbsoluteRange = new Range(-1.5, 1.5);
                    SensorRange = new Range(-1.0, 1.0);
                    Resolution = 0.00005;
                    break;
                case 0x09:
                    ReferenceRange = 31.25;
                    AbsoluteRange = new Range(-30.0, 30.0);
                    SensorRange = new Range(-25.0, 25.0);
                    Resolution = 0.001;
                    break;
                case 0x0A:
                    ReferenceRange = 156.25;
                    AbsoluteRange = new Range(-120.0, 120.0);
                    SensorRange = new Range(-100.0, 100.0);
                    Resolution = 0.005;
                    break;
                case 0x0B:
                    ReferenceRange = 1562.5;
                    AbsoluteRange = new Range(-1200.0, 1200.0);
                    SensorRange = new Range(-1000.0, 1000.0);
                    Resolution = 0.05;
                    break;
                default:
                    throw new ArgumentException(Resources.Translations.InvalidChannelSubtype, "subtype");
            }
        }
    }
}
