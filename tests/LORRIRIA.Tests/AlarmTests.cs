using LORRIRIA.Alarming;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Which loggers a real-time alarm condition watches: the condition's device (model and serial)
    /// against the connected loggers.
    /// </summary>
    public class AlarmTests
    {
        static Device Logger(Device.DeviceModel model, string serial)
        {
            Device device = Device.CreateVirtualDevice(model);
            device.SerialNumber = serial;
            return device;
        }

        [Fact]
        public void AConditionWatchesItsLoggerOrWithNoSerialEveryLoggerOfItsModel()
        {
            Device freezer = Logger(Device.DeviceModel.CryoTemp, "A1001");
            Device fridge = Logger(Device.DeviceModel.CryoTemp, "A1002");
            // Same serial as the freezer but another model, so a match needs the model as well as
            // the serial.
            Device otherModel = Logger(Device.DeviceModel.Temp101A, "A1001");

            var one = new ConditionDevice(Device.DeviceModel.CryoTemp, "A1001");
            Assert.True(one.Equals(freezer));
            Assert.False(one.Equals(fridge));
            Assert.False(one.Equals(otherModel));

            // An empty serial matches every serial of its model, but never a logger of another
            // model.
            var any = new ConditionDevice(Device.DeviceModel.CryoTemp, string.Empty);
            Assert.True(any.Equals(freezer));
            Assert.True(any.Equals(fridge));
            Assert.False(any.Equals(otherModel));
        }
    }
}
