/*
 * Converts the 82-byte LoRa settings block to a LoRaSettings value and back. Both directions walk
 * the same fixed field order, so changing one without the other breaks round-tripping. The order
 * is communication flags, 10 channel bytes, minimum and maximum data rate, DeviceEui, AppEui,
 * AppKey, NwkSKey, AppSKey and DevAddr.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VelleNix.Configuration.LoRa {
    internal class LoRaSettingsConfigurationParameter : ConfigurationParameter<LoRaSettings> {
        private readonly int _channelBytes;

        internal LoRaSettingsConfigurationParameter(int location) : base("LoRaSettings", location, 82) {
            _channelBytes = 10;
            // Ten channel bytes at 8 channels per byte give the 80 channel bits.
            Value = new LoRaSettings(10 * 8); // 10 bytes at 8 channels per byte
            AssociatedCommand = COMCommand.WriteDisplayStatus;
        }

        protected override void TranslateToParameter(byte[] b) {
            using (MemoryStream ms = new MemoryStream(b))
            using (BinaryReader r = new BinaryReader(ms)) {

                // The flags object decides how many leading bytes it takes; all later fields
                // follow it directly.
                byte[] communicationRaw = r.ReadBytes(Value.CommunicationFlags.ByteLength);
                Value.CommunicationFlags.Raw = communicationRaw;

                r.ReadBytes(_channelBytes).CopyTo(Value.EnabledChannels);
                Value.MinimumDataRate = r.ReadByte();
                Value.MaximumDataRate = r.ReadByte();

                // The fields after the flags take 80 bytes: 10 channel, 2 data-rate, 8 + 8 for the
                // EUIs, 3 × 16 for the keys and 4 for DevAddr. Each 128-bit key is read low half
                // first.
                LoRaActivationSettings actSettings = new LoRaActivationSettings {
                    DeviceEui       = r.ReadUInt64(),
                    AppEui          = r.ReadUInt64(),
                    AppKey          = r.ReadUInt128(),
                    NwkSKey         = r.ReadUInt128(),
                    AppSKey         = r.ReadUInt128(),
                    DevAddr         = r.ReadUInt32()
                };
                Value.ActivationSettings = actSettings;
            }
        }

        protected override void TranslateToBytes() {
            List<byte> b = new List<byte>();
            b.AddRange(Value.CommunicationFlags.Raw);
            byte[] channelArr = new byte[_channelBytes];
            // CopyTo packs the 80 channel bits into the 10 bytes, eight per byte, lowest bit
            // first.
            Value.EnabledChannels.CopyTo(channelArr, 0);
            b.AddRange(channelArr);
            b.Add(Value.MinimumDataRate);
            b.Add(Value.MaximumDataRate);

            // ActivationSettings is only set by TranslateToParameter, so it must be parsed or
            // assigned before this runs.
            LoRaActivationSettings actSettings = Value.ActivationSettings;
            b.AddRange(BitConverter.GetBytes(actSettings.DeviceEui));
            b.AddRange(BitConverter.GetBytes(actSettings.AppEui));
            // GetBytes writes Low then High, matching the order ReadUInt128 reads them back.
            b.AddRange(actSettings.AppKey.GetBytes());
            b.AddRange(actSettings.NwkSKey.GetBytes());
            b.AddRange(actSettings.AppSKey.GetBytes());
            b.AddRange(BitConverter.GetBytes(actSettings.DevAddr));

            ConfigBytes = b.ToArray();
        }

        internal override ConfigurationParameter Clone() {
            LoRaSettingsConfigurationParameter parameter = new LoRaSettingsConfigurationParameter(Location);
            parameter.Update(GetConfigClone());
            return parameter;
        }
    }
}
