using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using VelleNix.Communications.MiWi;
using VelleNix.Helpers;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// What a wireless logger sends reaches its device as the MiWi manager hands it on: a targeted
    /// transmission frame, made here, through the program's RxPacket into MiWiDevice.AddIncomingPacket.
    /// </summary>
    public class WirelessReplyTests
    {
        static MiWiDevice NewLogger()
        {
            // As the manager's factory makes a logger that announced itself (it takes the online
            // class only for a MiWiManager, which needs a radio).
            return new Therm_A_Lert(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Therm_A_Lert)) { CommandSet = new CommandMiWi() };
        }

        /// <summary>
        /// A radio frame: header, address (command byte at 5), payload from 14, and the CRC the
        /// frame's last two bytes carry.
        /// </summary>
        static RxPacket Frame(params byte[] payload)
        {
            var bytes = new List<byte>(new byte[14]);
            bytes[0] = 0x2A;
            bytes[5] = (byte)MiWiCommands.REPORT_TARGETED_XMISSION;
            bytes.AddRange(payload);
            bytes.AddRange(new CRCGenerator(CRCGenerator.CRCType.CCITT).Generate(bytes.Skip(5).ToList()));
            var packet = new RxPacket(bytes.ToArray());
            Assert.False(packet.Failed);
            return packet;
        }

        [Fact]
        public void AReadingReportIsRaisedAsARealTimeReadingAndAcknowledged()
        {
            MiWiDevice logger = NewLogger();
            byte[] reading = Enumerable.Range(1, logger.ReadingByteLength).Select(i => (byte)(0x20 + i)).ToArray();
            DateTime taken = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            RealTimeReadingsRetrievedEventArgs raised = null;
            logger.RealTimeReadingCompleted += (sender, e) => raised = e;

            logger.AddIncomingPacket(Frame(new[] { (byte)MiWiCommands.REPORT_TXM_READING }.Concat(BitConverter.GetBytes(taken.ToMTInt())).Concat(reading).ToArray()));

            Device.ReadingValue value = Assert.Single(raised.Readings);
            Assert.Equal(taken, value.TimeStamp.ToUniversalTime());
            Assert.Equal(logger.TranslateRealTimeReading(reading).ChannelValues.Select(c => c.Value), value.ChannelValues.Select(c => c.Value));
            Assert.Same(value, logger.LastRealTimeValue);
            Assert.False(logger.SendQueueEmpty);
        }

        [Fact]
        public void AConfigurationAskedPartByPartIsWholeOnceTheLastPartLands()
        {
            Device source = Device.CreateVirtualDevice(Device.DeviceModel.Therm_A_Lert);
            source.ID = "Freezer 9";
            byte[] image = source.Configuration;
            MiWiDevice logger = NewLogger();

            logger.UpdateConfiguration();
            Assert.False(logger.SendQueueEmpty);
            for (int offset = 0; offset < image.Length; offset += 64)
            {
                Assert.False(logger.UpdatedConfiguration);
                logger.AddIncomingPacket(Frame(new byte[] { (byte)MiWiCommands.REPORT_TXM_CONFIGURATION_SEND, (byte)offset, (byte)(offset >> 8), 64 }.Concat(image.Skip(offset).Take(64)).ToArray()));
            }

            Assert.True(logger.UpdatedConfiguration);
            Assert.Equal(image, logger.Configuration);
            Assert.Equal("Freezer 9", logger.ID);
        }
    }
}
