using LORRIRIA.Reports.DSViewStates;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Faults found where code written after the first commit meets the first commit's callers.
    /// </summary>
    public class WrittenNewHunt4Tests
    {
        [Fact]
        public void AHumidityRatioSavedWithItsDeviceTemperatureSourceReadsBackAsTheLCSDevice()
        {
            // a saved report holds the source as its value; one version's code names it Device, the panel's LCSDevice
            Assert.Equal(TemperatureSource.LCSDevice, TemperatureSource.Device);
            Assert.Equal(TemperatureSource.LCSDevice, (TemperatureSource)1);
        }
    }
}
