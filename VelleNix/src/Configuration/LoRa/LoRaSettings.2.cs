/*
 * Holds the LoRa radio settings: communication flags, one enable bit per channel, the allowed
 * data-rate range, and the activation identifiers and keys.
 */
using System.Collections;

namespace VelleNix.Configuration.LoRa {
    internal class LoRaSettings {
        public LoRaSettings(int channels) {
            CommunicationFlags = new LoRaCommunicationFlags();
            // A new BitArray starts with every bit false, so all channels begin disabled.
            EnabledChannels    = new BitArray(channels);
        }

        internal LoRaCommunicationFlags CommunicationFlags { get; set; }

        internal BitArray EnabledChannels { get; set; }

        internal byte MinimumDataRate { get; set; }

        internal byte MaximumDataRate { get; set; }

        internal LoRaActivationSettings ActivationSettings { get; set; }
    }
}
