namespace VelleNix.Channels
{
    /// <summary>
    /// Channel subtypes of the Volt2000 voltage ranges, as the device reports them: 0 to 15 are the
    /// 16-bit bipolar ranges, 256 and 257 the unipolar ranges of one board and 512 and 513 those of
    /// the low-range board.
    /// </summary>
    internal static class ChannelSubTypes
    {
        internal const int V2K_PG15_16BITV = 0;
        internal const int V2K_PG30_16BITV = 1;
        internal const int V2K_PG5_16BITV = 2;
        internal const int V2K_PG2P5_16BITV = 3;
        internal const int V2K_PG1P25_16BITV = 4;
        internal const int V2K_PG10_16BITV = 5;
        internal const int V2K_PG78_16BITV = 8;
        internal const int V2K_PG156_16BITV = 9;
        internal const int V2K_PG313_16BITV = 10;
        internal const int V2K_PG625_16BITV = 11;
        internal const int V2K_PG1P25_LOW_16BITV = 12;
        internal const int V2K_PG2P5_LOW_16BITV = 13;
        internal const int V2K_PG7P5_LOW_16BITV = 14;
        internal const int V2K_PG12P5_LOW_16BITV = 15;
        internal const int V2K_PG2P5 = 256;
        internal const int V2K_PG5 = 257;
        internal const int V2K_PG2P5_LOW = 512;
        internal const int V2K_PG5_LOW = 513;
    }
}
