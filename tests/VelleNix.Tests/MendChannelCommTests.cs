using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Channels read as the loggers built for them hold them.
    /// </summary>
    public class MendChannelCommTests
    {
        private static Channels.Channel ProcessChannel(uint range)
        {
            // Bits 24 to 27 of the subtype pick the process logger's range in a 1-2-5 sequence.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Process101A);
            ModelInformation defaults = logger.ModelInformation;
            uint subtype = (defaults.Subtype & ~0x0F000000u) | (range << 24);
            ModelInformation info = ModelInformation.ParseModelInformation(Device.DeviceModel.Process101A, defaults.Revision, subtype, defaults.Memory);
            return Device.CreateVirtualDevice(info.Bytes, logger.Configuration).MeasurementChannels[0];
        }

        [Fact]
        public void AProcessLoggerOnTheMiddleRangeReadsBetweenItsNeighbours()
        {
            Channels.Channel wider = ProcessChannel(4), middle = ProcessChannel(5), narrower = ProcessChannel(6);
            byte[] bytes = { 0x00, 0x40, 0x00 };

            Assert.Equal(wider.SensorRange.Maximum / 2, middle.SensorRange.Maximum, 6);
            Assert.Equal(narrower.SensorRange.Maximum * 2, middle.SensorRange.Maximum, 6);
            Assert.Equal(narrower.TranslateBytesToReading(bytes, 0) * 2, middle.TranslateBytesToReading(bytes, 0), 6);
        }
    }
}
