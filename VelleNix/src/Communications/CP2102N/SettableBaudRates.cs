/*
 * One bit per baud rate, but bit order is not rate order: Baud_128000 is 0x10000 and Baud_115200
 * is 0x20000.
 */
namespace VelleNix.Communications.CP2102N
{
    using System;

    [Flags]
    internal enum SettableBaudRates
    {
        None = 0x00,
        Baud_75 = 0x01,
        Baud_110 = 0x02,
        Baud_134_5 = 0x04,
        Baud_150 = 0x08,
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
        Baud_56000 = 0x8000,
        Baud_128000 = 0x10000,
        Baud_115200 = 0x20000,
        Baud_57600 = 0x40000,
        User = 0x10000000,
        /// <summary>
        /// 0x7FFFF sets the 19 rate bits 0x01 to 0x40000, plus the User bit 0x10000000.
        /// </summary>
        All = 0x1007FFFF
    }
}
