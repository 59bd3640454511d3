/*
 * Direction of serial traffic from the PC's side: transmit (0) or receive (1).
 */
namespace LORRIRIA
{
    public enum SerialDirection
    {
        PCTransmit = 0,
        PCReceive = 1
    }
}
