/*
 * Writes the time between a start and an end timestamp as words. Only the nonzero days, hours,
 * minutes, seconds and milliseconds are listed, each with its singular or plural resource label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Input: Two times
    /// Output: A string representing the duration between them
    /// </summary>
    public sealed class TimesToDurationStringConverter : IMultiValueConverter
    {
        private static readonly TimesToDurationStringConverter instance = new TimesToDurationStringConverter();

        public static TimesToDurationStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If either value is not a DateTime, for example an unset binding, the result is an
            // empty string.
            if (!(values[0] is DateTime) || !(values[1] is DateTime))
                return string.Empty;

            DateTime startTime = ((DateTime)values[0]);
            DateTime endTime = ((DateTime)values[1]);

            // Both times are converted to UTC first, so values of different DateTimeKind subtract
            // on the same basis.
            DateTime start = startTime.ToUniversalTime();
            TimeSpan span = endTime.ToUniversalTime() - start;
            // A zero span still shows as zero followed by the plural seconds label.
            if (span == TimeSpan.Zero)
            {
                return string.Format(string.Format("{{0:%s}} {0}", LORRIRIA.Properties.Resources.SecondsLowercase), span);
            }
            List<string> formats = new List<string>();
            // The % prefix keeps a single custom specifier such as d from being read as a standard
            // TimeSpan format. Only positive parts are added, so a negative span, or a nonzero
            // span under a millisecond, yields an empty string.
            if (span.Days > 0)
            {
                // Doubled braces become single braces after this String.Format, so "{{0:%d}} {0}"
                // with "days" yields "{0:%d} days".
                formats.Add(string.Format("{{0:%d}} {0}", GetPluralization(span.Days, LORRIRIA.Properties.Resources.DayLowercase, 
                    LORRIRIA.Properties.Resources.DaysLowercase)));
            }
            if (span.Hours > 0)
            {
                formats.Add(string.Format("{{0:%h}} {0}", GetPluralization(span.Hours, LORRIRIA.Properties.Resources.HourLowercase,
                    LORRIRIA.Properties.Resources.HoursLowercase)));
            }
            if (span.Minutes > 0)
            {
                formats.Add(string.Format("{{0:%m}} {0}", GetPluralization(span.Minutes, LORRIRIA.Properties.Resources.MinuteLowercase,
                    LORRIRIA.Properties.Resources.MinutesLowercase)));
            }
            if (span.Seconds > 0)
            {
                formats.Add(string.Format("{{0:%s}} {0}", GetPluralization(span.Seconds, LORRIRIA.Properties.Resources.SecondLowercase,
                    LORRIRIA.Properties.Resources.SecondsLowercase)));
            }
            if (span.Milliseconds > 0)
            {
                formats.Add(string.Format("{{1}} {0}", GetPluralization(span.Milliseconds, LORRIRIA.Properties.Resources.MillisecondLowercase,
                    LORRIRIA.Properties.Resources.MillisecondsLowercase)));
            }
            string format = string.Join(" ", formats);
            format = format.Replace(@"d\:h", @" ");

            // For 1 day, 2 hours, 5 seconds and 30 ms, the format is "{0:%d} D {0:%h} H {0:%s} S
            // {1} M", giving "1 D 2 H 5 S 30 M". Here D is DayLowercase, H is HoursLowercase, S is
            // SecondsLowercase and M is MillisecondsLowercase.
            return string.Format(format, span, span.Milliseconds);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string GetPluralization(int number, string singular, string plural)
        {
            // Exactly 1 takes the singular label; every other count takes the plural.
            return number == 1 ? singular : plural;
        }
    }
}
