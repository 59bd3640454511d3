/*
 * Stop-bit flags; All, 0x07, is the OR of the three settings.
 */
namespace VelleNix.Communications.CP2102N
{
    using System;

    [Flags]
    internal enum StopBits : byte
    {
        None = 0x00,
        StopBits_1 = 0x01,
        StopBits_1_5 = 0x02,
        StopBits_2 = 0x04,
        All = 0x07
    }
}
