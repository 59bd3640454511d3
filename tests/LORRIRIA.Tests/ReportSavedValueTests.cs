using System.Collections.ObjectModel;
using LORRIRIA.Reports.DSViewStates;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Faults found where code meets its callers.
    /// </summary>
    public class ReportSavedValueTests
    {
        [Fact]
        public void AHumidityRatioSavedWithItsDeviceTemperatureSourceReadsBackAsTheLCSDevice()
        {
            // a saved report holds the source as its value; one version's code names it Device, the panel's LCSDevice
            Assert.Equal(TemperatureSource.LCSDevice, TemperatureSource.Device);
            Assert.Equal(TemperatureSource.LCSDevice, (TemperatureSource)1);
        }

        [Fact]
        public void ADefaultThresholdStatisticIsCopiedWithItsUnit()
        {
            // a new statistics view and the default statistics dialog work on a copy of the saved defaults
            var stat = new LORRIRIA.Reports.Statistics.StatTypes.TimeAboveThreshold { Unit = VelleNix.Units.TemperatureC.Instance };
            var defaults = new ObservableCollection<LORRIRIA.Reports.Statistics.StatTypes.Statistic> { stat };

            var copy = defaults.DeepCopy();

            Assert.NotSame(stat, copy[0]);
            Assert.Same(VelleNix.Units.TemperatureC.Instance, ((LORRIRIA.Reports.Statistics.StatTypes.TimeAboveThreshold)copy[0]).Unit);
        }
    }
}
