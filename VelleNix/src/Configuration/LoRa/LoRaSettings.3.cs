/*
 * Holds LoRa radio settings that LoRaSettingsConfigurationParameter fills from bytes and writes
 * back: communication flags, a channel-enable bit array, a minimum and maximum data rate, and the
 * activation identifiers and keys.
 */
using System.Collections;

namespace VelleNix.Configuration.LoRa
{
  internal class LoRaSettings
  {
    private LoRaCommunicationFlags _communicationFlags;
    private BitArray _enabledChannels;
    private byte _minimumDataRate;
    private byte _maximumDataRate;
    private LoRaActivationSettings _loRaActivationSettings;

    /// <summary>
    /// Creates the flags and a channelCount-bit channel array; ActivationSettings is not set here
    /// and is filled when bytes are parsed.
    /// </summary>
    public LoRaSettings(int channelCount)
    {
      this.CommunicationFlags = new LoRaCommunicationFlags();
      this.EnabledChannels = new BitArray(channelCount);
    }

    internal LoRaCommunicationFlags CommunicationFlags { get => _communicationFlags; set => _communicationFlags = value; }
    internal BitArray EnabledChannels { get => _enabledChannels; set => _enabledChannels = value; }
    internal byte MinimumDataRate { get => _minimumDataRate; set => _minimumDataRate = value; }
    internal byte MaximumDataRate { get => _maximumDataRate; set => _maximumDataRate = value; }
    internal LoRaActivationSettings ActivationSettings { get => _loRaActivationSettings; set => _loRaActivationSettings = value; }
  }
}
