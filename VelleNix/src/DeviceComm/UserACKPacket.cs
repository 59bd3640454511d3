/*
 * ACK packet variant that carries a function code in the first byte of Data.
 */
namespace DeviceComm
{
    internal class UserACKPacket : ACKPacket
    {
        public byte AckFunctionCode
        {
            get
            {
                return Data[0];
            }
            set
            {
                // Creates a one-byte payload if Data is still null.
                if (Data == null)
                {
                    Data = new byte[1];
                }
                Data[0] = value;
            }
        }
    }
}
