/*
 * OS management result codes 0 to 6; 0 means success, as in ErrorCode.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum OSManagementErrorCode : uint
    {
        Ok = 0,
        Unknown = 1,
        Invalidformat = 2,
        QueryYieldsNoAnswer = 3,
        RtcNotSet = 4,
        RtcCommandFailed = 5,
        QueryResponseValueNotValid = 6
    }
}
