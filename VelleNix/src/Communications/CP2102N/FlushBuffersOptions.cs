/*
 * One flag per direction and event; All, 0x0F, sets all four.
 */
namespace VelleNix.Communications.CP2102N
{
    using System;

    [Flags]
    internal enum FlushBuffersOptions : byte
    {
        BufferFlushingDisabled = 0x00,
        FlushTxOnOpen = 0x01,
        FlushRxOnOpen = 0x02,
        FlushTxOnClose = 0x04,
        ClushRxOnClose = 0x08,
        All = 0x0F
    }
}
