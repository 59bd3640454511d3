/*
 * Holds shared extension helpers for the library. Times are counted in seconds from MTEPOCH and
 * packed into device clock bytes, where a high-bit flag marks how the clock word is read. Versions
 * are turned into byte fields, and ISO-8859-1 parameter strings are padded or zero-terminated. The
 * rest are small queries on ranges, units, channels, trigger types and thermocouple types. The
 * time helpers chain together: the public ToDateTime/ToBytes pair both go through ToMTTime and
 * SecondsSinceMTEpoch, so changing MTEPOCH moves every encoded time.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VelleNix
{
    
    internal static class Extensions
    {
        /// <summary>
        /// Dumps every public property of obj as "Name: value", one per line, indented by two
        /// spaces per level. A getter that throws is shown as ERROR! instead of stopping the dump,
        /// and a null value leaves the text after the colon empty.
        /// </summary>
        public static string PropertyList(this object obj, int indent)
        {
            StringBuilder sb = new StringBuilder();
            string spacer = string.Concat(Enumerable.Repeat("  ", indent));
            foreach (PropertyInfo pi in obj.GetType().GetProperties())
            {
                try
                {
                    sb.AppendLine(spacer + pi.Name + ": " + pi.GetValue(obj, null)?.ToString());
                }
                catch (Exception)
                {
                    sb.AppendLine(spacer + pi.Name + ": ERROR!");
                }
            }

            return sb.ToString();
        }

        #region Time Extensions

        /// <summary>
        /// A new UTC DateTime is built on each get, so the epoch always carries DateTimeKind.Utc.
        /// </summary>
        internal static DateTime MTEPOCH
        {
            get { return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
        }

        internal static DateTime ToMTTime(this double b)
        {
            // Seconds become 100 ns ticks (1e7 per second), truncated toward zero; e.g. 1.5 gives
            // 15,000,000 ticks. The result keeps MTEPOCH's UTC kind.
            DateTime t = MTEPOCH.AddTicks((long)(b * 1e7));
            return t;
        }

        internal static DateTime ToMTTime(this uint b)
        {
            DateTime t = ((double)b).ToMTTime();
            return t;
        }

        internal static DateTime ToMTTime(this UInt64 b)
        {
            DateTime t = ((double)b).ToMTTime();
            return t;
        }

        internal static uint ToMTInt(this DateTime b)
        {
            double s = b.SecondsSinceMTEpoch();
            // Times before the epoch are clamped to 0 rather than wrapping; any fractional second
            // is truncated by the cast.
            s = Math.Max(0, s);
            return (uint)s;
        }

        internal static UInt64 ToMTInt64(this DateTime b)
        {
            double s = b.SecondsSinceMTEpoch();
            s = Math.Max(0, s);
            return (UInt64)s;
        }

        internal static double SecondsSinceMTEpoch(this DateTime b)
        {
            // Pauses an attached debugger on an Unspecified kind, because ToUniversalTime treats
            // such a value as local time and may shift it.
            if (b.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                Debugger.Break();
            return b.ToUniversalTime().Subtract(MTEPOCH).TotalSeconds;
        }

        /// <summary>
        /// Parses a day count since 1899-12-30 into a UTC datetime.
        /// </summary>
        /// <param name="dataBytes"></param>
        internal static DateTime GetTime(string dataBytes)
        {
            // Base date for a day-count value with a fractional day; the input is expected as
            // text.
            DateTime excel = new DateTime(1899, 12, 30, 00, 00, 00, DateTimeKind.Utc);
            double value = 0;
            if (!double.TryParse(dataBytes, out value))
                return DateTimeExtensions.MinValueUTC;

            // A count that lands after the current moment is treated as missing its decimal point.
            // If there is no '.', one is inserted after the fifth character and the string is
            // parsed again, e.g. "4500012345" becomes 45000.12345 days.
            if (value > (DateTime.UtcNow - excel).TotalDays)
            {
                //If not datebytes has not been parsed into a valid datatime
                if (dataBytes.Contains("."))
                    return DateTimeExtensions.MinValueUTC;
                // Anything still in the future, or not parseable after the insert, falls back to
                // DateTimeExtensions.MinValueUTC like every other failure here.
                dataBytes = dataBytes.Insert(5, ".");
                if (double.TryParse(dataBytes, out value))
                {
                    if (value > (DateTime.UtcNow - excel).TotalDays)
                        return DateTimeExtensions.MinValueUTC;
                }
                else
                    return DateTimeExtensions.MinValueUTC;
            }
            return (excel.AddDays(value));
        }

        internal static DateTime ToDateTime(this byte[] b, bool isClockUTC, Endianness endianness, Configuration.RealTimeClockType type)
        {
            return b.ToDateTime(isClockUTC, endianness, type, 1, 4);
        }

        /// <summary>
        /// Decodes a 4- or 8-byte counter of seconds × multiplier since MTEPOCH. This modifies b in
        /// place: a flag bit may be cleared and big-endian input is reversed.
        /// </summary>
        internal static DateTime ToDateTime(this byte[] b, bool isClockUTC, Endianness endianness, Configuration.RealTimeClockType type, int multiplier, int bytes = 4)
        {
            bool clockBitIsUTC = false;
            // With a non-UTC clock, bit 7 of the most significant byte is a flag and not part of
            // the count, so it is read and then masked off. b[0] holds it for big-endian and b[3]
            // for little-endian.
            if (!isClockUTC)
            {
                if (endianness == Endianness.BigEndian)
                {
                    clockBitIsUTC = !b[0].BitTest(7);
                    b[0] &= 0x7F;
                }
                else
                {
                    clockBitIsUTC = !b[3].BitTest(7);
                    b[3] &= 0x7F;
                }
                //Inverse runs in local time for some reason
                if (type == Configuration.RealTimeClockType.StartSynchronousInverse) clockBitIsUTC = false;
            }

            if (endianness == Endianness.BigEndian)
                Array.Reverse(b);

            // The division restores seconds, e.g. raw 5000 with multiplier 1000 is 5 s after
            // MTEPOCH.
            DateTime dateTime = (((double)(bytes == 8 ? BitConverter.ToUInt64(b, 0) : BitConverter.ToUInt32(b, 0)) / multiplier).ToMTTime());

            // When the flag is clear, the decoded value is taken as local time and converted to
            // UTC; otherwise it keeps MTEPOCH's UTC kind.
            if (clockBitIsUTC)
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local).ToUniversalTime();

            return dateTime;
        }

        internal static byte[] ToBytes(this DateTime b, bool isClockUTC, Endianness endianness)
        {
            return b.ToBytes(isClockUTC, endianness, 1, 4);
        }

        /// <summary>
        /// Inverse of ToDateTime for the same isClockUTC, endianness, multiplier and byte count.
        /// </summary>
        internal static byte[] ToBytes(this DateTime b, bool isClockUTC, Endianness endianness, int multiplier, int bytes = 4)
        {
            if (b.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                Debugger.Break();

            // Seconds times multiplier are written in 4 or 8 bytes in BitConverter's machine
            // order, reversed for big-endian.
            if (isClockUTC)
            {
                double value = b.SecondsSinceMTEpoch();
                value *= multiplier;
                byte[] utc = bytes == 8 ? BitConverter.GetBytes((ulong)value) : BitConverter.GetBytes((uint)value);
                if (endianness == Endianness.BigEndian)
                    Array.Reverse(utc);
                return utc;
            }
            else
            {
                // The non-UTC path always writes 4 bytes of whole seconds, ignoring multiplier and
                // bytes. It then sets the flag bit, which ToDateTime reads back as "no
                // local-to-UTC conversion".
                byte[] rtc = BitConverter.GetBytes((uint)b.SecondsSinceMTEpoch());
                if (endianness == Endianness.BigEndian)
                {
                    Array.Reverse(rtc);
                    rtc[0] |= 0x80;
                }
                else
                {
                    rtc[3] |= 0x80;
                }
                return rtc;
            }
        }

        #endregion Time Extensions

        #region Version Extensions

        /// <summary>
        /// Converts a byte array to a version object.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <param name="endianness"></param>
        /// <returns></returns>
        internal static Version ToVersion(this byte[] bytes, int offset, int count, Endianness endianness)
        {
            if (count == 0)
                return new Version(0, 0);
            // For little-endian the bytes are reversed so that the first entry is always Major.
            // Only the first four bytes are used, and missing parts stay 0; e.g. big-endian {1, 2}
            // gives 1.2.0.0.
            byte[] value = bytes.Skip(offset).Take(count).ToArray();
            if (endianness == Endianness.LittleEndian)
                Array.Reverse(value);

            byte[] versionBytes = new byte[4];
            for (int i = 0; i < Math.Min(count, versionBytes.Length); i++)
                versionBytes[i] = value[i];

            return new Version(versionBytes[0], versionBytes[1], versionBytes[2], versionBytes[3]);
        }

        /// <summary>
        /// Converts a version object to a byte array.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="byteCount"></param>
        /// <param name="endianness"></param>
        /// <returns></returns>
        internal static byte[] ToBytes(this Version v, int byteCount, Endianness endianness)
        {
            if (byteCount == 0)
                return new byte[0];
            // Fields past the fourth byte stay zero; each part is truncated to one byte by the
            // cast.
            byte[] value = new byte[byteCount];

            value[0] = (byte)v.Major;
            if (byteCount > 1)
                value[1] = (byte)v.Minor;
            if (byteCount > 2)
                value[2] = (byte)v.Build;
            if (byteCount > 3)
                value[3] = (byte)v.Revision;

            // Reversing for little-endian mirrors ToVersion, so the two round-trip for the same
            // byteCount and endianness.
            if (endianness == Endianness.LittleEndian)
                Array.Reverse(value);

            return value;
        }

        #endregion Version Extensions

        #region Parameter Extensions
        internal static void CopyTo(this byte[] bytes, BitArray bitArray)
        {
            // Copies bits up to the shorter of the two lengths; bits of bitArray beyond the bytes'
            // 8 × length are left as they were.
            for (int i = 0; i < Math.Min(bitArray.Length, bytes.Length * 8); i++)
                bitArray[i] = bytes.BitTest(i);
        }
        #endregion

        #region String Extensions

        /// <summary>
        /// ISO-8859-1 maps each character to one byte, so string length equals byte count in the
        /// helpers below.
        /// </summary>
        static Encoding encoding = Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// Translates the DownloadParameter value to a byte array.
        /// </summary>
        /// <returns></returns>
        public static byte[] ToParameterBytes(this string s, int value, bool padWithFF)
        {
            // Strings longer than the field are cut to value characters and encoded without a
            // terminator, as are strings that fit exactly.
            if (s.Length > value)
                s = s.Substring(0, value);

            else if (s.Length < value)
            {
                // The zero-filled array leaves the byte right after the text at 0, which serves as
                // the terminator GetParameterString stops at.
                byte[] targetLength = new byte[value];
                Array.Copy(encoding.GetBytes(s), targetLength, s.Length);

                if (padWithFF)
                {
                    if (targetLength.Length > (s.Length + 1))
                    {
                        // Padding starts one past the text so that terminator survives, e.g. "AB"
                        // into 5 bytes gives 41 42 00 AA AA.
                        for (int i = s.Length + 1; i < value; i++)
                        {
                            targetLength[i] = 0xAA;
                        }
                    }
                }

                return targetLength;
            }

            return encoding.GetBytes(s);
        }

        public static string GetParameterString(this byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var value in bytes)
            {
                // Reading ends at the first zero, so any padding after the terminator is never
                // decoded.
                if (value == 0)
                    break;
                sb.Append(encoding.GetString(new[] { value }));
            }

            return sb.ToString();
        }

        #endregion

        #region Range extensions
        /// <summary>
        /// Extends an existing Range object by a percent
        /// </summary>
        /// <param name="range"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public static MTCommon.Range ExtendByPercent(this MTCommon.Range range, Int32 percent)
        {
            // Half the percentage goes on each side; e.g. if ValRange is 10, 20 percent gives 1,
            // so each end moves out by 1.
            var diff = range.ValRange * (percent / 100D) / 2;
            return range.ExtendByAmount(diff);
        }

        /// <summary>
        /// Extends an existing Range object by an amount.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static MTCommon.Range ExtendByAmount(this MTCommon.Range range, Double amount)
        {
            // A negative amount narrows the range instead.
            return new MTCommon.Range(range.Minimum - amount, range.Maximum + amount);
        }

        #endregion

        #region Unit/Channel extensions

        /// <summary>
        /// Determines whether this unit type supports engineering units.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        internal static bool SupportsEngineeringUnits(this Unit unit)
        {
            // Only Voltage, Current and Pulses units report support.
            switch (unit.Type)
            {
                case UnitType.Voltage:
                case UnitType.Current:
                case UnitType.Pulses:
                    return true;

                default:
                    return false;
            }
        }
        #endregion

        internal static string ToUtcString(this TimeSpan timeSpan)
        {
            char sign = timeSpan < TimeSpan.Zero ? '-' : '+';
            // The hh\:mm custom format drops the sign of a negative span, so it is prefixed by
            // hand; e.g. -5 hours gives "UTC-05:00".
            return $"UTC{sign}{timeSpan.ToString(@"hh\:mm")}";
        }

        internal static bool IsNumeric(this Object obj)
        {
            // True only for the boxed built-in numeric types; null, char, bool and numeric strings
            // give false.
            if (obj is SByte
                || obj is Byte
                || obj is Int16
                || obj is UInt16
                || obj is Int32
                || obj is UInt32
                || obj is Int64
                || obj is UInt64
                || obj is Single
                || obj is Double
                || obj is Decimal)
                return true;
            return false;
        }

        internal static object[] GetChannelUnitConversionArguments(this Unit unit, Unit channelUnit, Channel channel)
        {
            // Any unit and channel-unit pair not matched below gets this empty argument list.
            object[] conversionArguments = new object[0];

            switch (unit.Type)
            {
                case UnitType.Temperature:
                    {
                        if (channelUnit.Type == UnitType.TCVoltage)
                        {
                            // Thermocouple Channel .
                            conversionArguments = new object[]
                            {
                                TemperatureConversionMethod.ThermocoupleVoltage
                            };
                        }
                        else if (channelUnit.Type == UnitType.TemperatureResistance)
                        {
                            // Thermistor channels pass four arguments: the method at index 0 and
                            // the Steinhart-Hart coefficients copied from index 1.
                            if (channel.HasThermistor)
                            {
                                conversionArguments = new object[4];
                                conversionArguments[0] = TemperatureConversionMethod.ThermistorResistance;
                                (channel as IThermistorResistanceChannel).SteinhartHartCoefficients.CopyTo(conversionArguments, 1);
                            }
                            else
                            {
                                conversionArguments = new object[]
                                {
                                    TemperatureConversionMethod.RtdResistance
                                };
                            }
                        }
                        break;
                    }
                case UnitType.TemperatureResistance:
                    {
                        // The reverse direction mirrors the Temperature case, with resistance
                        // conversion methods instead of temperature ones.
                        if (channelUnit.Type == UnitType.Temperature)
                        {
                            if (channel.HasThermistor)
                            {
                                conversionArguments = new object[4];
                                conversionArguments[0] = ResistanceConversionMethod.Thermistor;
                                (channel as IThermistorResistanceChannel).SteinhartHartCoefficients.CopyTo(conversionArguments, 1);
                            }
                            else
                            {
                                conversionArguments = new object[]
                                {
                                    ResistanceConversionMethod.Rtd
                                };
                            }
                        }
                        break;
                    }
            }
            return conversionArguments;
        }

        internal static int GetPrecision(this Double val)
        {
            // Integers and zero have no decimal digits, so the loop is skipped.
            if (val == 0 || val % 1 == 0) return 0;
            // The fractional part is multiplied by 10, 100, and so on until it becomes whole.
            // Casting to decimal keeps at most 15 significant digits, which hides binary noise;
            // e.g. 2.25 stops at 100 × 0.25 = 25, giving 2.
            int precision = 0;
            while ((((decimal)(val - Math.Floor(val))) * ((decimal)Math.Pow(10, precision))) != Math.Round(((decimal)(val - Math.Floor(val))) * ((decimal)Math.Pow(10, precision)))) precision++;
            if (precision < 0) precision = 0;
            // The result is capped at 15 digits.
            if (precision > 15) precision = 15;
            return precision;
        }

        internal static bool IsEngineeringUnitEnabled(this Device device, int channelIndex)
        {
            var ch = device.Channels[channelIndex];
            bool enabled;
            // Devices with per-channel engineering units ask the channel itself, and only
            // MultiModeChannel can report enabled. Other devices need the channel's support, the
            // device-wide status and an assigned unit all at once.
            if (device.Features.HasChannelIndependentEngineeringUnits)
            {
                var multi = ch as MultiModeChannel;
                enabled = multi is null ? false : multi.IsEngineeringUnitEnabled;
            }
            else enabled = ch.HasEngineeringUnits && device.EngineeringUnitStatus.Enabled && !(ch.EngineeringUnit is null);
            return enabled;
        }

        internal static double ToDoubleExact(this float value)
        {
            // Widening a float exposes binary noise, e.g. 0.1f becomes 0.100000001490116; rounding
            // to 7 decimals gives 0.1.
            return Math.Round(value, 7);
        }

        internal static bool IsTimestampTriggeringEnabled(this TriggerStatus t, Device.DeviceTriggerType type)
        {
            // BoardR counts when either threshold trigger is on, and ShockR3 when any axis trigger
            // is on; every other type gives false.
            switch (type)
            {
                case Device.DeviceTriggerType.BoardR:
                    if (t.IsHighTriggerEnabled || t.IsLowTriggerEnabled)
                        return true;
                    else
                        return false;
                case Device.DeviceTriggerType.ShockR3:
                    if (t.IsXAxisTriggerEnabled || t.IsYAxisTriggerEnabled || t.IsZAxisTriggerEnabled)
                        return true;
                    else
                        return false;
            }
            return false;
        }

        internal static bool DisplaysTriggerCount(this Device.DeviceTriggerType type)
        {
            // The two types that use timestamp triggering above are the ones that hide the trigger
            // count.
            switch (type)
            {
                case Device.DeviceTriggerType.BoardR:
                case Device.DeviceTriggerType.ShockR3:
                    return false;
                default:
                    return true;
            }
        }

        internal static bool IsShock(this Device.DeviceTriggerType type)
        {
            switch (type)
            {
                case Device.DeviceTriggerType.TSR101:
                case Device.DeviceTriggerType.ShockR3:
                    return true;
                default:
                    return false;
            }
        }

        internal static bool IsTemperature(this ThermocoupleTypes thermocoupleType)
        {
            // Every thermocouple type except Millivolts reads as a temperature.
            switch (thermocoupleType)
            {
                case ThermocoupleTypes.Millivolts:
                    return false;
                default:
                    return true;
            }
        }
    }
}
