using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.DSViewStates;
using VelleNix.Units;
using Xunit;
using AlarmTypes = VelleNix.Device.AlarmTypes;
using ReadingStatus = VelleNix.Device.ReadingStatus;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// A report's alarm column: the flags its visible views have at one reading, OR-ed together.
    /// </summary>
    public class ReportAlarmTests
    {
        /// <summary>
        /// One view's alarms by reading index; its times are one minute apart and all statuses are
        /// OK.
        /// </summary>
        private sealed class AlarmView : ViewStateBase
        {
            private readonly AlarmTypes[] _alarms;

            public AlarmView(bool visible, params AlarmTypes[] alarms)
            {
                _alarms = alarms;
                Visible = visible;
            }

            public override IList<DateTime> Time => _alarms.Select((a, i) => new DateTime(2026, 1, 1).AddMinutes(i)).ToList();
            public override IList<ReadingStatus> Status => _alarms.Select(a => ReadingStatus.OK).ToList();
            public override IList<AlarmTypes> Alarms => _alarms;
            public override string ChannelHeaderText => "C1";
            protected override void PrepareValues() { }
            protected override bool ValidateUnit(Unit newUnit) => true;
            protected override void OnUnitChanged() { }
            protected override void GetAnnotations() { }
        }

        /// <summary>
        /// Each view is looked at the same reading index.
        /// </summary>
        private static AlarmTypes Aggregate(int index, params AlarmView[] views)
            => new ReportAlarmAggregator(views.Select(v => new ViewStateAlarmLocation(v, index)).ToList(), DateTime.UtcNow).Alarms;

        [Fact]
        public void VisibleViewsAlarmsAtTheReadingAreCombined()
        {
            var low = new AlarmView(true, AlarmTypes.None, AlarmTypes.Low);
            var high = new AlarmView(true, AlarmTypes.High, AlarmTypes.High);
            // At index 1, Low from one view and High from the other are OR-ed together.
            Assert.Equal(AlarmTypes.Low | AlarmTypes.High, Aggregate(1, low, high));
            // At index 0, None adds nothing to High.
            Assert.Equal(AlarmTypes.High, Aggregate(0, low, high));
        }

        [Fact]
        public void HiddenViewsAndReadingsOutsideAViewAddNothing()
        {
            var hidden = new AlarmView(false, AlarmTypes.High);
            var shortView = new AlarmView(true, AlarmTypes.Low);
            Assert.Equal(AlarmTypes.None, Aggregate(0, hidden));
            // Index 3 lies past a one-reading view and index -1 before it; neither adds a flag,
            // nor does having no views.
            Assert.Equal(AlarmTypes.None, Aggregate(3, shortView));
            Assert.Equal(AlarmTypes.None, Aggregate(-1, shortView));
            Assert.Equal(AlarmTypes.None, Aggregate(0));
        }
    }
}
