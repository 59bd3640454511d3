/*
 * Image management command IDs as bytes; IDs 2 to 4 have no member.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum ImageManagementCommandId : byte
    {
        State = 0,
        Upload = 1,
        Erase = 5,
        SlotInfo = 6
    }
}
