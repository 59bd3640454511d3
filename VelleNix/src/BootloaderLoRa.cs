using VelleNix.Communications;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Sends the PR1000 bootloader commands through a LoRa module stream. The reserved block starts
    /// at 132096 and spans 3072, so it ends exactly at the 135168 limit: 132096 + 3072 = 135168.
    /// </summary>
    internal class BootloaderLoRa : BootloaderPR1000
    {
        /// <summary>
        /// The <see cref="VelleNix.Communications.HIDStream"/> the instance is talking to.
        /// </summary>
        private readonly LoRaModuleHIDStream loRaStream;

        /// <summary>
        /// A constructor for the  <see cref="BootloaderLoRa"/> class.
        /// </summary>
        /// <param name="stream">The devices communication stream.</param>
        internal BootloaderLoRa(CommStream stream)
            : base(stream, 135168, 3072, 224,
            new Bootloader.ReservedLocation[] { new Bootloader.ReservedLocation(132096, 3072) })
        {
            // Any other stream type yields null here.
            this.loRaStream = stream as LoRaModuleHIDStream;
        }

        /// <summary>
        /// Sends a <see cref="Command.CommandStruct"/> and retreives the response as a byte[].
        /// </summary>
        /// <param name="command">The command to be sent to the bootloader.</param>
        /// <param name="response">The response after sending the command.</param>
        protected override void SendStreamCommand(Command.CommandStruct command, out byte[] response)
        {
            // Without a LoRa module stream nothing is sent, and a one-byte response is returned in
            // place of a device reply.
            if (null != loRaStream)
                this.loRaStream.SendCommandCollectResponseRaw(command, out response);
            else
                response = new byte[1];
        }

        #region Object Methods
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return Resources.LORA_NAME;
        }
        #endregion
    }
}
