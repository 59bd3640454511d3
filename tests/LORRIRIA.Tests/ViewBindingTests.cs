using System.Globalization;
using LORRIRIA.Workflows.WorkFlowTriggers;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// What the views' converters hand back to the properties they are bound to: the time trigger
    /// popup's weekday check boxes write its RecurrenceDayOfWeek flags (WPF's binding sets no Int32
    /// on an enum property).
    /// </summary>
    public class ViewBindingTests
    {
        [Fact]
        public void AWeekdayCheckBoxWritesBackTheTriggersWeekdayFlags()
        {
            var wednesday = new FlagTestToBoolConverter();

            Assert.Equal(false, wednesday.Convert(RecurrenceDayOfWeek.Monday, typeof(bool?), "4", CultureInfo.InvariantCulture));
            object back = wednesday.ConvertBack(true, typeof(RecurrenceDayOfWeek), "4", CultureInfo.InvariantCulture);

            Assert.Equal(RecurrenceDayOfWeek.Monday | RecurrenceDayOfWeek.Wednesday, Assert.IsType<RecurrenceDayOfWeek>(back));
        }
    }
}
