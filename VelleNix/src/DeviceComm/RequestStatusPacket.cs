/*
 * Status-request packet that adds no members to PacketBase; only its type sets it apart.
 */
namespace DeviceComm
{
    internal class RequestStatusPacket : PacketBase
    { }
}
