/*
 * OS management command IDs as bytes; ID 1 has no member, and the list ends at 8.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum OSManagementCommandId : byte
    {
        Echo = 0,
        TaskStatistics = 2,
        MemoryPoolStatistics = 3,
        DateTimeString = 4,
        SystemReset = 5,
        McuMgrParameters = 6,
        OSAppInfo = 7,
        BootloaderInfo = 8
    }
}
