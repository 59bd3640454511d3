using VelleNix.Channels;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Measurement channels: a Keller pressure channel's limits, a process logger's ranges.
    /// </summary>
    public class MeasurementChannelTests
    {
        [Fact]
        public void AKellerPressureReadingInsideTheSensorRangeIsKept()
        {
            // A 0 - 100 psi absolute sensor (range index 7 in the subtype's high byte).
            var channel = new KellerPressure(0x0E00);

            Assert.Equal(50, channel.Clamp(50));
            Assert.True(channel.Resolution > 0);
        }

        private static Channel ProcessChannel(uint range)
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
            Channel wider = ProcessChannel(4), middle = ProcessChannel(5), narrower = ProcessChannel(6);
            byte[] bytes = { 0x00, 0x40, 0x00 };

            Assert.Equal(wider.SensorRange.Maximum / 2, middle.SensorRange.Maximum, 6);
            Assert.Equal(narrower.SensorRange.Maximum * 2, middle.SensorRange.Maximum, 6);
            Assert.Equal(narrower.TranslateBytesToReading(bytes, 0) * 2, middle.TranslateBytesToReading(bytes, 0), 6);
        }
    }
}
