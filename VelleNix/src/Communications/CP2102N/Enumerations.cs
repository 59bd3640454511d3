/*
 * Defines the settings for a serial bridge: buffer flushing, pin output mode, power and drive
 * levels, and masks of the parity, stop bit, data bit and baud rate options it supports. In the
 * flag enums each option has its own bit, so a set of options is built with bitwise OR and tested
 * with bitwise AND. Each All member is the OR of every single-bit member above it.
 */
namespace VelleNix.Communications.CP2102N
{
    /// <summary>
    /// Transmit and Receive buffer flushing options
    /// </summary>
    [System.Flags]
    internal enum FlushBuffersOptions : byte
    {
        /// <summary>
        /// Zero adds nothing when combined, so test for it with equality; HasFlag with a zero value
        /// is always true.
        /// </summary>
        BufferFlushingDisabled = 0x0,
        FlushTxOnOpen = 0x1,
        FlushRxOnOpen = 0x2,
        FlushTxOnClose = 0x4,
        ClushRxOnClose = 0x8,
        /// <summary>
        /// 0xF is the OR of the four flags; for example FlushTxOnOpen | FlushRxOnOpen gives 0x3.
        /// </summary>
        All = 0xF
    }

    internal enum PinMode
    {
        OpenDrain = 0x0,
        PushPull = 0x1
    }

    internal enum PowerMode
    {
        LowPower = 0x0,
        HighPower = 0x1
    }

    internal enum DriveStrength
    {
        Low = 0x0,
        /// <summary>
        /// High sets all four low bits (0xF), unlike the 0 and 1 used by the other two-value enums.
        /// </summary>
        High = 0xF
    }

    [System.Flags]
    internal enum Parity : byte
    {
        /// <summary>
        /// The zero value is the empty mask, which differs from None, the bit 0x1 for no parity.
        /// </summary>
        NoOptionsSelected = 0,
        None = 0x1,
        Odd = 0x2,
        Even = 0x4,
        Mark = 0x8,
        Space = 0x10,
        All = None | Odd | Even | Mark | Space
    }

    [System.Flags]
    internal enum StopBits : byte
    {
        /// <summary>
        /// Here None is the empty mask, not a bit as in Parity.
        /// </summary>
        None = 0,
        StopBits_1 = 0x1,
        StopBits_1_5 = 0x2,
        StopBits_2 = 0x4,
        All = StopBits_1 | StopBits_1_5 | StopBits_2
    }

    [System.Flags]
    internal enum DataBits : ushort
    {
        None = 0,
        DataBits_5 = 0x1,
        DataBits_6 = 0x2,
        DataBits_7 = 0x4,
        DataBits_8 = 0x8,
        All = DataBits_5 | DataBits_6 | DataBits_7 | DataBits_8
    }

    /// <summary>
    /// Bitmask identification
    /// </summary>
    [System.Flags]
    internal enum SettableBaudRates
    {
        None = 0,
        Baud_75 = 0x1,
        Baud_110 = 0x2,
        Baud_134_5 = 0x4,
        Baud_150 = 0x8,
        Baud_300 = 0x10,
        Baud_600 = 0x20,
        Baud_1200 = 0x40,
        Baud_1800 = 0x80,
        Baud_2400 = 0x100,
        Baud_4800 = 0x200,
        Baud_7200 = 0x400,
        Baud_9600 = 0x800,
        Baud_14400 = 0x1000,
        Baud_19200 = 0x2000,
        Baud_38400 = 0x4000,
        /// <summary>
        /// Bits follow declaration order, not rate order: Baud_128000 has 0x10000, below
        /// Baud_115200 and Baud_57600, so flag values do not sort by speed.
        /// </summary>
        Baud_56000 = 0x8000,
        Baud_128000 = 0x10000,
        Baud_115200 = 0x20000,
        Baud_57600 = 0x40000,
        User = 0x10000000,
        /// <summary>
        /// The 19 rate bits give 0x7FFFF; with User (0x10000000) All is 0x1007FFFF.
        /// </summary>
        All = Baud_75 |
                Baud_110 |
                Baud_134_5 |
                Baud_150 |
                Baud_300 |
                Baud_600 |
                Baud_1200 |
                Baud_1800 |
                Baud_2400 |
                Baud_4800 |
                Baud_7200 |
                Baud_9600 |
                Baud_14400 |
                Baud_19200 |
                Baud_38400 |
                Baud_56000 |
                Baud_128000 |
                Baud_115200 |
                Baud_57600 |
                User
    }
}
