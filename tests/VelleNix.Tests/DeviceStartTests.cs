using System;
using System.Linq;
using LoggerDevice;
using VelleNix.Communications;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// The start of several loggers with one set of settings, on stand-in loggers.
    /// </summary>
    public class DeviceStartTests
    {
        private static Device Attach(string id, string serialNumber, int address, out LoggerStream stream)
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101);
            logger.ID = id;
            logger.SerialNumber = serialNumber;
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = (uint)address;
            stream = new LoggerStream(logger);
            // The device sees the logger only through its stream.
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = stream };
            return device;
        }

        [Fact]
        public void LoggersStartedWithTheFirstOnesSettingsKeepTheirOwnIDAndSerialNumber()
        {
            LoggerStream stream;
            Device first = Attach("FRIDGE", "1111111", 0, out stream);
            // The first stream is overwritten because only the devices are checked.
            Device second = Attach("FREEZ", "2222222", 0, out stream);

            // The start dialog's settings are a clone of the first logger, given to each as a copy.
            Device template = first.Clone();
            template.SetStartDelay(120);
            foreach (Device device in new[] { first, second })
            {
                // Each start gets its own clone, so nothing one start does to its settings reaches
                // the next. The template's ID and serial number are the first logger's, and
                // neither may end up on the second.
                device.Start(false, template.Clone());
            }

            Assert.Equal("FRIDGE", first.ID);
            Assert.Equal("1111111", first.SerialNumber);
            Assert.Equal("FREEZ", second.ID);
            Assert.Equal("2222222", second.SerialNumber);
            // The shared start delay still reaches the second logger.
            Assert.Equal(120, ((TimeConfigParameter)second.ConfigParameters[ConfigTypes.StartDelay]).Value, 0);
        }
    }
}
