/*
 * Extension helpers that convert between device byte layouts and .NET values. They cover
 * timestamps counted in seconds from a fixed UTC epoch, with an optional resolution divisor and a
 * local-time flag bit, along with version numbers, fixed-length Windows-1252 strings padded with
 * 0xAA, and bit arrays. The time members chain together: ToDateTime and ToMTInt go through
 * ToMTTime and SecondsSinceMTEpoch, so all of them depend on MTEPOCH. The remaining members answer
 * small questions about units, channels and trigger types, build unit-conversion argument arrays,
 * widen ranges, count decimal places and dump an object's public properties for diagnostics.
 */
using VelleNix.Channels;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using VelleNix.Configuration;

namespace VelleNix
{
    internal static class Extensions
    {
        public static string PropertyList(this object obj, int indent)
        {
            // Reflects the runtime type's public properties and writes one "Name ==> value" line
            // each, indented three spaces per indent level.
            PropertyInfo[] properties = obj.GetType().GetProperties();
            StringBuilder sb = new StringBuilder();
            string indt = string.Concat(Enumerable.Repeat("   ", indent));

            foreach (var p in properties)
            {
                try
                {
                    sb.AppendLine($"{indt}{p.Name} ==> {p.GetValue(obj, null)}");
                }
                catch (Exception)
                {
                    // A getter that throws, or an indexed property read with no index, is reported
                    // as not accessible instead of aborting the whole dump.
                    sb.AppendLine($"{indt}{p.Name} ==> Not accessible");
                    continue;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Single-byte encoding, so each character maps to exactly one byte; ToParameterBytes
        /// relies on this when it copies value.Length bytes.
        /// </summary>
        private static readonly Encoding encoding = Encoding.GetEncoding("Windows-1252");

        internal static DateTime MTEPOCH
        {
            get
            {
                // Every device timestamp in this file counts seconds from this UTC instant.
                return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
        }

        internal static DateTime ToMTTime(this double sysSeconds)
        {
            // Fractional seconds are kept to tick precision; the result carries the epoch's UTC
            // kind.
            return MTEPOCH.AddTicks((long)(sysSeconds * TimeSpan.TicksPerSecond));
        }

        internal static DateTime ToMTTime(this uint sysSeconds)
        {
            return ((double)sysSeconds).ToMTTime();
        }

        internal static DateTime ToMTTime(this ulong sysSeconds)
        {
            return ((double)sysSeconds).ToMTTime();
        }

        internal static uint ToMTInt(this DateTime time)
        {
            double result = time.SecondsSinceMTEpoch();
            // Times before the epoch are clamped to 0, and the cast drops fractional seconds.
            result = Math.Max(0, result);

            return (uint)result;
        }

        internal static ulong ToMTInt64(this DateTime time)
        {
            double result = time.SecondsSinceMTEpoch();
            result = Math.Max(0, result);

            return (ulong)result;
        }

        internal static double SecondsSinceMTEpoch(this DateTime time)
        {
            // An Unspecified kind pauses an attached debugger, because ToUniversalTime then treats
            // the time as local.
            if (time.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                Debugger.Break();

            return time.ToUniversalTime().Subtract(MTEPOCH).TotalSeconds;
        }

        internal static DateTime GetTime(string date)
        {
            DateTime startAt = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Utc);
            // The string is a day count from the OLE Automation date base, parsed invariantly;
            // text that does not parse yields MinValueUTC.
            if (!Double.TryParse(date, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double days))
                return MTCommon.Extensions.DateTimeExtensions.MinValueUTC;

            if (days > (DateTime.UtcNow - startAt).TotalDays)
            {
                if (date.Contains("."))
                    return MTCommon.Extensions.DateTimeExtensions.MinValueUTC;

                // A count later than today with no decimal point is read as five whole-day digits
                // followed by a fraction, for example "45123500" becomes 45123.500; if that is
                // still in the future, MinValueUTC is returned.
                date = date.Insert(5, ".");
                if (!Double.TryParse(date, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out days) || days > (DateTime.UtcNow - startAt).TotalDays)
                    return MTCommon.Extensions.DateTimeExtensions.MinValueUTC;
            }

            return startAt.AddDays(days);
        }

        internal static DateTime ToDateTime(this byte[] sysbytes, bool absolute, Endianness endianness, VelleNix.Configuration.RealTimeClockType clockType)
        {
            return sysbytes.ToDateTime(absolute, endianness, clockType, 1);
        }

        internal static DateTime ToDateTime(this byte[] sysbytes, bool absolute, Endianness endianness, VelleNix.Configuration.RealTimeClockType clockType, int resolution, int bytesInDate = 4)
        {
            bool isLocal = false;
            // For relative times, bit 7 of the most significant byte is the flag: cleared means
            // local. The bit is cleared in the caller's array, and the big-endian reverse below
            // also reorders that array in place.
            if (!absolute)
            {
                if (endianness == Endianness.BigEndian)
                {
                    // High bit is reversed in big endian. if 0, local time
                    isLocal = !sysbytes[0].BitTest(7);
                    sysbytes[0] = (byte)(sysbytes[0] & ~(1 << 7));
                }
                else
                {
                    isLocal = !sysbytes[3].BitTest(7);
                    sysbytes[3] = (byte)(sysbytes[3] & ~(1 << 7));
                }

                // This clock type always reads as UTC whatever the flag says.
                if (clockType == VelleNix.Configuration.RealTimeClockType.StartSynchronousInverse)
                    isLocal = false;
            }

            if (endianness == Endianness.BigEndian)
            {
                Array.Reverse(sysbytes);
            }

            // Example: with resolution 10, a raw count of 12345 is 1234.5 seconds after the epoch.
            DateTime retVal = ((double)((bytesInDate == 8) ? BitConverter.ToUInt64(sysbytes, 0) : BitConverter.ToUInt32(sysbytes, 0)) / resolution).ToMTTime();
            
            if (isLocal)
                retVal = DateTime.SpecifyKind(retVal, DateTimeKind.Local).ToUniversalTime();

            return retVal;
        }

        /// <summary>
        /// The characters of <paramref name="text"/> as ASCII bytes.
        /// </summary>
        internal static byte[] ToBytes(this string text)
        {
            return System.Text.Encoding.ASCII.GetBytes(text);
        }

        internal static byte[] ToBytes(this DateTime time, bool absolute, Endianness endianness)
        {
            return time.ToBytes(absolute, endianness, 1);
        }

        /// <summary>
        /// Absolute times are seconds times resolution, in 4 or 8 bytes and host order, reversed
        /// for big endian. Relative times are always 4 bytes of whole seconds, with resolution and
        /// bytesInDate ignored and bit 7 of the most significant byte set.
        /// </summary>
        internal static byte[] ToBytes(this DateTime time, bool absolute, Endianness endianness, int resolution, int bytesInDate = 4)
        {
            if (time.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                Debugger.Break();

            if (absolute)
            {
                double sysT = time.SecondsSinceMTEpoch();

                // Example: 100.5 seconds with resolution 10 is stored as 1005.
                sysT *= resolution;

                byte[] absoluteBytes = (bytesInDate == 8) ? BitConverter.GetBytes((ulong)sysT) : BitConverter.GetBytes((uint)sysT);
                if (endianness == Endianness.BigEndian)
                    Array.Reverse(absoluteBytes);
                return absoluteBytes;
            }

            byte[] bytes = BitConverter.GetBytes((uint)time.SecondsSinceMTEpoch());

            // Set the high bit to let instrument know it is a local time.
            if (endianness == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
                bytes[0] |= (1 << 7);
            }
            else
            {
                bytes[3] |= (1 << 7);
            }

            return bytes;
        }

        internal static Version ToVersion(this byte[] bytes, int index, int length, Endianness endianness)
        {
            if (length == 0)
                return new Version(0, 0);

            // Takes length bytes from index; for little endian they are reversed so the last
            // stored byte becomes Major.
            byte[] fw = bytes.Skip(index).Take(length).ToArray();

            if (endianness == Endianness.LittleEndian)
                Array.Reverse(fw);

            byte[] vers = new byte[4];
            // Only the first four bytes are used, and missing fields stay 0, so two little-endian
            // bytes {1, 2} give 2.1.0.0.
            for (int i = 0; i < Math.Min(length, vers.Length); i++)
            {
                vers[i] = fw[i];
            }

            return new Version(vers[0], vers[1], vers[2], vers[3]);
        }

        internal static byte[] ToBytes(this Version ver, int bytesInVersion, Endianness endianness)
        {
            if (bytesInVersion == 0)
                return new byte[0];

            byte[] bytes = new byte[bytesInVersion];

            // The inverse of ToVersion: Major comes first before any little-endian reversal, so
            // Version 2.1 in two little-endian bytes is {1, 2}. An undefined Build or Revision is
            // -1 and is written as 0xFF.
            bytes[0] = (byte)ver.Major;

            if (bytesInVersion > 1)
                bytes[1] = (byte)ver.Minor;

            if (bytesInVersion > 2)
                bytes[2] = (byte)ver.Build;

            if (bytesInVersion > 3)
                bytes[3] = (byte)ver.Revision;

            if (endianness == Endianness.LittleEndian)
                Array.Reverse(bytes);

            return bytes;
        }

        internal static void CopyTo(this byte[] b, System.Collections.BitArray bits)
        {
            // Copies as many bits as both sides hold; any extra bits in the BitArray are left
            // untouched.
            for (int i = 0; i < Math.Min(bits.Length, b.Length * 8); i++)
            {
                bits[i] = b.BitTest(i);
                continue;
            }
        }

        /// <summary>
        /// These functions are here because of all the custom configuration coding that is done using fixed length strings.
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <param name="paramLength">Length of the string</param>
        /// <param name="pad">Whether or not to pad end of array with <c>0xAA</c></param>
        /// <returns></returns>
        public static byte[] ToParameterBytes(this string value, int paramLength, bool pad)
        {
            // Longer text is cut to paramLength, and text of exactly that length is encoded with
            // no terminator.
            if (value.Length > paramLength)
                value = value.Substring(0, paramLength);
            else if (value.Length < paramLength)
            {
                byte[] ret = new byte[paramLength];
                Array.Copy(encoding.GetBytes(value), ret, value.Length);

                if (pad)
                {
                    // Sets remaining string data to 0xAA for end of memory marker in logger
                    if (ret.Length > (value.Length + 1))
                    {
                        // Starting at value.Length + 1 leaves one zero byte as a terminator, so
                        // "AB" with length 5 and padding gives 41 42 00 AA AA.
                        for (int i = (value.Length + 1); i < paramLength; i++)
                        {
                            ret[i] = 0xAA;
                        }
                    }
                }

                return ret;
            }

            return encoding.GetBytes(value);
        }
        public static string GetParameterString(this byte[] b)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var by in b)
            {
                // Decoding stops at the first zero, so the 0xAA padding after the terminator is
                // never read.
                if (by == 0)
                    break;

                sb.Append(encoding.GetString(new[] { by }));
            }

            return sb.ToString();
        }

        public static Range ExtendByPercent(this Range r, int percentToExtend)
        {
            // Half the percentage goes on each end, so a ValRange of 100 extended by 10 percent
            // moves each bound outward by 5.
            double extendBy = (r.ValRange * (percentToExtend / 100.0)) / 2;

            return r.ExtendByAmount(extendBy);
        }

        public static Range ExtendByAmount(this Range r, double amountToExtend)
        {
            return new Range(r.Minimum - amountToExtend, r.Maximum + amountToExtend);
        }

        internal static bool SupportsEngineeringUnits(this Unit u)
        {
            // Only voltage, current and pulse units report support; every other unit type returns
            // false.
            switch (u.Type)
            {
                case UnitType.Voltage:
                case UnitType.Current:
                case UnitType.Pulses:
                    return true;
                default:
                    return false;
            }
        }

        internal static string ToUtcString(this TimeSpan timeSpan)
        {
            char sign = timeSpan < TimeSpan.Zero ? '-' : '+';

            // The "hh\:mm" format carries no sign, so it is prepended; minus five hours gives
            // "UTC-05:00".
            return $"UTC{sign}{timeSpan.ToString(@"hh\:mm")}";
        }

        internal static bool IsNumeric(this object o)
        {
            // True only for boxed built-in numeric types; null, char, bool and strings all give
            // false.
            return (o is sbyte) || (o is byte) || (o is short) || (o is ushort) || (o is int)
                || (o is uint) || (o is long) || (o is ulong) || (o is float) || (o is double) || (o is decimal);
        }

        internal static object[] GetChannelUnitConversionArguments(this Unit sourceUnit, Unit targetUnit, Channel channel)
        {
            // Any unit pair not matched below yields an empty argument array.
            object[] args = {};
            switch (sourceUnit.Type)
            {
                case UnitType.Temperature:
                    if (targetUnit.Type == UnitType.TCVoltage)
                        args = new object[] { TemperatureConversionMethod.ThermocoupleVoltage };
                    else if (targetUnit.Type == UnitType.TemperatureResistance)
                    {
                        if (channel.HasThermistor)
                        {
                            args = new object[4];
                            // For thermistor channels the method goes in slot 0 and the
                            // Steinhart-Hart coefficients are copied in from index 1, so the array
                            // has room for three of them.
                            args[0] = TemperatureConversionMethod.ThermistorResistance;
                            (channel as IThermistorResistanceChannel).SteinhartHartCoefficients.CopyTo(args, 1);
                        }
                        else
                            args = new object[] { TemperatureConversionMethod.RtdResistance };
                    }
                    break;
                case UnitType.TemperatureResistance:
                    if (targetUnit.Type == UnitType.Temperature)
                    {
                        if (channel.HasThermistor)
                        {
                            args = new object[4];
                            args[0] = ResistanceConversionMethod.Thermistor;
                            (channel as IThermistorResistanceChannel).SteinhartHartCoefficients.CopyTo(args, 1);
                        }
                        else
                            args = new object[] { ResistanceConversionMethod.Rtd };
                    }
                    break;
            }

            return args;
        }

        internal static int GetPrecision(this double value)
        {
            // Whole numbers and zero need no decimals.
            if (value == 0 || value % 1 == 0)
                return 0;

            int precision = 0;
            // Raises the power of ten until the scaled fractional part is whole; working in
            // decimal keeps 0.1 from showing binary noise. For example 2.125 has fraction 0.125,
            // which becomes whole at 125, so the result is 3. For negatives, Floor keeps the
            // fraction positive, so -2.5 gives 1.
            while((decimal)(value - Math.Floor(value)) * (decimal)Math.Pow(10, precision) != Math.Round((decimal)(value - Math.Floor(value)) * (decimal)Math.Pow(10, precision)))
            {
                precision++;
            }

            if (precision < 0)
                precision = 0;
            // The result is capped at 15 decimal places.
            if (precision > 15)
                precision = 15;

            return precision;
        }

        internal static bool IsEngineeringUnitEnabled(this Device device, int channelIndex)
        {
            var channel = device.Channels[channelIndex];
            // With per-channel engineering units only a multi-mode channel's own flag counts;
            // otherwise the channel must support units, the device-wide status must be enabled,
            // and a unit must be set.
            if (device.Features.HasChannelIndependentEngineeringUnits)
            {
                var mmChannel = channel as MultiModeChannel;
                return mmChannel != null && mmChannel.IsEngineeringUnitEnabled;
            }
            else
            {
                return channel.HasEngineeringUnits && device.EngineeringUnitStatus.Enabled && channel.EngineeringUnit != null;
            }
        }

        internal static double ToDoubleExact(this float value)
        {
            // Rounding to 7 places removes widening noise, so 0.1f becomes 0.1 instead of
            // 0.100000001490116.
            return Math.Round(value, 7);
        }

        internal static bool IsTimestampTriggeringEnabled(this TriggerStatus status, Device.DeviceTriggerType type)
        {
            // BoardR uses high or low limits and ShockR3 uses any axis; every other trigger type
            // returns false.
            if (type == Device.DeviceTriggerType.BoardR)
            {
                return status.IsHighTriggerEnabled || status.IsLowTriggerEnabled;
            }
            else if (type == Device.DeviceTriggerType.ShockR3)
            {
                return status.IsXAxisTriggerEnabled || status.IsYAxisTriggerEnabled || status.IsZAxisTriggerEnabled;
            }

            return false;
        }

        internal static bool DisplaysTriggerCount(this Device.DeviceTriggerType type)
        {
            // The trigger count is hidden for exactly the two types that use timestamp triggering
            // above.
            return type != Device.DeviceTriggerType.BoardR && type != Device.DeviceTriggerType.ShockR3;
        }

        internal static bool IsShock(this Device.DeviceTriggerType type)
        {
            return type == Device.DeviceTriggerType.TSR101 || type == Device.DeviceTriggerType.ShockR3;
        }

        internal static bool IsTemperature(this ThermocoupleTypes type)
        {
            // Every thermocouple type except millivolts measures temperature.
            return type != ThermocoupleTypes.Millivolts;
        }
    }
}
