using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Core and model code against the code that calls it.
    /// </summary>
    public class PRTemp1001RevisionTests
    {
        [Fact]
        public void APRTemp1001OfAnotherRevisionIsNotRefused()
        {
            // The factory makes every PRTemp1001 (and its IS and Ex models) this class, whatever its revision.
            Assert.IsType<Definitions.Series1000.PRTemp1001>(Device.CreateVirtualDevice((int)Device.DeviceModel.PRTemp1001, "REV4.1", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.PRTemp1001IS>(Device.CreateVirtualDevice((int)Device.DeviceModel.PRTemp1001IS, "REV5.0", 0, "MEM128K"));
        }
    }
}
