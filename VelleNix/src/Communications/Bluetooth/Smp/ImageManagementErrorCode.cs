/*
 * Image management result codes, numbered 0 to 34 with no gaps and stored unsigned like ErrorCode.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum ImageManagementErrorCode : uint
    {
        /// <summary>
        /// Ok is 0 here, in ErrorCode and in OSManagementErrorCode, so a zero result means success
        /// under each of these enums.
        /// </summary>
        Ok = 0,
        Unknown = 1,
        FlashConfigQueryFaile = 2,
        NoImage = 3,
        NoTlvs = 4,
        InvalidTlv = 5,
        MultipleTlvHashesFound = 6,
        InvalidTlvSize = 7,
        HashNotFound = 8,
        NoFreeSlot = 9,
        FlashOpenFailed = 10,
        FlashReadFailed = 11,
        FlashWriteFailed = 12,
        FlashEraseFailed = 13,
        InvalidSlot = 14,
        NoFreeMemory = 15,
        FlashContextAlreadySet = 16,
        FlashContextNotSet = 17,
        FlashAreaDeviceNull = 18,
        InvalidPageOffset = 19,
        InvalidOffset = 20,
        InvalidLength = 21,
        InvalidImageHeader = 22,
        InvalidImageHeaderMagicValue = 23,
        InvalidHash = 24,
        InvalidFlashAddress = 25,
        VersionGetFailed = 26,
        CurrentVersionIsNewer = 27,
        ImageAlreadyPending = 28,
        InvalidImageVectorTable = 29,
        ImageTooLarge = 30,
        ImageDataOverrun = 31,
        ImageConfirmationDenied = 32,
        ImageSettingTestToActiveDenied = 33,
        /// <summary>
        /// 34 is the highest named value; casting a larger number to this enum gives a value with
        /// no member name.
        /// </summary>
        UnknownActiveSlot = 34 
    }
}
