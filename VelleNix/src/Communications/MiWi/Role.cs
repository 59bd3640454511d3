/*
 * Implicit values 0 to 2 in declared order; FFDorEndDevice is the default.
 */
namespace VelleNix.Communications.MiWi
{
    internal enum Role
    {
        FFDorEndDevice,
        NetworkCoordinator,
        PANCoordinator        
    }
}
