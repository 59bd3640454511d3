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
    /// The statistic types on views of readings in °C a minute apart (mostly 10, 20, 30 and 40), shown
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
                ViewBaseUnit = Unit = TemperatureC.Instance;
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

        private static ClippedDatasetVM Clip(ClippedDatasetVM set, int first, TimeSpan length)
        {
            var start = set.ViewState.Time[first];
            return new ClippedDatasetVM(set.ViewState, new DateRangeViewModel(null, start, start + length, true));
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
            // the two middle readings averaged
            Assert.Equal("25.0", new MedianStatistic().GetResult(set, false));
            Assert.Equal(4, new CountStatistic().GetResult(set, false));
            Assert.Equal("100", new SumStatistic().GetResult(set, false));
            // the standard deviation as a percentage of the mean
            Assert.Equal("44.72", new RelativeStandardDeviationStatistics().GetResult(set, false));
        }

        [Fact]
        public void AStatisticsRowHoldsEachStatisticsResultUnderItsKey()
        {
            var min = new MinStatistic();
            var max = new MaxStatistic();
            var row = new StatisticsGridRow(new Statistic[] { min, max }, Set(10, 20, 30, 40));
            Assert.Equal("10.0 " + TemperatureC.Instance.Label, row.Stats[min.UniqueName].Result);
            Assert.Equal("40.0 " + TemperatureC.Instance.Label, row.Stats[max.UniqueName].Result);
        }

        [Fact]
        public void ChangesFollowTheReadingsInOrder()
        {
            var set = Set(10, 40, 20, 20, 30);
            Assert.Equal("20.0", new DeltaStatistic().GetResult(set, false));
            Assert.Equal("30.0", new RowDeltaStatistic().GetResult(set, false));
            // rises 30 and 10; falls -20
            Assert.Equal("40.0", new CumulativeGainStatistic().GetResult(set, false));
            Assert.Equal("-20.0", new CumulativeLossStatistic().GetResult(set, false));
            Assert.Equal("30.0", new LastValueStatistic().GetResult(set, false));
            Assert.Equal("20.0", new MedianStatistic().GetResult(set, false));
            Assert.Equal("20.0", new ModeStatistic().GetResult(set, false));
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

            // A reading equal to the threshold counts as above while it is included, as it is by default.
            var onThreshold = new TimeAboveThreshold { Unit = TemperatureC.Instance, Threshold = 30 };
            Assert.Equal(TimeSpan.FromMinutes(2), onThreshold.GetResult(set, false));
            onThreshold.IncludeThreshold = false;
            Assert.Equal(TimeSpan.FromMinutes(1), onThreshold.GetResult(set, false));

            // A range's limits in °F are taken in the view's °C: 59 °F = 15 °C, 95 °F = 35 °C.
            var within = new TimeWithinRangeStatistic { Unit = TemperatureF.Instance, Threshold = 59, UpperThreshold = 95 };
            Assert.Equal(TimeSpan.FromMinutes(2), within.GetResult(set, false));
        }

        [Fact]
        public void ACopiedThresholdStatisticKeepsLeavingOutTheThreshold()
        {
            // as a statistic picked in the add dialog is cloned into the report
            var set = Set(10, 20, 30, 40);
            var above = new TimeAboveThreshold { Unit = TemperatureC.Instance, Threshold = 30, IncludeThreshold = false };
            var below = new TimeBelowThreshold { Unit = TemperatureC.Instance, Threshold = 20, IncludeThreshold = false };
            Assert.Equal(TimeSpan.FromMinutes(1), ((Statistic)above.Clone()).GetResult(set, false));
            Assert.Equal(TimeSpan.Zero, ((Statistic)below.Clone()).GetResult(set, false));
        }

        [Fact]
        public void AThresholdStatisticReadBackShowsItsThresholdInItsName()
        {
            // as a new statistics view copies the saved defaults; this threshold was never changed
            var copy = new ObservableCollection<Statistic> { new TimeAboveThreshold() }.DeepCopy();
            Assert.StartsWith("Reports time inclusive above threshold formatted name: 0", copy[0].Name);
        }

        [Fact]
        public void TimeToAThresholdRunsFromTheFirstReading()
        {
            var set = Set(10, 20, 30, 40);
            Assert.Equal(TimeSpan.FromMinutes(2), new AscendingTimeToThresholdStatistic { Unit = TemperatureC.Instance, Threshold = 30 }.GetResult(set, false));
            // already at or below it on the first reading
            Assert.Equal(TimeSpan.Zero, new DescendingTimeToThresholdStatistic { Unit = TemperatureC.Instance, Threshold = 10 }.GetResult(set, false));
            Assert.Equal("N/A", new AscendingTimeToThresholdStatistic { Unit = TemperatureC.Instance, Threshold = 50 }.GetResult(set, false));
            // 66 % of the way from 10 to 40 is 29.8, first reached by 30 two minutes after the range starts
            Assert.Equal(TimeSpan.FromMinutes(2), new TimeToPercentStatistic().GetResult(Clip(set, 0, TimeSpan.FromHours(1)), false));
        }

        [Fact]
        public void TimeToAThresholdOnAViewWithoutReadingsIsNotAvailable()
        {
            Assert.Equal("N/A", new AscendingTimeToThresholdStatistic { Unit = TemperatureC.Instance, Threshold = 30 }.GetResult(Set(), false));
        }

        [Fact]
        public void LethalityCountsEachIntervalAtItsCoolerEnd()
        {
            // F0: 1 a minute at 121.1 °C, ten times that every 10 °C above, nothing below 100 °C
            var f0 = new F0Statistic();
            var set = Set(90, f0.Tref, f0.Tref, f0.Tref + 10);
            Assert.Equal("2", f0.GetResult(set, false));
        }

        [Fact]
        public void AVisibleDateRangeClipsTheView()
        {
            var set = Set(10, 20, 30, 40);
            var clipped = Clip(set, 1, TimeSpan.FromSeconds(90));
            // readings 1 and 2 fall inside [t1, t1 + 90 s]
            Assert.Equal(1, clipped.StartIndex);
            Assert.Equal(3, clipped.EndIndex);
            Assert.Equal("25.0", new AvgStatistic().GetResult(clipped, false));
            Assert.Equal(set.ViewState.Time[1], ((DateTime)new StartTimeStatistic().GetResult(clipped, false)).ToUniversalTime());
            Assert.Equal(set.ViewState.Time[2], ((DateTime)new EndTimeStatistic().GetResult(clipped, false)).ToUniversalTime());
            Assert.Equal(TimeSpan.FromMinutes(1), new DurationStatistic().GetResult(clipped, false));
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

        [Fact]
        public void CoolingFlagsWithNoneSavedStartEmptyInCelsius()
        {
            // as Preferences makes them when no cooling flags file exists (it took a constructor the
            // collection lacked, so opening any report threw)
            var flags = ((CoolingFlagCollection)Activator.CreateInstance(typeof(CoolingFlagCollection))).DeepCopy();
            Assert.Empty(flags.Flags);
            // the default-flags editor seeds a flag; a switch to °F converts it
            flags.Flags.Add(new CoolingFlag("Flag1", 50));
            flags.Unit = TemperatureF.Instance;
            Assert.Equal(122, flags.Flags[0].Threshold, 6);
        }
    }
}
