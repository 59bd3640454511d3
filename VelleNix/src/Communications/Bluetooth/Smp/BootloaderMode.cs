/*
 * Bootloader modes as numeric codes; Unknown is -1, so 0 stays SingleApplication.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum BootloaderMode
    {
        Unknown = -1,
        SingleApplication = 0,
        SwapWithScratch = 1,
        Overwrite = 2,
        SwapNoScratch = 3,
        DirectXipNoRevert = 4,
        DirectXipWithRevert = 5,
        RamLoader = 6,
    }
}
