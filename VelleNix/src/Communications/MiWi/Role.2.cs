/*
 * Lists device roles in the network, numbered 0 through 2.
 */
namespace VelleNix.Communications.MiWi
{
    internal enum Role
    {
        FFDorEndDevice = 0,
        NetworkCoordinator = 1,
        PANCoordinator = 2
    }
}
