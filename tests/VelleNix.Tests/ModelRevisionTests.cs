using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Loggers made for the firmware revisions the factory picks their classes for.
    /// </summary>
    public class ModelRevisionTests
    {
        [Fact]
        public void LoggersOfTheRevisionsTheirClassesAreMadeForAreNotRefused()
        {
            // The factory's thresholds: a 101A up to major 3 (an RHTemp101A of major 4 on the r4
            // board), an LCS140 up to major 5 on the older classes; and the revisions the classes
            // themselves tell apart: a TCTempX of major 6, a MicroTempR4 of an odd major, a
            // wireless CO2 logger of minor 2.
            Assert.IsType<Event101A>(Device.CreateVirtualDevice((int)Device.DeviceModel.Event101A, "REV3.1", 0, "MEM128K"));
            Assert.IsType<TC101A>(Device.CreateVirtualDevice((int)Device.DeviceModel.TC101A, "REV3.2", 0, "MEM128K"));
            Assert.IsType<RHTemp101A_r4>(Device.CreateVirtualDevice((int)Device.DeviceModel.RHTemp101A, "REV4.3", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.LCS140>(Device.CreateVirtualDevice((int)Device.DeviceModel.LCS140, "REV5.0", 0, "MEM128K"));
            Assert.IsType<TCTempX16>(Device.CreateVirtualDevice((int)Device.DeviceModel.TCTempX16, "REV6.0", 0, "MEM128K"));
            Assert.IsType<MicroTempR4>(Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTempR4, "REV3.0", 0, "MEM128K"));
            Assert.IsType<Definitions.WCO2RHTempOffline>(Device.CreateVirtualDevice((int)Device.DeviceModel.WCO2, "REV3.2", 0, "MEM128K"));
        }
    }
}
