/*
 * Bootloader that reuses the PR1000 CRC handling with its own memory layout and one reserved
 * region; commands go raw to a LoRa HID stream when one was supplied, otherwise a one-byte
 * response comes back.
 */
using VelleNix.Communications;

namespace VelleNix
{
    internal class BootloaderLoRa : BootloaderPR1000
    {
        private readonly LoRaModuleHIDStream _loRaModule;

        internal BootloaderLoRa(CommStream commStream) : base(commStream, 0x021000, 0xC00, 0xE0,
            new[] { new Bootloader.ReservedLocation(0x020400, 0xC00) })
        {
            // The as cast yields null for any other stream type, which makes SendStreamCommand
            // take its fallback branch.
            _loRaModule = commStream as LoRaModuleHIDStream;
        }

        protected override void SendStreamCommand(Command.CommandStruct cmdStruct, out byte[] response)
        {
            if (_loRaModule != null)
                _loRaModule.SendCommandCollectResponseRaw(cmdStruct, out response);
            else
                response = new byte[1];
        }

        public override string ToString()
        {
            return h.A(379490510);
        }
    }
}
