using System.Collections.Generic;
using System.ComponentModel;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Faults found where code meets its callers.
    /// </summary>
    public class ReportGridUnitTests
    {
        [Fact]
        public void AReadingConvertedToANewUnitReachesTheGridsCell()
        {
            // a grid's value cell binds to Values[i].HighPoint of its row, which holds the view's own point
            var value = new VelleNix.Device.ReadingData(20, VelleNix.Device.ReadingStatus.OK, null);
            var reading = new VelleNix.Device.ReadingValue(new[] { value }, new System.DateTime(2026, 1, 1, 0, 0, 0, System.DateTimeKind.Utc));
            var set = new VelleNix.Dataset(VelleNix.Device.CreateVirtualDevice(VelleNix.Device.DeviceModel.Temp101A), new VelleNix.Device.ReadingRateInfo(10), new List<VelleNix.Device.ReadingValue> { reading });
            var view = new LORRIRIA.Reports.DatasetViewState(set, 0, VelleNix.Units.TemperatureC.Instance);
            var point = view.Values[0];
            var changed = new List<string>();
            ((INotifyPropertyChanged)point).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            view.Unit = VelleNix.Units.TemperatureF.Instance;

            Assert.Equal(68, point.HighPoint, 1);
            Assert.Contains("HighPoint", changed);
        }
    }
}
