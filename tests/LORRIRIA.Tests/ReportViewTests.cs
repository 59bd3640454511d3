using System.Linq;
using System.Reflection;
using LORRIRIA.Reports.DSViewStates;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The report views' logic that runs without WPF: the math channel properties keep their list in
    /// step with the report's math channels (MathChannelPropertiesVM, built here from its own source).
    /// </summary>
    public class ReportViewTests
    {
        private sealed class Channel : DSViewStateMultiMathChannel { }

        [Fact]
        public void MathChannelsTheReportDroppedLeaveTheList()
        {
            var report = new MTReport { Title = "R" };
            Channel first = new Channel(), second = new Channel(), third = new Channel();
            report.Children.Add(first);
            report.Children.Add(second);
            report.Children.Add(third);
            var vm = new MathChannelPropertiesVM(report);

            // two dropped elsewhere while the dialog is open; adding one brings the list up to date
            report.Children.Remove(first);
            report.Children.Remove(second);
            typeof(MathChannelPropertiesVM).GetMethod("UpdateMathChannels", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, null);

            Assert.Equal(new ViewStateMathChannel[] { third }, vm.AvailableMathChannels.ToArray());
        }

        [Fact]
        public void TimeMarkersReadTheFormatOfTheDatasetsJustAdded()
        {
            // the format the collection takes from its datasets is there when its change is announced
            var set = new VelleNix.Dataset(VelleNix.Device.CreateVirtualDevice(VelleNix.Device.DeviceModel.Temp101A), new VelleNix.Device.ReadingRateInfo(0.5), new System.Collections.Generic.List<VelleNix.Device.ReadingValue>());
            var children = new LORRIRIA.Reports.DataViewChildrenCollection();
            string seen = null;
            children.CollectionChanged += (s, e) => seen = children.DateFormat;
            children.Add(new LORRIRIA.Reports.DatasetViewState(set, 0, set.Device.Channels[0].SensorUnit));
            Assert.Equal(children.DateFormat, seen);
        }

        [Fact]
        public void AViewsHeaderTextFollowsItsHeaderMode()
        {
            // a grid rebuilds its column headers when a view announces ChannelHeaderText
            var set = new VelleNix.Dataset(VelleNix.Device.CreateVirtualDevice(VelleNix.Device.DeviceModel.Temp101A), new VelleNix.Device.ReadingRateInfo(1), new System.Collections.Generic.List<VelleNix.Device.ReadingValue>());
            var view = new LORRIRIA.Reports.DatasetViewState(set, 0, set.Device.Channels[0].SensorUnit);
            var changed = new System.Collections.Generic.List<string>();
            view.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            view.HeaderMode = view.HeaderMode == LORRIRIA.Reports.ViewStateHeaderMode.DeviceName ? LORRIRIA.Reports.ViewStateHeaderMode.DeviceID : LORRIRIA.Reports.ViewStateHeaderMode.DeviceName;
            Assert.Contains(nameof(view.ChannelHeaderText), changed);
        }

        [Fact]
        public void ANoteAddedToAnAnnotatedReadingShowsBothNotes()
        {
            // an alarm's note goes on its own line after the reading's earlier note (MetAlarmCondition.Annotate)
            var value = new VelleNix.Device.ReadingData(20, VelleNix.Device.ReadingStatus.OK, "First");
            var reading = new VelleNix.Device.ReadingValue(new[] { value }, new System.DateTime(2026, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
            var set = new VelleNix.Dataset(VelleNix.Device.CreateVirtualDevice(VelleNix.Device.DeviceModel.Temp101A), new VelleNix.Device.ReadingRateInfo(10), new System.Collections.Generic.List<VelleNix.Device.ReadingValue> { reading });
            var view = new LORRIRIA.Reports.DatasetViewState(set, 0, set.Device.Channels[0].SensorUnit);
            Assert.Single(view.Values);
            value.Annotation = "First\nSecond";
            Assert.Equal("First\nSecond", view.DatasetAnnotations[0].AnnotationText);
        }

        [Fact]
        public void ReadingsTakenFasterThanOnceASecondShowFractionsOfASecond()
        {
            // the time format of a report's grid time column, graph axis and time markers follows its fastest reading rate
            Assert.Contains("ss.ff", LORRIRIA.Reports.MTReport.GetTimeBaseString(0.25));
            Assert.DoesNotContain(".f", LORRIRIA.Reports.MTReport.GetTimeBaseString(1));
        }

        [Fact]
        public void ADateRangeMadeWithItsDatesPassesANewEndToTheReport()
        {
            // a date range made with its dates (start, end, visible) writes a date set on it back to the report
            var children = new LORRIRIA.Reports.DataViewChildrenCollection();
            var start = new System.DateTime(2026, 1, 1, 0, 0, 0, System.DateTimeKind.Local);
            var range = new LORRIRIA.Reports.Grid.DateRangeViewModel(children, start, start.AddHours(1), true);
            range.EndDate = start.AddHours(2);
            Assert.Equal(start.AddHours(2), children.EndTime);
        }
    }
}
