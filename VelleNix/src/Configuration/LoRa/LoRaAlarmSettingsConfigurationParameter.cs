using System;
using System.IO;
using System.Linq;

namespace VelleNix.Configuration.LoRa
{
    /// <summary>
    /// Defines the <see cref="LoRaAlarmSettingsConfigurationParameter" />
    /// </summary>
    class LoRaAlarmSettingsConfigurationParameter : ConfigurationParameter<LoRaAlarmSettings[]>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoRaAlarmSettingsConfigurationParameter"/> class.
        /// </summary>
        /// <param name="location">Creates the LoRaAlarmSettings array parameter on the provided location</param>
        public LoRaAlarmSettingsConfigurationParameter(int location) : base(nameof(LoRaAlarmSettings), location, 40)
        {
            // Four alarm entries are always created, and the parse and write loops walk exactly
            // these, so the record count is fixed by this array, not by the incoming bytes.
            Value = Enumerable.Repeat(0, 4).Select(i => new LoRaAlarmSettings()).ToArray();
            AssociatedCommand = Configuration.COMCommand.WriteAlarmSettings;
        }

        /// <summary>
        /// The method that takes the read back config bytes and converts them into the LoRaAlarmSettings structure
        /// </summary>
        /// <param name="bytes">raw read config bytes</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Reading order per entry is status bytes, then high threshold, then low threshold,
            // each a 4-byte float; the write loop must keep the same order.
            using var ms = new MemoryStream(bytes);
            using var br = new BinaryReader(ms);
            
            // If the bytes run out before all four entries are filled, BinaryReader throws
            // EndOfStreamException partway through, leaving earlier entries updated.
            foreach (var loraAlarm in Value)
            {
                loraAlarm.Status.Raw = br.ReadBytes(loraAlarm.Status.ByteLength);
                loraAlarm.HighThreshold = br.ReadSingle();
                loraAlarm.LowThreshold = br.ReadSingle();
            }
        }

        /// <summary>
        /// Takes the internal value and converts it to bytes so that it can be written to the LoRa device
        /// </summary>
        protected override void TranslateToBytes()
        {
            var cfgBytes = new System.Collections.Generic.List<byte>();
            foreach (var loraAlarm in Value)
            {
                // Each entry adds Status.ByteLength bytes plus 8 threshold bytes; BitConverter
                // uses machine byte order, which on .NET Framework is little-endian and matches
                // BinaryReader.ReadSingle.
                cfgBytes.AddRange(loraAlarm.Status.Raw);
                cfgBytes.AddRange(BitConverter.GetBytes(loraAlarm.HighThreshold));
                cfgBytes.AddRange(BitConverter.GetBytes(loraAlarm.LowThreshold));
            }
            ConfigBytes = cfgBytes.ToArray();
        }

        /// <inheritdoc />
        internal override ConfigurationParameter Clone()
        {
            var cp = new LoRaAlarmSettingsConfigurationParameter(Location);
            // Refreshes this instance's config bytes from Value first so the clone copies current
            // settings rather than stale bytes.
            UpdateBytes();
            cp.Update(GetConfigClone());
            return cp;
        }
    }
}
