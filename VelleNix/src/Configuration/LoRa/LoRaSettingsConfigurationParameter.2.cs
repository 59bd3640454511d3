/*
 * Serializes LoRa settings to and from an 82-byte block in a fixed order. The order is
 * communication flags, 10 bytes of channel bits, the minimum and maximum data rate, device EUI,
 * app EUI, three 128-bit keys and the 32-bit device address. TranslateToParameter reads these
 * fields and TranslateToBytes writes them in the same sequence, so the two must change together.
 * Clone copies state through the byte form.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VelleNix.Configuration.LoRa
{
  internal class LoRaSettingsConfigurationParameter : ConfigurationParameter<LoRaSettings>
  {
    private readonly int _enabledChannelsByteLength = 0x0A;

    internal LoRaSettingsConfigurationParameter(int location) : base("Settings", location, 82)
    {
      // 20 × 4 gives 80 channel bits, exactly filling the 10-byte channel field.
      this.Value = new LoRaSettings(20 * 4);
      AssociatedCommand = COMCommand.WriteDisplayStatus;
    }

    protected override void TranslateToParameter(byte[] converted)
    {
      using (var bytesStream = new MemoryStream(converted))
      using (var reader = new BinaryReader(bytesStream))
      {
        {
          // ReadBytes returns fewer bytes at the end of the stream, but the fixed-size reads below
          // throw EndOfStreamException on short input.
          var commFlagsBytes = reader.ReadBytes(this.Value.CommunicationFlags.ByteLength);
          this.Value.CommunicationFlags.Raw = commFlagsBytes;
          reader.ReadBytes(_enabledChannelsByteLength).CopyTo(this.Value.EnabledChannels);
          this.Value.MinimumDataRate = reader.ReadByte();
          this.Value.MaximumDataRate = reader.ReadByte();
          // Initializer members are evaluated in textual order, which keeps this read order equal
          // to the write order in TranslateToBytes.
          this.Value.ActivationSettings = new LoRaActivationSettings
          {
            DeviceEui = reader.ReadUInt64(),
            AppEui = reader.ReadUInt64(),
            AppKey = reader.ReadUInt128(),
            NwkSKey = reader.ReadUInt128(),
            AppSKey = reader.ReadUInt128(),
            DevAddr = reader.ReadUInt32()
          };
        }
      }
    }

    protected override void TranslateToBytes()
    {
      var byteList = new List<byte>();
      byteList.AddRange(this.Value.CommunicationFlags.Raw);
      // A fixed 10-byte buffer keeps the block length constant; a channel array over 80 bits makes
      // CopyTo throw.
      var enabledChannelsBytes = new byte[_enabledChannelsByteLength];
      this.Value.EnabledChannels.CopyTo(enabledChannelsBytes, 0);
      byteList.AddRange(enabledChannelsBytes);
      byteList.Add(this.Value.MinimumDataRate);
      byteList.Add(this.Value.MaximumDataRate);
      byteList.AddRange(BitConverter.GetBytes(this.Value.ActivationSettings.DeviceEui));
      byteList.AddRange(BitConverter.GetBytes(this.Value.ActivationSettings.AppEui));
      byteList.AddRange(this.Value.ActivationSettings.AppKey.GetBytes());
      byteList.AddRange(this.Value.ActivationSettings.NwkSKey.GetBytes());
      byteList.AddRange(this.Value.ActivationSettings.AppSKey.GetBytes());
      byteList.AddRange(BitConverter.GetBytes(this.Value.ActivationSettings.DevAddr));
      ConfigBytes = byteList.ToArray();
    }

    internal override ConfigurationParameter Clone()
    {
      ConfigurationParameter clone = new LoRaSettingsConfigurationParameter(this.Location);
      clone.Update(this.GetConfigClone());
      return clone;
    }
  }
}
