/*
 * Bit flags for data widths; All, 0x0F, is the OR of all four.
 */
namespace VelleNix.Communications.CP2102N
{
    using System;

    [Flags]
    internal enum DataBits : ushort
    {
        None = 0x00,
        DataBits_5 = 0x01,
        DataBits_6 = 0x02,
        DataBits_7 = 0x04,
        DataBits_8 = 0x08,
        All = 0x0F
    }
}
