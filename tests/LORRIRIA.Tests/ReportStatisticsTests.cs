using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using LORRIRIA.Reports;
using AlarmTypes = VelleNix.Device.AlarmTypes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Reports.Statistics.StatTypes;
using VelleNix.Units;
using Xunit;
using ReadingStatus = VelleNix.Device.ReadingStatus;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The statistic types on a view of four readings a minute apart: 10, 20, 30 and 40 °C, shown
    /// with one decimal.
    /// </summary>
    public class ReportStatisticsTests
    {
        private sealed class ReadingsView : ViewStateBase
        {
            private readonly List<DateTime> _time;

            public ReadingsView(double[] values)
            {
                var start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                _time = values.Select((v, i) => start.AddMinutes(i)).ToList();
                _values = new Collection<DBox>(values.Select(v => new DBox(v)).ToList());
                Precision = 1;
                Unit = TemperatureC.Instance;
            }

            public override IList<DateTime> Time => _time;
            public override IList<ReadingStatus> Status => _time.Select(t => ReadingStatus.OK).ToList();
            public override IList<AlarmTypes> Alarms => _time.Select(t => AlarmTypes.None).ToList();
            public override string ChannelHeaderText => "C1";
            protected override void PrepareValues() { }
            protected override bool ValidateUnit(Unit newUnit) => true;
            protected override void OnUnitChanged() { }
            protected override void GetAnnotations() { }
        }

        private static ClippedDatasetVM Set(params double[] values)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var view = new ReadingsView(values);
            // A hidden date range takes the whole view.
            return new ClippedDatasetVM(view, new DateRangeViewModel(null, DateTime.MinValue, DateTime.MaxValue, false));
        }

        [Fact]
        public void BasicStatisticsAreTakenOverTheWholeView()
        {
            var set = Set(10, 20, 30, 40);
            Assert.Equal("10.0", new MinStatistic().GetResult(set, false));
            Assert.Equal("40.0", new MaxStatistic().GetResult(set, false));
            Assert.Equal("25.0", new AvgStatistic().GetResult(set, false));
            // population standard deviation, to three significant figures (the precision plus two)
            Assert.Equal("11.2", new StdDevStatistic().GetResult(set, false));
            Assert.Equal("40.0 " + TemperatureC.Instance.Label, new MaxStatistic().GetResult(set, true));
        }

        [Fact]
        public void EmptyViewGivesPlaceholders()
        {
            var set = Set();
            Assert.Equal("--", new MinStatistic().GetResult(set, false));
            Assert.Equal("--", new StdDevStatistic().GetResult(set, false));
        }

        [Fact]
        public void MeanKineticTemperatureUsesTheArrheniusMean()
        {
            // Ea/R = 10000 K over 283.15..313.15 K gives 30.64 °C, above the plain mean of 25.
            Assert.Equal("30.6", new MKTStatistic().GetResult(Set(10, 20, 30, 40), false));
        }

        [Fact]
        public void TimeOverAndUnderAThresholdCountsWholeIntervals()
        {
            var set = Set(10, 20, 30, 40);
            var above = new TimeAboveThreshold { Unit = TemperatureC.Instance, Threshold = 25 };
            var below = new TimeBelowThreshold { Unit = TemperatureC.Instance, Threshold = 25 };
            // Each interval counts by the value at its end: 20 is below, 30 and 40 above.
            Assert.Equal(TimeSpan.FromMinutes(2), above.GetResult(set, false));
            Assert.Equal(TimeSpan.FromMinutes(1), below.GetResult(set, false));

            // A reading equal to the threshold counts as above only when it is included.
            var onThreshold = new TimeAboveThreshold { Unit = TemperatureC.Instance, Threshold = 30 };
            Assert.Equal(TimeSpan.FromMinutes(1), onThreshold.GetResult(set, false));
            onThreshold.IncludeThreshold = true;
            Assert.Equal(TimeSpan.FromMinutes(2), onThreshold.GetResult(set, false));
        }

        [Fact]
        public void AVisibleDateRangeClipsTheView()
        {
            var view = Set(10, 20, 30, 40).ViewState;
            var start = view.Time[1];
            var clipped = new ClippedDatasetVM(view, new DateRangeViewModel(null, start, start.AddSeconds(90), true));
            // readings 1 and 2 fall inside [t1, t1 + 90 s]
            Assert.Equal(1, clipped.StartIndex);
            Assert.Equal(3, clipped.EndIndex);
            Assert.Equal("25.0", new AvgStatistic().GetResult(clipped, false));
        }

        [Fact]
        public void ChangeOverTimeIsGivenPerChosenUnit()
        {
            var set = Set(10, 20, 30, 40);
            var change = new ChangeOverTimeStatistic { LineFitMethod = LineFitMethod.Absolute, TimeDuration = Duration.Minute };
            // 30 degrees over 3 minutes
            Assert.Equal("10", change.GetResult(set, false));
            change.LineFitMethod = LineFitMethod.LeastSquares;
            Assert.Equal("10", change.GetResult(set, false));
        }
    }
}
