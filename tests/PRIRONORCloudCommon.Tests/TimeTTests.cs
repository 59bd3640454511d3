using System;
using PRIRONOR.Cloud.Common;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class TimeTTests
    {
        [Fact]
        public void ConvertsBothWays()
        {
            Assert.Equal(86400, Time_t.FromDateTime(new DateTime(1970, 1, 2)));
            Assert.Equal(new DateTime(1970, 1, 2), 86400.ToDateTime());
            // int.MaxValue seconds, the last second a signed 32-bit time_t holds.
            Assert.Equal(new DateTime(2038, 1, 19, 3, 14, 7), 2147483647L.ToDateTime());
            Assert.Equal(1, Time_t.FromDateTime(new DateTime(1970, 1, 1, 0, 0, 1, 999))); // whole seconds
            // ToJSMilliseconds multiplies by 1000: 86400 gives 86400000.
            Assert.Equal(86400000L, 86400.ToJSMilliseconds());
        }

        [Fact]
        public void ClampsToTheInt32Range()
        {
            // Times before 1970 clamp to 0 and times past 2038 to int.MaxValue instead of
            // wrapping.
            Assert.Equal(0, Time_t.FromDateTime(new DateTime(1960, 1, 1)));
            Assert.Equal(int.MaxValue, Time_t.FromDateTime(new DateTime(2100, 1, 1)));
        }

        [Fact]
        public void ToTimeTReadsTextOrFallsBackToTheDefault()
        {
            Assert.Equal(86400, "1970-01-02 00:00:00".ToTimeT(5));
            Assert.Equal(5, "not a date".ToTimeT(5));
            int now = Time_t.UtcNow();
            // The lower bound allows a minute of slack, and the upper bound is taken after the
            // call.
            Assert.InRange(now, Time_t.FromDateTime(DateTime.UtcNow.AddMinutes(-1)), Time_t.FromDateTime(DateTime.UtcNow));
        }
    }
}
