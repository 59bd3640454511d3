/*
 * Big-endian two-byte pressure channel. Its units and scaling come from a subtype code decoded in
 * TranslatePressureSubtype, which sets the unit plus ReferenceRange and ReferenceValue. The
 * constructor builds SensorRange and Resolution from those two values. Both translate methods
 * scale by those same values, so a subtype change alters the meaning of stored bytes. Unsupported
 * subtype codes throw NotSupportedException.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    ///A single channel on a Series101Type1 device.
    /// <para></para>
    /// This constructor takes the device version index from the channel info and completes the channel appropriately.
    /// </summary>
    /// <remarks>
    /// The create method should catch any exceptions being thrown here for invalid channels.
    /// </remarks>
    internal class Series101Type1PressureChannel : PressureChannel
    {
        internal Series101Type1PressureChannel(int version) : base(version, Endianness.BigEndian, 
            new CalCalcTwoPoint(), Strings.Pressure)
        {
            // From here on, the code relies on ReferenceRange and ReferenceValue having already
            // been set.
            Length = 2;
   
            SensorRange = new Range(0, ReferenceRange);
            AbsoluteRange = SensorRange;

            // For example, a ReferenceValue of 50 gives 6.5536e6 × 0.005 = 32768, which is paired
            // with a ReferenceRange of 5.
            var highestSensor = 6.5536e6 * (ReferenceValue / 10000.0);

            Resolution = CalculateResolution(ReferenceRange, highestSensor);
        }

        protected override void TranslatePressureSubtype(int subtype)
        {
            // Bit 0 clear selects PSIA; bit 0 set selects PSIG.
            if ((subtype & 0x1) == 0)
                SensorUnit = DisplayUnit = PSIA.Instance;
            else 
                DisplayUnit = SensorUnit = PSIG.Instance;

            // Bits 1–4 pick the range. For example, subtype 0x05 has bit 0 set, so it is PSIG, and
            // (5 >> 1) & 0xf = 2, so it uses range 5 with value 50.
            switch ((subtype >> 1) & 0xf) {
                case 0:
                    ReferenceRange = 1;
                    ReferenceValue = 15;
                    break;

                case 2:
                    ReferenceRange = 5;
                    ReferenceValue = 50;
                    break;

                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;

                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;

                case 7:
                    ReferenceRange = 100;
                    ReferenceValue = 5000.0 / 60.0;
                    break;

                case 13:
                    // Inches-of-water ranges accept only gage subtypes. Only SensorUnit changes
                    // here; DisplayUnit stays PSIG.
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);

                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 5;
                    ReferenceValue = 1000.0 / 60.0;
                    break;

                case 14:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);

                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 10;
                    ReferenceValue = 1250.0 / 60.0;
                    break;

                // Range codes 1, 5, 6, 8–12 and 15 are rejected.
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The first byte is the high byte.
            var preliminary = (bytes[index] << 8) + bytes[index + 1];

            // For example, with range 5 and value 50, raw 32768 gives 32768 / 6.5536e6 = 0.005.
            // Then 10 / 0.05 = 200, and 0.005 × 200 × 5 = 5.0.
            var result = preliminary / 6.5536e6 * 
                (10 / (ReferenceValue / 1000.0)) * ReferenceRange;
            return result;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // Inverse of the read: 5.0 / 5 / 200 × 100 = 0.5, and 0.5 × 65536 = 32768. The int
            // cast truncates toward zero.
            var scaled = (int) (65536d * (reading / ReferenceRange / (10 / (ReferenceValue / 1000.0)) * 100));

            bytes[index] = (byte) (scaled >> 8);
            bytes[index + 1] = (byte) scaled;
            return bytes;
        }
    }  
}
