using System.Collections.Generic;
using VelleNix.Communications.MiWi;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Radio jobs of the MiWi manager through the written-new lists it hands its packets to.
    /// </summary>
    public class CommHunt2Tests
    {
        [Fact]
        public void ABeaconsPongSignalIsStoredInPercentAsTheBeaconScalesIt()
        {
            // A hardware pong (not CRC-checked): header, address from 1 (command byte at 5), and the
            // signal strength and link quality in its last two bytes.
            var bytes = new List<byte>(new byte[14]);
            bytes[0] = 0x2A;
            bytes[5] = (byte)MiWiCommands.REPORT_HWPONG;
            bytes.AddRange(new byte[] { 128, 64 });
            var pong = new RxPacket(bytes.ToArray());
            Assert.False(pong.Failed);
            var beacons = new BeaconList();
            beacons.Add(new RFC1000Beacon(pong.Address, System.DateTime.UtcNow, new byte[61]));

            beacons.ProcessRSSI(pong);

            RFC1000Beacon beacon = beacons.Get(pong.Address.LongAddress);
            Assert.Equal(50.0, beacon.MyRSSI);
            Assert.Equal(25.0, beacon.MyLQI);
        }

        [Fact]
        public void AHiTemp140X2FPLoggerIsNamedAsTheProgramNamesItsModel()
        {
            Device.DeviceModel model = Device.DeviceModel.HiTemp140X2_FP;

            Device device = Device.GetNewLogger(ModelInformation.CreateDefaultModelInfo(model), null, Command.GetCommandSet(model));

            Assert.StartsWith("HiTemp140X2-FP ", device.Name);
        }
    }
}
