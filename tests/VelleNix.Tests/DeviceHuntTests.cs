using System.Linq;
using LoggerDevice;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// A logger's settings as the properties dialog writes them, on a stand-in logger.
    /// </summary>
    public class DeviceHuntTests
    {
        [Fact]
        public void AnAlarmEditedInTheSettingsIsWrittenToTheLogger()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.CryoTemp);
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = new LoggerStream(logger) };

            // As the properties dialog does: its clone is edited through the channel's alarm settings.
            Device settings = device.Clone();
            Device reference = settings.Clone();
            AlarmSettings alarm = settings.Channels.First(c => c.AlarmSettings != null).AlarmSettings;
            alarm.AlarmSetpoint.High = 30;
            alarm.Status.IsHighAlarmEnabled = true;

            Assert.Single(settings.GetChangedConfigParameters(reference));
            device.WriteSettings(settings);

            AlarmSettings written = device.Channels.First(c => c.AlarmSettings != null).AlarmSettings;
            Assert.InRange(written.AlarmSetpoint.High, 29.9, 30.1);
            Assert.True(written.Status.IsHighAlarmEnabled);
        }
    }
}
