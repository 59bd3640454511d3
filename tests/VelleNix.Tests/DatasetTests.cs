using System;
using System.Collections.Generic;
using System.Text;
using VelleNix;
using Xunit;

namespace VelleNix.Tests
{
    public class DatasetTests
    {
        private static Device.ReadingValue Reading(DateTime time, params double[] values)
        {
            var data = new List<Device.ReadingData>();
            foreach (double value in values)
                data.Add(new Device.ReadingData(value));
            return new Device.ReadingValue(data, time);
        }

        [Fact]
        public void AddedReadingsAreNumberedFromOneAndReportedOnceWithTheirTimes()
        {
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            // Numbering starts with this reading, so the added ones must continue at 2 and 3.
            var dataset = new Dataset(null, null, new List<Device.ReadingValue> { Reading(start, 1) });
            var added = new List<DataPointsAddedEventArgs>();
            dataset.DataPointsAdded += (s, e) => added.Add(e);

            // Both readings go in one call, and the event must fire once carrying both of them.
            dataset.AddReadings(new[] { Reading(start.AddMinutes(1), 2), Reading(start.AddMinutes(2), 3) });

            Assert.Equal(new[] { 1, 2, 3 }, new[] { dataset.Readings[0].Number, dataset.Readings[1].Number, dataset.Readings[2].Number });
            Assert.Single(added);
            Assert.Equal(2, added[0].Values.Count);
            Assert.Equal(new[] { start, start.AddMinutes(1), start.AddMinutes(2) }, dataset.Time);
            Assert.Equal(start.AddMinutes(2), dataset.EndTime);
        }

        [Fact]
        public void ChangingAChannelAnnotationNamesTheChannelOnItsReading()
        {
            var reading = Reading(DateTime.Now, 1, 2, 3);
            var channels = new List<int>();
            reading.AnnotationChanged += (r, e) => channels.Add(e.ChannelIndex);

            reading.ChannelValues[2].Annotation = "door opened";
            // Setting the same text a second time must raise no second event.
            reading.ChannelValues[2].Annotation = "door opened";

            Assert.Equal(new[] { 2 }, channels);
        }

        [Fact]
        public void Crc16ModbusMatchesTheStandardCheckValueAndTestsLowByteFirst()
        {
            // "123456789" is the usual check input for CRC-16/MODBUS, whose check value 0x4B37
            // goes out low byte first as 0x37, 0x4B.
            var crc = new CRCGenerator(CRCGenerator.CRCType.CRC16Modbus);
            var data = new List<byte>(Encoding.ASCII.GetBytes("123456789"));

            byte[] value = crc.Generate(data);
            Assert.Equal(new byte[] { 0x37, 0x4B }, value);

            // With its CRC appended the data passes Test, and flipping one bit of the first byte
            // must make it fail.
            data.AddRange(value);
            Assert.True(crc.Test(data));
            data[0] ^= 1;
            Assert.False(crc.Test(data));
        }

        [Fact]
        public void ATypeBThermocoupleReadingShowsItsTemperatureBetween250And700Degrees()
        {
            // 1.2419 mV is 500 °C on the type B reference table.
            var channel = new VelleNix.Channels.Type4ThermocoupleChannel { ThermocoupleType = VelleNix.Configuration.ThermocoupleTypes.B };

            // The range allows 0.1 °C either side of the table value.
            Assert.InRange(channel.ConvertToDisplayUnit(1.2419), 499.9, 500.1);
        }
    }
}
