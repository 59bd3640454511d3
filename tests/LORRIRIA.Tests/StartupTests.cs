using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Start-up rules that need no WPF: the date and time formats Helpers gives the converters,
    /// exporters, e-mails and the graph's time axis. (The settings migration and the database-file
    /// checks run inside App, a WPF Application, which Mono can't load.)
    /// </summary>
    public class StartupTests
    {
        static void InCulture(string name, Action test)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try
            {
                test();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void DateTimeFormatIsTheCultureShortDateAndLongTimeAndKeepsSeconds()
        {
            InCulture("de-DE", () =>
            {
                var format = CultureInfo.CurrentCulture.DateTimeFormat;
                Assert.Equal(format.ShortDatePattern + " " + format.LongTimePattern, Helpers.GetDateTimeFormat());

                // A time written with the format reads back to the second.
                var time = new DateTime(2021, 11, 3, 14, 5, 9);
                string text = time.ToString(Helpers.GetDateTimeFormat());
                Assert.Equal(time, DateTime.ParseExact(text, Helpers.GetDateTimeFormat(), CultureInfo.CurrentCulture));
            });
        }

        [Fact]
        public void AxisTickValueIsShownAsTheTimeOfDayItsTicksHold()
        {
            InCulture("en-GB", () =>
            {
                // Half a second past, so the double's rounding of the ticks can't cross a second.
                var time = new DateTime(2020, 1, 2, 13, 45, 30, 500);
                Assert.Equal(time.ToString("T", CultureInfo.CurrentCulture), Helpers.GetTimeFormat((double)time.Ticks));
                Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, Helpers.GetShortDateFormat());
            });
        }
    }
}
