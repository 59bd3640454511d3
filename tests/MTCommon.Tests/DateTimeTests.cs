using System;
using MTCommon.Extensions;
using Xunit;

namespace MTCommon.Tests
{
    public class DateTimeTests
    {
        [Fact]
        public void UtcBinaryRoundTripsToTheSameInstantAsUtc()
        {
            var local = new DateTime(2020, 6, 1, 12, 30, 0, DateTimeKind.Local);
            DateTime back = local.ToUTCBinary().FromUTCBinary();
            Assert.Equal(DateTimeKind.Utc, back.Kind);
            // The round trip keeps the instant, not the Local kind.
            Assert.Equal(local.ToUniversalTime(), back);

            var utc = new DateTime(2021, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Assert.Equal(utc, utc.ToUTCBinary().FromUTCBinary());
        }

        [Fact]
        public void FromUtcBinaryTakesKindlessValuesAsUtc()
        {
            // Plain ticks carry no kind flag. They come back unchanged, marked UTC.
            var ticks = new DateTime(2019, 3, 4, 5, 6, 7).Ticks;
            DateTime time = ticks.FromUTCBinary();
            Assert.Equal(DateTimeKind.Utc, time.Kind);
            Assert.Equal(ticks, time.Ticks);
        }

        [Fact]
        public void RoundAndTruncateWorkOnWholeSeconds()
        {
            var time = new DateTime(2020, 1, 1, 10, 0, 5, 600, DateTimeKind.Utc);
            // 5.6 seconds rounds up to 6.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 6, DateTimeKind.Utc), time.Round(DateTimeExtensions.RoundTo.Second));
            // DateTime equality compares ticks only, so the kind is checked separately on the next
            // line.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 5), time.Truncate());
            Assert.Equal(DateTimeKind.Utc, time.Truncate(TimeSpan.TicksPerSecond).Kind);
            // 499 milliseconds rounds down.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 5), new DateTime(2020, 1, 1, 10, 0, 5, 499).Round());
        }

        [Fact]
        public void MonthDiffCountsCalendarMonths()
        {
            // 31 Jan to 1 Mar is only 29 days but spans two calendar months.
            Assert.Equal(2, new DateTime(2015, 3, 1).MonthDiff(new DateTime(2015, 1, 31)));
            Assert.Equal(13, new DateTime(2016, 2, 1).MonthDiff(new DateTime(2015, 1, 1)));
            // The result is negative when the argument is the later date.
            Assert.Equal(-1, new DateTime(2015, 1, 1).MonthDiff(new DateTime(2015, 2, 28)));
        }

        [Fact]
        public void WeeksStartOnSundayMidnight()
        {
            // 6 Aug 2014 was a Wednesday.
            Assert.Equal(new DateTime(2014, 8, 3), new DateTime(2014, 8, 6, 15, 0, 0).StartOfWeek());
            // One second after Sunday midnight is still the same week.
            Assert.Equal(new DateTime(2014, 8, 3), new DateTime(2014, 8, 3, 0, 0, 1).StartOfWeek());
        }

        [Fact]
        public void WeekdayOccurrenceInMonth()
        {
            // August 2014 has five Fridays (1, 8, 15, 22, 29) and four Mondays.
            Assert.Equal(1, new DateTime(2014, 8, 1).DayOfMonth());
            Assert.Equal(5, new DateTime(2014, 8, 29).DayOfMonth());
            Assert.Equal(5, new DateTime(2014, 8, 15).TotalDaysInMonth());
            // 11 Aug is a Monday, and that month's Mondays are 4, 11, 18 and 25.
            Assert.Equal(4, new DateTime(2014, 8, 11).TotalDaysInMonth());
            // February 2015 has 28 days, so every weekday comes four times.
            Assert.Equal(4, new DateTime(2015, 2, 28).TotalDaysInMonth());
        }

        [Fact]
        public void IsMultipleOfDaysIgnoresTheTimeOfDay()
        {
            var first = new DateTime(2015, 6, 1, 23, 0, 0);
            // Only 26 hours apart, but 1 Jun to 4 Jun is three calendar days.
            Assert.True(new DateTime(2015, 6, 4, 1, 0, 0).IsMultipleOfDays(first, 3));
            Assert.False(new DateTime(2015, 6, 5).IsMultipleOfDays(first, 3));
        }

        [Fact]
        public void ThisWeekAndLastWeekAreSeparate()
        {
            DateTime start = DateTime.Now.StartOfWeek();
            Assert.True(start.IsDuringThisWeek());
            Assert.False(start.IsDuringLastWeek());
            // One tick before this week's start belongs to last week.
            Assert.True(start.AddTicks(-1).IsDuringLastWeek());
            // One tick before last week's start belongs to neither week.
            Assert.False(start.AddDays(-7).AddTicks(-1).IsDuringLastWeek());
            Assert.True(start.ToUniversalTime().IsDuringThisWeek());
        }
    }
}
