using VelleNix.Channels;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// Shock loggers of the 128-byte family (Shock101, UltraShock, TSR101): axis readings and
    /// their calibration offsets in the logger's byte order.
    /// </summary>
    public class ShockChannelTests
    {
        [Fact]
        public void ABigEndianShockAxisReadsItsHighByteFirst()
        {
            // Range 10 (±250 g): 0x8400 is 1024 counts above the zero-g midscale 0x8000.
            var channel = new UnsignedShockChannel(10, Endianness.BigEndian, null, "X");

            Assert.Equal(1024 / 65536.0 / 0.0016, channel.TranslateBytesToReading(new byte[] { 0x84, 0x00 }, 0), 6);
            Assert.Equal(new byte[] { 0x84, 0x00 }, channel.TranslateReadingToBytes(new byte[2], 1024 / 65536.0 / 0.0016, 0));
        }

        [Fact]
        public void ABigEndianShockOffsetReadsItsHighByteFirst()
        {
            // Format 10, two bytes: 0x0040 is 64 counts, 64 / 65536 / 0.0016 = 0.61 g.
            var offset = new OffsetADXLShock(0, Endianness.BigEndian, 10, 0.0016);
            offset.Update(new byte[] { 0x00, 0x40 });

            Assert.Equal(0.61, offset.Value, 6);
        }
    }
}
