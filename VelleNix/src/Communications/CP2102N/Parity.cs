/*
 * NoOptionsSelected (0) means no flag, while None (0x01) is a flag itself; All is 0x1F.
 */
namespace VelleNix.Communications.CP2102N
{
    using System;

    [Flags]
    internal enum Parity : byte
    {
        NoOptionsSelected = 0x00,
        None = 0x01,
        Odd = 0x02,
        Even = 0x04,
        Mark = 0x08,
        Space = 0x10,
        All = 0x1F
    }
}
