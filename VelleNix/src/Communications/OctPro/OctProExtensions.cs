/*
 * Extension helpers that turn raw device byte buffers into timestamps, serial numbers, ASCII text
 * and ambient temperatures, and back again where a reverse form exists. They also sort ChannelMode
 * values into sensor families and map them to thermocouple types, localization resource keys and
 * thermistor coefficients. Every buffer reader takes an explicit offset and reads fixed-width
 * fields with BitConverter, so results follow the host byte order. The three timestamp helpers
 * share one epoch field.
 */
using System;
using System.Linq;
using System.Text;
using VelleNix.Configuration;

namespace VelleNix.Communications.OctPro {
    internal static class OctProExtensions {
        /// <summary>
        /// The Unix epoch in UTC, used as the zero point for every timestamp conversion here.
        /// </summary>
        private static readonly DateTime EpochDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Reads an unsigned 64-bit count at the offset and multiplies it by 10 to get ticks. Each
        /// stored unit is therefore one microsecond, since a tick is 100 ns.
        /// </summary>
        internal static DateTime ToDateTimeFromLinuxEpoch(this byte[] b, int offset) {
            UInt64 milliSec = BitConverter.ToUInt64(b, offset) * 10;

            long ticks = EpochDateTime.Ticks + (long)milliSec;
            // Casting to ulong also catches a sum that wrapped negative. Any value at or past
            // DateTime.MaxValue is logged and replaced by zero, so the method returns the epoch
            // rather than throwing.
            if ((ulong)ticks >= (ulong)DateTime.MaxValue.Ticks) {
                DebugOut.WriteLine("Datetime error", "Value passed in: " + milliSec.ToString());
                milliSec = 0;
            }
            return EpochDateTime.AddTicks((long)milliSec);
        }

        /// <summary>
        /// Reverse of ToDateTimeFromLinuxEpoch: ticks since the epoch divided by 10, packed as 8
        /// bytes. DateTime subtraction ignores Kind, so a local time is encoded as if it were UTC.
        /// </summary>
        internal static byte[] ToBytesLinuxEpoch(this DateTime date) => BitConverter.GetBytes((UInt64)((date - EpochDateTime).Ticks / 10));

        /// <summary>
        /// Unlike the tick-based reader, this one treats the field as signed 64-bit milliseconds.
        /// For example, 1000 gives 1970-01-01 00:00:01.
        /// </summary>
        internal static DateTime ToFileDateTimeFromLinuxEpoch(this byte[] b, int offset, bool keepUTC) {
            long ms = BitConverter.ToInt64(b, offset);
            DateTime into = EpochDateTime.AddMilliseconds(ms);
            // SpecifyKind only relabels the value as Local; the clock value itself is not shifted
            // from UTC.
            if (!keepUTC) { into = DateTime.SpecifyKind(into, DateTimeKind.Local); }
            return into;
        }

        /// <summary>
        /// The top byte of a 32-bit value holds a letter prefix, and anything that is not a letter
        /// becomes 'A'. Because &gt;&gt; binds tighter than &amp;, the mask is int.MaxValue
        /// &gt;&gt; 7 = 0xFFFFFF, which keeps the low 24 bits, padded to at least five digits.
        /// Example on a little-endian host: bytes 39 30 00 42 give 0x42003039, which becomes
        /// "B12345".
        /// </summary>
        internal static string ToOctProSerialNumber(this byte[] b, int offset) {
            UInt32 cnv = BitConverter.ToUInt32(b, offset);
            char ch = (char)(cnv >> 24);
            if (!Char.IsLetter(ch)) {
                ch = 'A';
            }

            return ch.ToString() + (cnv & int.MaxValue >> 7).ToString("00000");
        }

        /// <summary>
        /// Returns four zero bytes when the input is blank or the text after the first character is
        /// not a uint. Otherwise the number is packed and byte 3 is overwritten with the low byte
        /// of the first character. So "B12345" gives 39 30 00 42, but any digits above 24 bits are
        /// lost.
        /// </summary>
        internal static byte[] OctProSerialNumberToBytes(this string s) {
            byte[] output = new byte[4];
            if (string.IsNullOrWhiteSpace(s)) { return output; }
            char ch = s[0];
            UInt32 cnv;
            if (!uint.TryParse(s.Substring(1), out cnv)) { return output; }
            output = BitConverter.GetBytes(cnv);
            output[3] = (byte)ch;
            return output;
        }

        internal static string ToASCIIString(this byte[] b, int offset, int terminatedLength) {
            // Stops at the first zero byte or after terminatedLength bytes, whichever comes first.
            // The index n counts from the offset, not from the start of the buffer.
            byte[] bytes = b.Skip(offset).TakeWhile((c, n) => c != 0 && n < terminatedLength).ToArray();
            return Encoding.ASCII.GetString(bytes);
        }

        internal static byte[] ToNullTerminatedBytes(this string str, int length) {
            // Pads with NUL characters and then truncates to exactly length. A string of length
            // characters or longer therefore carries no terminator. A null string throws.
            string bounded = str.PadRight(length, (char)0).Substring(0, length);
            // Each char is cast to a byte, keeping only its low 8 bits.
            return bounded.Select(o => ((byte)o)).ToArray();
        }

        internal static float ToMCP9808AmbientTemperatureCelsius(this byte[] b, int offset) {
            // Little-endian pair: the low byte is at offset and the high byte at offset+1.
            byte upper = b[offset + 1], lower = b[offset];
            // Only bits 0–4 of the upper byte are kept; bit 4 is the sign and the top three bits
            // are discarded.
            byte tupper = (byte)(upper & 0x1F);
            // The 13-bit reading in sixteenths of a degree. Example: upper 0x01 and lower 0x90
            // give 16 + 9 = 25.0.
            float result = (tupper << 4) + (float)lower / 16;
            // Two's complement fix for the 13-bit value: 2^13/16 = 512. Example: upper 0x1F and
            // lower 0xF0 give 511 - 512 = -1.0.
            if ((tupper & 0x10) == 0x10) { result -= 512; }
            return result;
        }

        internal static float ToADT7410AmbientTemperatureCelsius(this byte[] b, int offset) {
            // Signed 16-bit value in 1/128 °C. Example: 0x0C80 = 3200 gives 25.0.
            return BitConverter.ToInt16(b, offset) / (float)128;
        }

        internal static bool IsThermocoupleType(this ChannelMode c) {
            switch (c) {
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeT:
                case ChannelMode.TCTypeC:
                    return true;
            }
            return false;
        }

        internal static bool IsThermistor(this ChannelMode c) {
            switch (c) {
                case ChannelMode.NTC12252:
                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    return true;
            }
            return false;
        }

        internal static bool IsRtd(this ChannelMode c) {
            switch (c) {
                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                    return true;
            }
            return false;
        }

        internal static ThermocoupleTypes ToThermocoupleType(this ChannelMode c) {
            switch (c) {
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
                    // Every mode that is not a thermocouple maps to None instead of throwing.
                    return ThermocoupleTypes.None;
            }
        }

        internal static string ToDescriptionLocalizationResource(this ChannelMode c) {
            switch (c) {
                case ChannelMode.Current20mA:
                    return "RFOctPro_Mode_Current";

                case ChannelMode.NTC12252:
                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    return "RFOctPro_Mode_Thermistor";

                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                case ChannelMode.PT5002:
                case ChannelMode.PT5003:
                case ChannelMode.PT5004:
                case ChannelMode.PT10002:
                case ChannelMode.PT10003:
                case ChannelMode.PT10004:
                    return "RFOctPro_Mode_RTD";

                case ChannelMode.Pulse:
                    return "RFOctPro_Mode_TransitionCount";

                case ChannelMode.Frequency:
                    return "RFOctPro_Mode_Frequency";

                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeT:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeC:
                    return "RFOctPro_Mode_Thermocouple";

                case ChannelMode.Voltage100mV:
                case ChannelMode.Voltage10V:
                case ChannelMode.Voltage50mV:
                case ChannelMode.Voltage1V:
                case ChannelMode.Voltage5V:
                case ChannelMode.Voltage20V:
                case ChannelMode.Voltage35V:
                    return "RFOctPro_Mode_Voltage";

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
                    return "RFOctPro_Mode_StrainGause";
            }
            // Any mode not listed above, for example a new enum member, falls back to this literal
            // instead of a resource key.
            return "LOCALIZE ME";
        }

        internal static double[] GetThermistorCoefficients(this ChannelMode c) {
            // A fresh array on each call, so callers may change it freely. NTC210K and NTC4 share
            // one set of values.
            double[] result = new double[3];
            switch (c) {
                case ChannelMode.NTC12252:
                    result[0] = 0.001468;
                    result[1] = 0.0002383;
                    result[2] = 0.0000001007;
                    break;

                case ChannelMode.NTC210K:
                case ChannelMode.NTC4:
                    result[0] = 0.001032;
                    result[1] = 0.0002387;
                    result[2] = 0.000000158;
                    break;

                default:
                    // Only the three thermistor modes are accepted; every other mode throws.
                    throw new ArgumentOutOfRangeException(nameof(c));
            }
            return result;
        }
    }
}
