/*
 * Formatting logic for NAK packets that exposes a stored error code read-only.
 */
namespace DeviceComm
{
    internal class FormateNAKPacket : PacketFormateLogicBase
    {
        private byte _parsedErrorCode;
        public byte ErrorCode
        {
            get
            {
                return _parsedErrorCode;
            }
        }
    }
}
