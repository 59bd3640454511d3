using System.Collections.Generic;
using System.Linq;
using LoggerDevice;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// The high-temperature and 1000-series families' jobs as the program runs them.
    /// </summary>
    public class HiTempSeries1000Tests
    {
        [Fact]
        public void RevisionTwoLoggersAreMadeForTheRevisionsTheFactoryPicksThemFor()
        {
            // The factory's thresholds: a PR140 up to major 5 and above it, a HiTemp140 above 8, a TC101A above 3.
            Assert.IsType<PR140>(Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV5.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.PR140R2>(Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV6.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.HiTemp140R2>(Device.CreateVirtualDevice((int)Device.DeviceModel.HiTemp140, "REV9.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series101AR.TC101A22>(Device.CreateVirtualDevice((int)Device.DeviceModel.TC101A, "REV4.0", 0, "MEM128K"));
        }

        [Fact]
        public void APR140R2CalibrationReadingIsAskedForWithItsCrc()
        {
            // A PR140 of firmware 6 (the revision-2 board); the linearisation page asks it for its
            // raw pressure and temperature.
            Device device = Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV6.0", 0, "MEM128K");
            device.CommandSet = new Command { ConfigurationLength = device.Configuration.Length };
            var port = new LoggerStream(device);
            device.StreamProvider = new Provider { Stream = port };

            // The stand-in logger doesn't answer command 122; the frame it was sent is what counts here.
            Record.Exception(() => ((IPressureLinearisationDevice)device).GetCalibrationReading());

            // As the PR140 and the passivation command send their validated commands.
            List<byte> sent = port.Frames.Last(f => f[0] == 122);
            Assert.Equal(new byte[] { 122 }.Concat(port.CRC.Generate(new byte[] { 122 }.Concat(port.SerialBytes).ToArray())), sent);
        }
    }
}
