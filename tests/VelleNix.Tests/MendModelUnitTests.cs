using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using VelleNix.Units;
using Xunit;

namespace VelleNix.Tests
{
    public class MendModelUnitTests
    {
        // A batch start from a MicroTemp template goes to the loggers of the template's variant
        // (majors above 2 have the 100 °C range, majors up to 2 the 80 °C one), and no others.
        [Fact]
        public void AMicroTempTemplateMatchesOnlyLoggersOfItsVariant()
        {
            Device template = Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV3.0", 0, "MEM32K");

            Assert.True(template.IsCompatibleWithDevice(Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV4.0", 0, "MEM32K")));
            Assert.False(template.IsCompatibleWithDevice(Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV1.0", 0, "MEM32K")));
        }

        // A TransiTempII whose subtype marks the 10-second variant offers no 5-second rate and
        // starts at 10 seconds.
        [Fact]
        public void ATenSecondTransiTempIIOffersNoFiveSecondRate()
        {
            Device logger = Device.CreateVirtualDevice((int)Device.DeviceModel.TransiTempII, "REV2.0", 8, "MEM32K");

            Assert.DoesNotContain(logger.SupportedReadingRates, rate => rate.Seconds == 5);
            Assert.Equal(10, logger.ReadingRate.Seconds);
        }

        // A rate unit read back from a saved file (a graph's display unit) can be copied, and the
        // copy converts as the saved unit does.
        [Fact]
        public void ARateUnitReadBackFromAFileCanBeCopied()
        {
            var saved = (RateUnit)RateUnit.GetRateUnitFromTime(TemperatureC.Instance, 60);
            RateUnit loaded;
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, saved);
                stream.Position = 0;
                loaded = (RateUnit)formatter.Deserialize(stream);
            }

            RateUnit copy = loaded.Clone();

            Assert.Equal(loaded.Gain, copy.Gain);
            Assert.Equal(loaded.Offset, copy.Offset);
            Assert.Equal(loaded.Label, copy.Label);
        }
    }
}
