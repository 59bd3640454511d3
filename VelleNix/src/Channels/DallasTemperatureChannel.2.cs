/*
 * Decodes and encodes Dallas temperature readings in degrees C, with the subtype fixing the
 * layout. Bit 2 chooses a 1-byte or 2-byte reading and with it the range, and the low two bits
 * choose the step. The constructor sets Length before the translate methods run, and both of them
 * branch on it. The 2-byte form holds degrees times 256 as a signed value, which is shifted by 55
 * × 256 so that -55 C becomes zero.
 */
using System;
using System.Linq;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a <see cref="VelleNix.Channel"/> with a Dallas digital temperature sensor in a VelleNix logger.
    /// </summary>
    /// <remarks>
    /// Inherits from <see cref="VelleNix.Channel"/>.
    /// </remarks>
    internal class DallasTemperatureChannel : Channel
    {
        /// <summary>
        /// Creates a new <see cref="DallasTemperatureChannel"/> instance.
        /// </summary>
        /// <param name="subtype">The subtype number of the desired channel.</param>
        /// <param name="endianness">The <see cref="Endianness"/> of the channel.</param>
        /// <param name="calc">The <see cref="CalCalc"/> the channel uses.</param>
        /// <param name="hasExtraPrecision">Whether the 12 bit sensor reports in 0.01 C steps.</param>
        /// <param name="name">The name of the channel.</param>
        internal DallasTemperatureChannel(int subtype, Endianness endianness, CalCalc calc, bool hasExtraPrecision, string name = "Temperature")
            : base(endianness, calc, subtype, name)
        {
            #region Calculate Length (Based on Dallas Precision)

            Unit displayUnit;
            // Bit 2 of subtype decides the length: clear gives 1 byte (-40 to 80) and set gives 2
            // bytes (-55 to 125). For example, subtype 0x05 gives Length 2 and 0.25 steps.
            Length = ((subtype >> 2) & 0x1) == 0 ? 1 : 2;

            #endregion

            #region Determine DisplayUnit (Based on Dallas Precision)

            displayUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            SensorUnit = displayUnit;

            #endregion

            #region Set Ranges (Based on Dallas Precision)

            switch (Length)
            {
                case 1:
                    SensorRange = AbsoluteRange = new Range(-40, 80);
                    break;
                case 2:
                    SensorRange = AbsoluteRange = new Range(-55, 125);
                    break;
                default:
                    SensorRange = AbsoluteRange = new Range(-55, 125);
                    break;
            }

            #endregion
            #region Determine resolution (Based on subtype minus dallas precision)

            // Only the low two bits count here, so the length bit does not change the step.
            switch (subtype & 0x03)
            {
                case 0x0:
                    // 0.5 C
                    Resolution = 0.5;
                    break;
                case 0x1:
                    // 0.25 C
                    Resolution = 0.25;
                    break;
                case 0x2:
                    // 0.125 C
                    Resolution = 0.125;
                    break;
                case 0x3:
                    // 0.01 C if special 12 bit coeficients are used, otherwise 0.1 C
                    if (hasExtraPrecision)
                        Resolution = 0.01;
                    else
                        Resolution = 0.1;
                    break;
            }
            #endregion
        }
        internal override double TranslateBytesToReading(byte[] data, int idx)
        {
            int val;
            if (Length == 1)
            {
                // One-byte readings are half-degree steps up from -40, so byte 100 gives 100/2 -
                // 40 = 10.0.
                val = (data[idx]);

                return ((val / 2.0) - 40.0);
            }

            byte[] sendVal = new byte[2];
            Array.Copy(data, idx, sendVal, 0, 2);
            // Puts the bytes in most-significant-first order so that sendVal[0] is the high byte.
            if (Endianness == Endianness.LittleEndian)
                Array.Reverse(sendVal);

            // Rebuilds a signed 16-bit value from the 15 low bits and the sign bit, then adds 55 ×
            // 256 (14080) to move -55 C to zero. It then clears the low 4 bits and shifts right by
            // 4, leaving 1/16-degree counts above -55. For -10 C, the raw 0xF600 gives -2560, then
            // 11520, then 720, and 720/16 - 55 = -10.
            val = ((sendVal[0] & 0x7F) << 8) + sendVal[1];
            if (sendVal[0].BitTest(7))
                val -= 0x8000;
            val = (val + 14080) & -16;
            val = val >> 4;

            return (val / 16.0) - 55.0;
        }
        internal override byte[] TranslateReadingToBytes(byte[] data, double value, int index)
        {
            int val;

            if (Length == 1)
            {
                // Clamps to the span one byte can hold, where 87.5 maps to 2 × 127.5 = 255.
                if (value > 87.5) value = 87.5;
                if (value < -40.0) value = -40.0;

                val = (int)Math.Round(2 * (value + 40));
                if (val < 0) val = 0;
                if (val > 255) val = 255;

                data[index] = (byte)val;

                return data;
            }
            else
            {
                if (value > 127.9375) value = 127.9375;
                if (value < -128) value = -128;

                // Rounds to 1/16 degree above -55, then scales back to degrees × 256. For example,
                // 25.0 C gives 1280, then 16 × 1280 - 14080 = 6400 (0x1900).
                val = (int)Math.Round(16 * (value + 55));
                val = (16 * val) - 14080;
                if (val < -32768) val = -32768;
                if (val > 32767) val = 32767;

                // The pair is built low byte first and reversed for big-endian, so the decoder's
                // reordering matches.
                byte[] toSend = new byte[2] { (byte)val, (byte)(val >> 8) };
                if (Endianness == Endianness.BigEndian)
                    Array.Reverse(toSend);

                Array.Copy(toSend, 0, data, index, this.Length);

                return data;
            }
        }
    }
}
