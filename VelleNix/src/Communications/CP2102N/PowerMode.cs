/*
 * Implicit values LowPower 0 and HighPower 1; default(PowerMode) is LowPower.
 */
namespace VelleNix.Communications.CP2102N
{
    internal enum PowerMode
    {
        LowPower,
        HighPower
    }
}
