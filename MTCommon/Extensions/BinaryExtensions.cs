namespace MTCommon.Extensions
{
    /// <summary>
    /// Single-bit tests and edits. Bit 0 is the least significant bit; the edits return the new value.
    /// </summary>
    public static class BinaryExtensions
    {
        public static bool BitTest(this byte value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        public static bool BitTest(this ushort value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        public static bool BitTest(this int value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        public static bool BitTest(this uint value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        /// <summary>
        /// Tests bit <paramref name="index"/> of the array read as one bit stream: byte index / 8,
        /// bit index % 8 of that byte, counted from its least significant bit, or from its most
        /// significant bit when <paramref name="msbFirst"/> is set.
        /// </summary>
        public static bool BitTest(this byte[] bytes, int index, bool msbFirst = false)
        {
            int bit = index % 8;
            return bytes[index / 8].BitTest(msbFirst ? 7 - bit : bit);
        }

        public static byte BitSet(this byte value, int bit, bool state = true)
        {
            return state ? (byte)(value | (1 << bit)) : (byte)(value & ~(1 << bit));
        }

        public static ushort BitSet(this ushort value, int bit, bool state = true)
        {
            return state ? (ushort)(value | (1 << bit)) : (ushort)(value & ~(1 << bit));
        }

        public static int BitSet(this int value, int bit, bool state = true)
        {
            return state ? value | (1 << bit) : value & ~(1 << bit);
        }

        public static uint BitSet(this uint value, int bit, bool state = true)
        {
            return state ? value | (1u << bit) : value & ~(1u << bit);
        }

        public static byte BitClear(this byte value, int bit)
        {
            return value.BitSet(bit, false);
        }
    }
}
