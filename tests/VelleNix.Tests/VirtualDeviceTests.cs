using System;
using System.Collections.Generic;
using VelleNix;
using Xunit;

// Found loggers keep checking their stand-in in the background, and models share start-up tables: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelleNix.Tests
{
    public class VirtualDeviceTests
    {
        [Fact]
        public void VirtualDeviceIsBuiltForItsModelAndClonedAsAnotherEqualDevice()
        {
            byte[] modelInfo = ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes;
            byte[] configuration = new byte[64];

            // The factory picks the class from the model information bytes.
            Device device = Device.CreateVirtualDevice(modelInfo, configuration);
            Assert.IsType<Temp101>(device);

            Device clone = device.Clone();
            Assert.NotSame(device, clone);
            Assert.IsType<Temp101>(clone);
            Assert.Equal(device.ModelInfo, clone.ModelInfo);
            // Equals compares the two devices' contents, since the instances differ.
            Assert.True(device.Equals(clone));
        }

        [Fact]
        public void AnEditedClonesChangedSettingsAreItsOwnValues()
        {
            // The properties dialog writes what its edited clone reports against the logger it read.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            logger.ID = "Fridge";
            Device clone = logger.Clone();
            clone.ID = "Freezer 9";

            // Only the ID was changed, so exactly one parameter differs. It must be the clone's
            // own instance, as its value is what gets written.
            var changed = Assert.Single(clone.GetChangedConfigParameters(logger));
            Assert.Same(clone.ConfigParameters[Configuration.ConfigTypes.DeviceID], changed);
        }

        [Fact]
        public void EveryModelTheFactoryKnowsGivesAVirtualDeviceWithItsFactoryDefaults()
        {
            var failed = new List<string>();
            // Every model in the enum is tried. Ones the factory rejects as unsupported are
            // skipped, and any other exception is collected so one run names every failing model.
            foreach (Device.DeviceModel model in Enum.GetValues(typeof(Device.DeviceModel)))
            {
                try
                {
                    Device device = Device.CreateVirtualDevice(model);
                    Assert.Equal(device.GetType(), device.Clone().GetType());
                }
                catch (DeviceNotSupportedException)
                {
                }
                catch (Exception e)
                {
                    failed.Add(model + ": " + e.GetType().Name);
                }
            }
            Assert.Empty(failed);
        }

        [Fact]
        public void DownloadedBytesBecomeOneReadingPerReadingPeriod()
        {
            byte[] modelInfo = ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes;
            Device device = Device.CreateVirtualDevice(modelInfo, new byte[64]);
            // Three whole readings plus one extra byte.
            byte[] data = new byte[device.ReadingByteLength * 3 + 1];

            Dataset dataset = device.TranslateDataToReading(data, false, device);

            // the byte left over is no reading
            Assert.Equal(3, dataset.Count);
            // A zero interval would make the timestamp check below pass trivially.
            Assert.NotEqual(TimeSpan.Zero, device.ReadingRate.Interval);
            Assert.Equal(device.ReadingRate.Interval, dataset.Readings[2].TimeStamp - dataset.Readings[1].TimeStamp);
            // Each reading holds one value per channel of the device.
            Assert.All(dataset.Readings, r => Assert.Equal(device.Channels.Count, r.ChannelValues.Count));
        }
    }
}
