using MTCommon.Extensions;
using Xunit;

namespace MTCommon.Tests
{
    public class BinaryTests
    {
        [Fact]
        public void BitTestReadsBitsFromTheLeastSignificantUp()
        {
            // Bit 0 is the least significant bit, and 0x80 sets only bit 7.
            Assert.True(((byte)0x80).BitTest(7));
            Assert.False(((byte)0x80).BitTest(0));
            Assert.True(((ushort)0x4000).BitTest(14));
            Assert.True(0x80000000u.BitTest(31));
            Assert.False(0x7FFFFFFFu.BitTest(31));
        }

        [Fact]
        public void BitSetAndBitClearChangeOnlyTheNamedBit()
        {
            Assert.Equal((byte)0x81, ((byte)0x01).BitSet(7));
            // BitSet with false clears the bit instead of setting it.
            Assert.Equal((byte)0x01, ((byte)0x81).BitSet(7, false));
            Assert.Equal((byte)0xBF, ((byte)0xFF).BitClear(6));
            Assert.Equal((ushort)0x8001, ((ushort)0x0001).BitSet(15, true));
            // Clearing bit 31 of all ones leaves 0x7FFFFFFF.
            Assert.Equal(0x7FFFFFFFu, 0xFFFFFFFFu.BitSet(31, false));
        }

        [Fact]
        public void ArrayBitTestReadsTheBytesAsOneBitStream()
        {
            // The bytes are read in order: 0x01 in byte 0 gives bit 0, and 0x80 in byte 1 gives
            // bit 8 + 7 = 15.
            var bytes = new byte[] { 0x01, 0x80 };
            Assert.True(bytes.BitTest(0));
            Assert.True(bytes.BitTest(15));
            Assert.False(bytes.BitTest(8));
            // Counted from the top of each byte instead.
            Assert.True(bytes.BitTest(7, true));
            // Counting from the top, byte 1's 0x80 is bit 8 and byte 0's 0x01 is bit 7.
            Assert.True(bytes.BitTest(8, true));
            Assert.False(bytes.BitTest(0, true));
        }

        [Fact]
        public void ToInt32ReadsLittleEndianAndShortArraysUnsigned()
        {
            // The first byte is the least significant.
            Assert.Equal(0x04030201, new byte[] { 1, 2, 3, 4 }.ToInt32());
            // Two bytes are read unsigned (0xFFFF is 65535). Four bytes fill the int, so
            // 0xFFFFFFFF is -1.
            Assert.Equal(65535, new byte[] { 0xFF, 0xFF }.ToInt32());
            Assert.Equal(-1, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }.ToInt32());
            Assert.Equal(0x00123456, new byte[] { 0x56, 0x34, 0x12 }.ToInt32());
        }

        [Fact]
        public void ToByteArrayWritesLittleEndianAndRoundTripsThroughToInt32()
        {
            Assert.Equal(new byte[] { 0x34, 0x12 }, 0x1234.ToByteArray(2));
            // Negative values are sign-extended across all five bytes.
            Assert.Equal(new byte[] { 0xFE, 0xFF, 0xFF, 0xFF, 0xFF }, (-2).ToByteArray(5));
            Assert.Equal(123456789, 123456789.ToByteArray(4).ToInt32());
        }

        [Fact]
        public void IsEqualToComparesLengthAndContent()
        {
            Assert.True(new byte[] { 1, 2 }.IsEqualTo(new byte[] { 1, 2 }));
            Assert.False(new byte[] { 1, 2 }.IsEqualTo(new byte[] { 1, 3 }));
            Assert.False(new byte[] { 1, 2 }.IsEqualTo(new byte[] { 1, 2, 0 }));
        }

        [Fact]
        public void DebugStringsAreHexWithSixteenBytesALineForTheWideForm()
        {
            Assert.Equal("01 A0 FF", new byte[] { 0x01, 0xA0, 0xFF }.ToDebugString());
            var bytes = new byte[17];
            bytes[16] = 0xAB;
            string[] lines = bytes.ToDebugString16W().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            // Seventeen bytes make a full line of sixteen plus a line of one, split at CRLF.
            Assert.Equal(2, lines.Length);
            // Sixteen two-digit pairs with single spaces between and none trailing: 16 × 3 − 1 =
            // 47.
            Assert.Equal(16 * 3 - 1, lines[0].Length);
            Assert.Equal("AB", lines[1]);
        }
    }
}
