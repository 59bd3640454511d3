using System;
using LORRIRIA.Reports.Grid;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The report grid's Delta column: each reading's time from the chosen epoch.
    /// </summary>
    public class ReportGridDeltaTests
    {
        [Fact]
        public void DeltaBeforeTheEpochIsNegative()
        {
            var start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Local);
            // readings a minute apart over ten minutes; the user picks the reading at 5 minutes
            var sync = new TimeDeltaSyncObject { StartTime = start, EndTime = start.AddMinutes(10), MinTimeDeltaSeconds = 60 };
            sync.Epoch = start.AddMinutes(5);
            Assert.Equal("+02:00", sync.GetTimeSpanString(start.AddMinutes(7)));
            Assert.Equal("-02:00", sync.GetTimeSpanString(start.AddMinutes(3)));
        }
    }
}
