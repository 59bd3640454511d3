using System;

namespace MTCommon.Extensions
{
    /// <summary>
    /// Date rules: rounding and truncating, the UTC binary form dates are stored in, month and
    /// week arithmetic (weeks start on Sunday).
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The "no date" marker: DateTime.MinValue of kind UTC.
        /// </summary>
        public static readonly DateTime MinValueUTC = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

        /// <summary>
        /// The unit <see cref="Round(DateTime, RoundTo)"/> rounds to.
        /// </summary>
        public enum RoundTo
        {
            Second
        }

        /// <summary>
        /// The time rounded to the nearest whole unit (a half rounds up), keeping its kind.
        /// </summary>
        public static DateTime Round(this DateTime time, RoundTo unit = RoundTo.Second)
        {
            long ticks = UnitTicks(unit);
            long rounded = (time.Ticks + ticks / 2) / ticks * ticks;
            return new DateTime(Math.Min(rounded, DateTime.MaxValue.Ticks / ticks * ticks), time.Kind);
        }

        /// <summary>
        /// The time cut down to a whole multiple of <paramref name="ticks"/> (a second by default), keeping its kind.
        /// </summary>
        public static DateTime Truncate(this DateTime time, long ticks = TimeSpan.TicksPerSecond)
        {
            return new DateTime(time.Ticks - time.Ticks % ticks, time.Kind);
        }

        /// <summary>
        /// The stored form of a date: the binary (<see cref="DateTime.ToBinary"/>) of its UTC time.
        /// A date of unspecified kind is taken as local time.
        /// </summary>
        public static long ToUTCBinary(this DateTime time)
        {
            return time.ToUniversalTime().ToBinary();
        }

        /// <summary>
        /// The date a stored binary holds, as UTC: binaries of kind local are converted, binaries
        /// without a kind are taken as UTC.
        /// </summary>
        public static DateTime FromUTCBinary(this long binary)
        {
            DateTime time = DateTime.FromBinary(binary);
            switch (time.Kind)
            {
                case DateTimeKind.Local:
                    return time.ToUniversalTime();
                case DateTimeKind.Unspecified:
                    return DateTime.SpecifyKind(time, DateTimeKind.Utc);
                default:
                    return time;
            }
        }

        /// <summary>
        /// Whole calendar months from <paramref name="from"/> to the time, ignoring the day:
        /// 31 Jan to 1 Mar gives 2; negative when <paramref name="from"/> is later.
        /// </summary>
        public static int MonthDiff(this DateTime time, DateTime from)
        {
            return (time.Year - from.Year) * 12 + time.Month - from.Month;
        }

        /// <summary>
        /// True when the calendar days from <paramref name="from"/> to the time are a whole multiple
        /// of <paramref name="days"/> (times of day are ignored).
        /// </summary>
        public static bool IsMultipleOfDays(this DateTime time, DateTime from, int days)
        {
            return ((int)(time.Date - from.Date).TotalDays).Mod(days) == 0;
        }

        /// <summary>
        /// Midnight of the Sunday that starts the time's week, keeping its kind.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime time)
        {
            return time.Date.AddDays(-(int)time.DayOfWeek);
        }

        /// <summary>
        /// Which occurrence of its weekday in the month the date is: the 8th to the 14th give 2.
        /// </summary>
        public static int DayOfMonth(this DateTime time)
        {
            return (time.Day - 1) / 7 + 1;
        }

        /// <summary>
        /// How many times the date's weekday occurs in its month (4 or 5).
        /// </summary>
        public static int TotalDaysInMonth(this DateTime time)
        {
            int daysInMonth = DateTime.DaysInMonth(time.Year, time.Month);
            int first = (time.Day - 1) % 7 + 1;
            return (daysInMonth - first) / 7 + 1;
        }

        /// <summary>
        /// True when the date falls in the current week (Sunday to Saturday, local time).
        /// </summary>
        public static bool IsDuringThisWeek(this DateTime time)
        {
            DateTime start = DateTime.Now.StartOfWeek();
            DateTime local = ToLocal(time);
            return local >= start && local < start.AddDays(7);
        }

        /// <summary>
        /// True when the date falls in the week before the current one (local time).
        /// </summary>
        public static bool IsDuringLastWeek(this DateTime time)
        {
            DateTime start = DateTime.Now.StartOfWeek();
            DateTime local = ToLocal(time);
            return local >= start.AddDays(-7) && local < start;
        }

        private static DateTime ToLocal(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
        }

        private static long UnitTicks(RoundTo unit)
        {
            return TimeSpan.TicksPerSecond;
        }
    }
}
