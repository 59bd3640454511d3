/*
 * NAK packet that stores its error code in the first byte of Data.
 */
namespace DeviceComm
{
    internal class NAKPacket : PacketBase
    {
        public byte ErrorCode
        {
            get
            {
                return Data[0];
            }
            set
            {
                // Allocates a one-byte payload when none exists yet.
                if (Data == null)
                {
                    Data = new byte[1];
                }
                Data[0] = value;
            }
        }
    }
}
