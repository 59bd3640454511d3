using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VelleNix;
using Xunit;

namespace VelleNix.Tests
{
    public class DatasetSerializationTests
    {
        [Fact]
        public void AWrittenDatasetIsCreatedBackWithItsReadingsRateAndTimes()
        {
            // The download date is set after construction, so the round trip must carry it
            // separately from the readings and their times.
            var start = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Local);
            var first = new Device.ReadingData(21.5, Device.ReadingStatus.OK, "door opened");
            // Only the first channel of the first reading meets a threshold, so the copy must not
            // share threshold lists between channels or readings.
            first.MetAlarmThresholds.Add(new Device.ReadingAlarmThreshold(Device.ReadingAlarmThresholdType.High, 20, null));
            var readings = new List<Device.ReadingValue>
            {
                new Device.ReadingValue(new[] { first, new Device.ReadingData(40) }, start) { Annotation = "start" },
                new Device.ReadingValue(new[] { new Device.ReadingData(22), new Device.ReadingData(41) }, start.AddMinutes(1)),
            };
            // The last argument comes back as IsRealtime on the copy.
            var dataset = new Dataset(null, new Device.ReadingRateInfo(60), readings, true);
            var downloaded = new DateTime(2026, 3, 2, 9, 30, 0, DateTimeKind.Local);
            dataset.UpdateDownloadDate(downloaded);

            // GetObjectData and Create are called directly with no formatter or stream, so only
            // the dataset's own field handling is exercised.
            var info = new SerializationInfo(typeof(Dataset), new FormatterConverter());
            var context = new StreamingContext(StreamingContextStates.All);
            dataset.GetObjectData(info, context);
            Dataset copy = Dataset.Create(info, context);

            Assert.True(copy.IsRealtime);
            Assert.Equal(60, copy.ReadingRate.Seconds);
            Assert.Equal(downloaded, copy.DownloadTime);
            Assert.Equal(new[] { start, start.AddMinutes(1) }, copy.Time);
            // The readings were built without numbers, and the copy numbers them from one in
            // order.
            Assert.Equal(new[] { 1, 2 }, new[] { copy.Readings[0].Number, copy.Readings[1].Number });
            Assert.Equal("start", copy.Readings[0].Annotation);
            Assert.Equal(21.5, copy.Readings[0].ChannelValues[0].Value);
            Assert.Equal("door opened", copy.Readings[0].ChannelValues[0].Annotation);
            Assert.Equal(41, copy.Readings[1].ChannelValues[1].Value);
            var threshold = Assert.Single(copy.Readings[0].ChannelValues[0].MetAlarmThresholds);
            Assert.Equal(Device.ReadingAlarmThresholdType.High, threshold.Type);
            Assert.Equal(20, threshold.Value);
            Assert.Empty(copy.Readings[1].ChannelValues[0].MetAlarmThresholds);
        }
    }
}
