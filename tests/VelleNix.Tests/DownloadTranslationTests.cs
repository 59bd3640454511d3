using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Families' downloads translated as the download hands them their memory.
    /// </summary>
    public class DownloadTranslationTests
    {
        [Fact]
        public void APRTrans1000TriggerMarksTheReadingAtTheTriggerTime()
        {
            // One trigger record: its time (0 ms after the start), 32 pre-trigger slots of which the
            // first 2 are empty, 10 readings after the trigger, then erased memory.
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.PRTrans1000);
            device.TriggerCount = 1;
            var data = new List<byte> { 0, 0, 0, 0 };
            data.AddRange(new byte[4]);
            data.AddRange(Enumerable.Repeat(new byte[] { 0x01, 0x00 }, 40).SelectMany(b => b));
            data.AddRange(Enumerable.Repeat((byte)0xFF, 256 - data.Count));

            Dataset dataset = device.TranslateDataToReading(data.ToArray(), false, device);

            // 30 readings before the trigger, so the 31st is taken at the trigger time.
            Assert.Equal(40, dataset.Readings.Count);
            Assert.Equal(30, dataset.Readings.ToList().FindIndex(r => r.ChannelValues[0].Status == Device.ReadingStatus.TriggerStart));
        }

        [Fact]
        public void APRTrans1000TriggerIsTimedAtTheRateOfTheSettingsItIsTranslatedWith()
        {
            // The record above, translated with settings whose reading rate is not the logger's own.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.PRTrans1000);
            Device settings = Device.CreateVirtualDevice(Device.DeviceModel.PRTrans1000);
            settings.TriggerCount = 1;
            settings.ReadingRate = settings.SupportedReadingRates.First(r => r.Seconds != logger.ReadingRate.Seconds);
            var data = new List<byte> { 0, 0, 0, 0 };
            data.AddRange(new byte[4]);
            data.AddRange(Enumerable.Repeat(new byte[] { 0x01, 0x00 }, 40).SelectMany(b => b));
            data.AddRange(Enumerable.Repeat((byte)0xFF, 256 - data.Count));

            Dataset dataset = logger.TranslateDataToReading(data.ToArray(), false, settings);

            // The trigger record is 0 ms after the start, so the trigger reading is taken at the start.
            Assert.Equal(settings.StartDate.ToUniversalTime().ToLocalTime(), dataset.Readings[30].TimeStamp);
        }

        [Fact]
        public void A2000SeriesSensorUnpluggedAndBackIsMarkedInTheDownload()
        {
            // Three QuadRTD2000 readings (four 3-byte channels); the first probe answers "unplugged" (1) in the second.
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.QuadRTD2000);
            byte[] good = { 0x31, 0x32, 0x33, 0x31, 0x32, 0x33, 0x31, 0x32, 0x33, 0x31, 0x32, 0x33 };
            byte[] unplugged = { 0x01, 0x00, 0x00, 0x31, 0x32, 0x33, 0x31, 0x32, 0x33, 0x31, 0x32, 0x33 };

            Dataset dataset = device.TranslateDataToReading(good.Concat(unplugged).Concat(good).ToArray(), false, device);

            // The last good reading before is marked unplugged, the first good one after breaks the line.
            Assert.False(string.IsNullOrEmpty(dataset.Readings[0].ChannelValues[0].Annotation));
            Assert.Equal(Device.ReadingStatus.Discontinuity, dataset.Readings[2].ChannelValues[0].Status);
        }

        [Fact]
        public void AThermocoupleLoggerInMillivoltsReadsAnUnpluggedSensor()
        {
            // A VFC2000 (RTD, then thermocouple) set to millivolts: the thermocouple answers the signed code 0x8001.
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.VFC2000);
            ((Configuration.ThermocoupleTypeConfigParameter)device.ConfigParameters[Configuration.ConfigTypes.SpecialDeviceType]).Value = Configuration.ThermocoupleTypes.Millivolts;

            Device.ReadingValue reading = device.TranslateRealTimeReading(new byte[] { 0x00, 0x19, 0x01, 0x80 });

            Assert.Equal(Device.ReadingStatus.Unplugged, reading.ChannelValues[1].Status);
        }
    }
}
