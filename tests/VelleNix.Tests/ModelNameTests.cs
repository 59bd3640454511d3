using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Model names the program shows, from its name table.
    /// </summary>
    public class ModelNameTests
    {
        [Fact]
        public void AHiTemp140X2FPLoggerIsNamedAsTheProgramNamesItsModel()
        {
            Device.DeviceModel model = Device.DeviceModel.HiTemp140X2_FP;

            Device device = Device.GetNewLogger(ModelInformation.CreateDefaultModelInfo(model), null, Command.GetCommandSet(model));

            Assert.StartsWith("HiTemp140X2-FP ", device.Name);
        }
    }
}
