using System.Linq;
using System.Reflection;
using LoggerDevice;
using VelleNix.Communications;
using VelleNix.Communications.Bluetooth;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// A logger's settings as the properties dialog writes them, on a stand-in logger; a logger
    /// leaving its provider.
    /// </summary>
    public class LoggerSettingsTests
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

        [Fact]
        public void AnAlarmIsReadThroughTheLoggersOwnCalibration()
        {
            // The logger has a 0.5 offset and its high alarm at 30, stored in its raw units.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.CryoTemp);
            logger.MeasurementChannels[0].Calibration[0] = 0.5;
            AlarmSettings alarm = logger.Channels[0].AlarmSettings;
            alarm.AlarmSetpoint.High = 30;
            logger.ConfigParameters[ConfigTypes.AlarmSettings].UpdateBytes();

            // As a provider's search makes the device of the logger it finds.
            Device device = Device.Identify(new Provider { Stream = new LoggerStream(logger) });

            Assert.Equal(30, device.Channels[0].AlarmSettings.AlarmSetpoint.High, 1);
        }
    
        [Fact]
        public void ACableLoggerWhoseSerialNumberWasRewrittenLeavesItsProviderWhenItGoesOffline()
        {
            var provider = new SingleDeviceProvider(new LoggerStream(Device.CreateVirtualDevice(Device.DeviceModel.Temp101)));
            try
            {
                Device device = Device.Identify(provider);
                typeof(SingleDeviceProvider).GetMethod("OnLoggerAttached", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Device) }, null)
                    .Invoke(provider, new object[] { device });

                // As a serial number write reads the new serial back; then the logger is taken away.
                device.SerialNumber = "7654321";
                provider.DeviceSignalExit(device);

                // Kept, the logger would hold the cable's provider, which searches only while empty.
                Assert.Empty(provider.AttachedDevices);
            }
            finally
            {
                provider.Dispose();
            }
        }

        // A 101-series logger taken off its cable goes offline, so the cable's provider, which
        // searches only while it holds no logger, finds the next one plugged in.
        [Fact]
        public void ACableLoggerTakenOffItsCableGoesOffline()
        {
            var provider = new Provider { Stream = new LoggerStream(Device.CreateVirtualDevice(Device.DeviceModel.Temp101)) };
            Device device = Device.Identify(provider);
            try
            {
                // A port no logger answers on.
                provider.Stream = new WirelessOperationTests.Radio();
                for (int i = 0; i < 150 && device.COMConnected; i++)
                    System.Threading.Thread.Sleep(100);

                Assert.False(device.COMConnected);
            }
            finally
            {
                device.Dispose();
            }
        }

        [Fact]
        public void ABluetoothLoggerThatGoesOfflineLeavesItsProviderSoItCanBeListedAgain()
        {
            var provider = new BluetoothDeviceProvider(new BluetoothProviderStream());
            try
            {
                // The provider lists a logger under its Bluetooth id, as its advertisement handling does.
                Device logger = Device.CreateVirtualDevice(Device.DeviceModel.BTemp);
                typeof(BluetoothDeviceProvider).GetMethod("OnLoggerAttached", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string), typeof(Device) }, null)
                    .Invoke(provider, new object[] { "BT-1", logger });
                Assert.Single(provider.AttachedDevices);

                // As a logger that goes offline tells its provider (Device.MakeOffline).
                provider.DeviceSignalExit(logger);

                Assert.Empty(provider.AttachedDevices);
            }
            finally
            {
                provider.Dispose();
            }
        }
    }
}
