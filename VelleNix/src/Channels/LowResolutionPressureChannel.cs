/*
 * Decodes and encodes a big-endian 16-bit pressure count centred on 32768, where the full
 * 65536-count span covers 2.5 times ReferenceRange in psi. TranslatePressureSubtype chooses
 * absolute or gauge and sets ReferenceRange from the subtype bits. The constructor and both
 * conversions depend on ReferenceRange having been set this way before they run.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    class LowResolutionPressureChannel : PressureChannel
    {
        /// <summary>
        /// Ratio of the full count span to ReferenceRange, used in the conversions and in the
        /// resolution estimate.
        /// </summary>
        private const double MIN_MAX_TYPICAL = 2.5;

        internal LowResolutionPressureChannel(int subtype)
            : base(subtype, VelleNix.Endianness.BigEndian, new CalCalcTwoPoint(), "Pressure")
        {
            Length = 2;
            // The valid band runs from 20 % below zero to 20 % past full scale. With
            // ReferenceRange 100 that is -20 to 120.
            AbsoluteRange = new Range(-.2 * ReferenceRange, 1.2 * ReferenceRange);
            SensorRange = new Range(0, ReferenceRange);
            this.Resolution = TranslatePressureResolutionLowRes(ReferenceRange, 12);
        }

        protected override void TranslatePressureSubtype(int subType)
        {
            switch (subType & 0x01)
            {
                case 0x00: //Absolute
                    {
                        SensorUnit = DisplayUnit = PSIA.Instance;
                        break;
                    }
                case 0x01: //Gauge
                    {
                        SensorUnit = DisplayUnit = PSIG.Instance;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("pressureSubType");
            }

            // Bits 1–4 select the full scale, and codes 0, 1, 6 and 8 throw NotSupportedException.
            // For example, in subtype 0x17 bit 0 is set, giving PSIG, and (0x17 >> 1) & 0x0F is
            // 0x0B, giving 500.
            int defaultIds = (subType >> 1) & 0x0F;

            switch (defaultIds)
            {
                case 0x02:
                    {
                        ReferenceRange = 5;
                        break;
                    }
                case 0x03:
                    {
                        ReferenceRange = 15;
                        break;
                    }
                case 0x04:
                    {
                        ReferenceRange = 30;
                        break;
                    }
                case 0x05:
                    {
                        ReferenceRange = 50;
                        break;
                    }
                case 0x07:
                    {
                        ReferenceRange = 100;
                        break;
                    }
                case 0x09:
                    {
                        ReferenceRange = 200;
                        break;
                    }
                case 0x0A:
                    {
                        ReferenceRange = 300;
                        break;
                    }
                case 0x0B:
                    {
                        ReferenceRange = 500;
                        break;
                    }
                case 0x0C:
                    {
                        ReferenceRange = 1000;
                        break;
                    }
                case 0x0D:
                    {
                        ReferenceRange = 2000;
                        break;
                    }
                case 0x0E:
                    {
                        ReferenceRange = 3000;
                        break;
                    }
                case 0x0F:
                    {
                        ReferenceRange = 5000;
                        break;
                    }
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }

        private double TranslatePressureResolutionLowRes(double range, int resolutionBits)
        {
            // With 12 bits, 4096 / 2.5 = 1638.4 counts are taken to cover the range.
            double adcCounts = (1 << resolutionBits) / MIN_MAX_TYPICAL;
            return CalculateResolution(range, adcCounts);
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            int reading = 0;
            reading = (bytes[offset + 0] << 8) + bytes[offset + 1];
            // The count is signed around 32768, so readings span ±1.25 × ReferenceRange. With
            // ReferenceRange 100, count 49152 gives 16384/65536 × 250 = 62.5.
            return (MIN_MAX_TYPICAL * ReferenceRange) * (((reading - 32768)) / 65536.0);
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            int count = 0;
            // Inverse of TranslateBytesToReading: 62.5 with ReferenceRange 100 gives 16384 + 32768
            // = 49152. The result is then clamped to 0 to 65535, so readings outside the band
            // saturate.
            count = (int)Math.Round(65536 * reading / (MIN_MAX_TYPICAL * ReferenceRange)) + 32768;
            
            if (count < 0)
                count = 0;
            else if (count > 65535)
                count = 65535;

            // The high byte is written first, matching the big-endian decode.
            bytes[offset] = (byte)(count >> 8);
            bytes[offset + 1] = (byte)count;
            return bytes;
        }
    }
}
