/*
 * Formatting logic for status requests, holding a command byte that defaults to 0x20.
 */
namespace DeviceComm
{
    internal class FormateRequestStatusPacket : PacketFormateLogicBase
    {
        private byte _jeolCommand;

        public FormateRequestStatusPacket(byte jeolCommand = 0x20)
        {
            _jeolCommand = jeolCommand;
        }
    }
}
