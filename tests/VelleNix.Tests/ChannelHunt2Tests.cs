using VelleNix.Channels;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Measurement channels: a Keller pressure channel's limits.
    /// </summary>
    public class ChannelHunt2Tests
    {
        [Fact]
        public void AKellerPressureReadingInsideTheSensorRangeIsKept()
        {
            // A 0 - 100 psi absolute sensor (range index 7 in the subtype's high byte).
            var channel = new KellerPressure(0x0E00);

            Assert.Equal(50, channel.Clamp(50));
            Assert.True(channel.Resolution > 0);
        }
    }
}
