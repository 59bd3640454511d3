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
    }
}
