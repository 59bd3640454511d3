/*
 * Extension methods that turn raw device buffers into timestamps, serial-number strings, ASCII
 * text and sensor temperatures, and turn timestamps, serial numbers and strings back into bytes.
 * The timestamp readers and writer all measure from the shared LinuxEpoch: device timestamps count
 * microseconds, file timestamps count milliseconds. Multi-byte fields go through BitConverter, so
 * they use the host's byte order. The ChannelMode helpers sort modes into thermocouple, thermistor
 * and RTD groups, and map a mode to a thermocouple type, a localization resource name or a set of
 * thermistor coefficients.
 */
using VelleNix.Configuration;
using System;
using System.Linq;
using System.Text;

namespace VelleNix.Communications.OctPro
{
    internal static class OctProExtensions
    {
        /// <summary>
        /// The 1970-01-01 UTC reference used by every timestamp conversion here; because its Kind
        /// is Utc, results built with AddTicks or AddMilliseconds are also Utc.
        /// </summary>
        private static readonly DateTime LinuxEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns UTC Date and Time from given byte array
        /// </summary>
        /// <param name="bytes">byte array</param>
        /// <param name="offset">starting index</param>
        /// <returns>DateTime</returns>
        internal static DateTime ToDateTimeFromLinuxEpoch(this byte[] bytes, int offset)
        {
            // get 64 bit valuetime (milliseconds)
            ulong valueTime = (BitConverter.ToUInt64(bytes, offset) * 10);
            // Each unit becomes 10 ticks, one microsecond, as ToBytesLinuxEpoch writes it. For
            // example, 5000 becomes 50000 ticks, which is 5 ms.
            long totalTime = LinuxEpoch.Ticks + (long)valueTime;

            // A unit count large enough to pass DateTime.MaxValue, or to turn negative when the
            // ulong is cast to long, would make AddTicks throw ArgumentOutOfRangeException; this
            // check catches both cases first.
            if (totalTime >= DateTime.MaxValue.Ticks || totalTime < 0)
            {
                DebugOut.WriteLine("ToDateTimeFromLinuxEpoch", "Overflow in datetime conversion: " + valueTime.ToString());
                // With zero ticks the method returns the epoch itself instead of throwing.
                valueTime = 0;
            }
            return LinuxEpoch.AddTicks((long)valueTime); ;
        }

        internal static byte[] ToBytesLinuxEpoch(this DateTime value)
        {
            // Subtracting DateTimes compares raw ticks without looking at Kind. Dividing by 10
            // gives whole microseconds and drops any remaining ticks, so 5 ms after the epoch
            // (50000 ticks) is written as 5000. The result is eight bytes that
            // ToDateTimeFromLinuxEpoch reads back.
            return BitConverter.GetBytes((ulong)((value - LinuxEpoch).Ticks / 10));
        }

        /// <summary>
        /// File timestamps are signed milliseconds, so a value of 1000 becomes 1970-01-01 00:00:01.
        /// When isUTC is false, that same clock reading is only relabelled as Local and not shifted
        /// by any offset.
        /// </summary>
        internal static DateTime ToFileDateTimeFromLinuxEpoch(this byte[] bytes, int offset, bool isUTC)
        {
            long value = BitConverter.ToInt64(bytes, offset);
            var dt = LinuxEpoch.AddMilliseconds(value);
            return isUTC ? dt : DateTime.SpecifyKind(dt, DateTimeKind.Local);
        }

        /// <summary>
        /// Returns serial number from given byte array
        /// </summary>
        /// <param name="bytes">byte array</param>
        /// <param name="offset">starting index</param>
        /// <returns>string</returns>
        internal static string ToOctProSerialNumber(this byte[] bytes, int offset)
        {
            // The top byte of the 32-bit value is a character prefix and the low 24 bits are the
            // number. For example, 0x41003039 gives prefix 'A' and suffix 12345, so "A12345". The
            // suffix has no zero padding. A top byte that is not a letter is replaced by 'A'.
            var serialNumber = BitConverter.ToUInt32(bytes, offset);
            var serialPrefix = (char)(serialNumber >> 24);
            if (!Char.IsLetter(serialPrefix))
                serialPrefix = 'A';
            var serialSuffix = (serialNumber & 0x00FFFFFF).ToString(Localization.USCulture);
            return serialPrefix + serialSuffix;
        }
        internal static byte[] OctProSerialNumberToBytes(this string sn)
        {
            var toRet = new byte[4];
            // A blank string, or a suffix that is not a valid UInt32, gives four zero bytes
            // instead of throwing.
            if (String.IsNullOrWhiteSpace(sn))
                return toRet;

            var prefix = sn[0];
            uint suffix;
            if (!UInt32.TryParse(sn.Substring(1), out suffix))
                return toRet;
            // The suffix bytes come out in the same order ToUInt32 reads them. Byte 3 is then
            // overwritten by the prefix, so any suffix bits above 24 are lost. For example,
            // "A12345" gives 39 30 00 00, and then byte 3 becomes 0x41.
            toRet = BitConverter.GetBytes(suffix);
            toRet[3] = (byte)prefix;
            return toRet;
        }

        /// <summary>
        /// Convert byte array to ASCII string
        /// </summary>
        /// <param name="bytes">source byte array</param>
        /// <param name="offset">starting index</param>
        /// <param name="length">length</param>
        /// <returns>string</returns>
        internal static string ToASCIIString(this byte[] bytes, int offset, int length)
        {
            // The index i counts from offset, so reading stops at the first zero byte or after
            // length bytes, whichever comes first. For example, length 8 over "AB\0..." gives
            // "AB". An offset past the end gives an empty string. Encoding.ASCII decodes bytes
            // above 0x7F as '?'.
            var toRet = bytes
                        .Skip(offset)
                        .TakeWhile((b, i) => b != 0 && i < length)
                        .ToArray();
            return Encoding.ASCII.GetString(toRet);
        }

        /// <summary>
        /// Convert string to null terminated byte array
        /// </summary>
        /// <param name="text">source string</param>
        /// <param name="length">length</param>
        /// <returns>byte[]</returns>
        internal static byte[] ToNullTerminatedBytes(this string text, int length)
        {
            // Padding and then cutting gives exactly length bytes. A text of length characters or
            // more keeps no zero terminator: "abc" with length 3 gives three bytes. Each char is
            // cast to a byte, which keeps only its low 8 bits.
            return text
            .PadRight(length, '\0') //pad right with null terminator
            .Substring(0, length) // trim
            .Select(c => (byte)c) // convert to bytes
            .ToArray();
        }

        /// <summary>
        /// Convert byte array to float temperature
        /// </summary>
        /// <param name="bytes">source byte array</param>
        /// <param name="offset">starting index</param>
        /// <returns>float</returns>
        internal static float ToMCP9808AmbientTemperatureCelsius(this byte[] bytes, int offset)
        {
            byte lsb = bytes[offset];
            byte msb = bytes[offset + 1];
            // The mask keeps the sign bit (bit 4) and the four high temperature bits; the low byte
            // comes first in the buffer.
            msb &= 0x1F;               // Clear flag bits
            // The sign bit counts here as 256, so subtracting 512 below gives the two's-complement
            // value. For example, msb 0x01 and lsb 0x90 give 16 + 9 = 25.0; msb 0x1F and lsb 0xF0
            // give 496 + 15 - 512 = -1.0.
            float result = ( msb << 4) + lsb / 16.0F;
            if ((msb & 0x10) == 0x10)       // TA < 0 if UpperByte.4 = 1
                result -= 512;
            return result;
        }

        /// <summary>
        /// Convert byte array to float
        /// </summary>
        /// <param name="bytes">source byte array</param>
        /// <param name="offset">starting index</param>
        /// <returns>float</returns>
        internal static float ToADT7410AmbientTemperatureCelsius(this byte[] bytes, int offset)
        {
            // A signed 16-bit reading in units of 1/128 degree, so 3200 gives 25.0 and negative
            // raw values give negative temperatures.
            return BitConverter.ToInt16(bytes, offset) / 128.0f;
        }



        internal static bool IsThermocoupleType(this ChannelMode mode)
        {
            switch (mode)
            {
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeT:
                    return true;
            }
            // TCTypeC is the ninth thermocouple mode, so this returns true for the same set that
            // ToThermocoupleType maps to a type other than None.
            return mode == ChannelMode.TCTypeC;
        }

        /// <summary>
        /// These are the same three modes for which GetThermistorCoefficients returns values
        /// instead of throwing.
        /// </summary>
        internal static bool IsThermistor(this ChannelMode mode)
        {
            switch (mode)
            {
                case ChannelMode.NTC12252:
                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the three PT100x modes count here; the PT500x and PT1000x modes return false,
        /// although ToDescriptionLocalizationResource groups them with the RTDs.
        /// </summary>
        internal static bool IsRtd(this ChannelMode mode)
        {
            switch (mode)
            {
                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Convert ChannelMode to ThermocoupleTyoe
        /// </summary>
        /// <param name="mode">ChannelMode</param>
        /// <returns>ThermocoupleTypes</returns>
        internal static ThermocoupleTypes ToThermocoupleType(this ChannelMode mode)
        {
            // Any mode that is not one of the nine thermocouple modes maps to None.
            switch (mode)
            {
                case ChannelMode.TCTypeB:
                    return ThermocoupleTypes.B;
                case ChannelMode.TCTypeE:
                    return ThermocoupleTypes.E;
                case ChannelMode.TCTypeJ:
                    return ThermocoupleTypes.J;
                case ChannelMode.TCTypeK:
                    return ThermocoupleTypes.K;
                case ChannelMode.TCTypeN:
                    return ThermocoupleTypes.N;
                case ChannelMode.TCTypeR:
                    return ThermocoupleTypes.R;
                case ChannelMode.TCTypeS:
                    return ThermocoupleTypes.S;
                case ChannelMode.TCTypeT:
                    return ThermocoupleTypes.T;
                case ChannelMode.TCTypeC:
                    return ThermocoupleTypes.C;
                default:
                    return ThermocoupleTypes.None;
            }
        }

        /// <summary>
        /// Convert ChannelMode to localization string resource name
        /// </summary>
        /// <param name="mode">ChannelMode</param>
        /// <returns>string</returns>
        internal static string ToDescriptionLocalizationResource(this ChannelMode mode)
        {
            switch (mode)
            {
                case ChannelMode.Current20mA:
                    return "DescriptionCurrent";

                case ChannelMode.NTC12252:
                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    return "DescriptionThermistor";

                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                case ChannelMode.PT5002:
                case ChannelMode.PT5003:
                case ChannelMode.PT5004:
                case ChannelMode.PT10002:
                case ChannelMode.PT10003:
                case ChannelMode.PT10004:
                    return "DescriptionRtd";

                case ChannelMode.Pulse:
                    return "DescriptionPulse";

                case ChannelMode.Frequency:
                    return "DescriptionFrequency";

                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeT:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeC:
                    return "DescriptionThermocouple";

                case ChannelMode.Voltage50mV:
                case ChannelMode.Voltage100mV:
                case ChannelMode.Voltage1V:
                case ChannelMode.Voltage5V:
                case ChannelMode.Voltage10V:
                case ChannelMode.Voltage20V:
                case ChannelMode.Voltage35V:
                    return "DescriptionVoltage";

                case ChannelMode.Strain120Ohm3V6:
                case ChannelMode.Strain120Ohm5V:
                case ChannelMode.Strain350Ohm2V5:
                case ChannelMode.Strain350Ohm3V6:
                case ChannelMode.Strain350Ohm5V:
                case ChannelMode.Strain350Ohm10V:
                case ChannelMode.Strain1000Ohm2V5:
                case ChannelMode.Strain1000Ohm3V6:
                case ChannelMode.Strain1000Ohm5V:
                case ChannelMode.Strain1000Ohm10V:
                    return "DescriptionStrain";
            }
            // Any mode not listed above, including values outside the enum, falls back to the
            // unused description.
            return "DescriptionUnused";
        }

        /// <summary>
        /// Returns a fresh three-element array; NTC210K and NTC4 share the same coefficients.
        /// </summary>
        internal static double[] GetThermistorCoefficients(this ChannelMode mode)
        {
            var coeffs = new double[3];
            switch (mode)
            {
                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    coeffs[0] = 1.032e-3;
                    coeffs[1] = 2.387e-4;
                    coeffs[2] = 1.58e-7;
                    break;
                case ChannelMode.NTC12252:
                    coeffs[0] = 1.468e-3;
                    coeffs[1] = 2.383e-4;
                    coeffs[2] = 1.007e-7;
                    break;
                default:
                    // Modes other than the three thermistors throw, so callers check IsThermistor
                    // before calling this.
                    throw new NotImplementedException();
            }
            return coeffs;
        }
    }
}
