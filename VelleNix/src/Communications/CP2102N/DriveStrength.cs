/*
 * Low is implicitly 0 and High is 15, with nothing between.
 */
namespace VelleNix.Communications.CP2102N
{
    internal enum DriveStrength
    {
        Low,
        High = 15
    }
}
