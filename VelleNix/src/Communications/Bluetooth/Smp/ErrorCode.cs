/*
 * Generic SMP result codes, stored unsigned; Ok (0) means success.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum ErrorCode : uint
    {
        Ok = 0,
        Unknown = 1,
        OutOfMemory = 2,
        InvalidInput = 3,
        TimedOut = 4,
        EntryDoesNotExist = 5,
        InvalidState = 6,
        ResponseTooLong = 7,
        NotSupported = 8,
        Corrupt = 9,
        Busy = 10,
        AccessDenied = 11,
        ProtocolTooOld = 12,
        ProtocolTooNew = 13,
        /// <summary>
        /// Values 14 to 255 have no member; UserDefined jumps to 256.
        /// </summary>
        UserDefined = 256
    }
}
