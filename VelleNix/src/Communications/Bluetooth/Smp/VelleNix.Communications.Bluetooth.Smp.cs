/*
 * Each underlying value is one below its version number: Version2 is 1.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum SmpVersion
    {
        Version1 = 0,
        Version2 = 1
    }
}
