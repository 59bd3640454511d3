using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LORRIRIA;
using LORRIRIA.Alarming;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The device jobs whose work the program does without WPF or hardware: the real-time alarm
    /// conditions taken from a logger's own alarm settings (here a VelleNix virtual device), and
    /// the packets the direct-communication window shows.
    /// </summary>
    public class DeviceJobTests
    {
        [Fact]
        public void RealtimeAlarmConditionsComeFromTheEnabledChannelAlarms()
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.CryoTemp);
            // The expected ConditionIndex is the position in Channels of the first channel that
            // has alarm settings.
            int index = device.Channels.ToList().FindIndex(c => c.AlarmSettings != null);
            // Every channel alarm is switched off first, so the one enabled below is the only
            // condition. Assert.Single would fail if the virtual device came with any alarm
            // already on.
            foreach (var channel in device.Channels.Where(c => c.AlarmSettings != null))
            {
                channel.AlarmSettings.Status.IsHighAlarmEnabled = false;
                channel.AlarmSettings.Status.IsLowAlarmEnabled = false;
            }
            var alarmed = device.Channels[index];
            alarmed.AlarmSettings.AlarmSetpoint.High = 30;
            alarmed.AlarmSettings.Status.IsHighAlarmEnabled = true;

            AlarmCondition condition = Assert.Single(device.GetEnabledAlarmConditions());

            Assert.Equal(AlarmRuleThreshold.Above, condition.Threshold);
            Assert.Equal(30, condition.Reading);
            Assert.Equal(index, condition.ConditionIndex);
        }

        [Fact]
        public void AlarmThresholdsIncludeTheSetpointAndOnlyAboveAndBelowTrigger()
        {
            var above = new AlarmCondition { Threshold = AlarmRuleThreshold.Above, Reading = 30 };
            var below = new AlarmCondition { Threshold = AlarmRuleThreshold.Below, Reading = -5 };
            var changesBy = new AlarmCondition { Threshold = AlarmRuleThreshold.ChangesBy, Reading = 1 };

            // The setpoint itself triggers: 30.0 is equal to Reading and counts as reached, and
            // -5.0 does the same for Below.
            Assert.True(30.0.HasReachedAlarmThreshold(above));
            Assert.False(29.9.HasReachedAlarmThreshold(above));
            Assert.True((-5.0).HasReachedAlarmThreshold(below));
            Assert.False((-4.9).HasReachedAlarmThreshold(below));
            // ChangesBy never triggers in this check, even for a value far from its reading.
            Assert.False(100.0.HasReachedAlarmThreshold(changesBy));
        }

        [Fact]
        public void DirectCommunicationPacketShowsItsTimeThenItsBytesInHex()
        {
            var time = new DateTime(2020, 1, 2, 3, 4, 5);
            var packet = new CommunicationPacket(time, new byte[] { 0x0A, 0xFF, 0x00 }, SerialDirection.PCTransmit, false);

            // The time's ToString, a newline, then each byte as two uppercase hex digits followed
            // by a space, so the text ends with a trailing space.
            Assert.Equal(time.ToString() + Environment.NewLine + "0A FF 00 ", packet.ToString());
        }

        [Fact]
        public void ASavedSettingsTemplateReadsBackAsItsLoggersModelAndConfiguration()
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new DevTemplate { Name = "Freezer", Device = device });
            // Rewind, or Deserialize would start reading at the end of the stream.
            stream.Position = 0;

            var read = (DevTemplate)new BinaryFormatter().Deserialize(stream);

            Assert.Equal("Freezer", read.Name);
            Assert.Equal(device.ModelInformation.Model, read.Device.ModelInformation.Model);
            Assert.Equal(device.Configuration, read.Device.Configuration);
        }

        [Fact]
        public void CloudSeriesOfOneLoggerRunGroupIntoOneDataset()
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            device.SerialNumber = "A12345";
            // Two devices are built from the same model bytes and configuration, and the comparer
            // must count them as one logger. The query is lazy, so each enumeration builds new
            // instances.
            var series = new[] { 1, 2 }.Select(i => Device.CreateVirtualDevice(device.ModelInformation.Bytes, device.Configuration));

            Assert.Single(series.GroupBy(d => d, new global::DeviceEqualityComparer()));
        }
    }
}
