/*
 * Models LoRa device configuration as bit-flag groups, activation identifiers and keys, per-alarm
 * thresholds and device information. Two configuration parameters move these models to and from
 * byte blocks. The alarm parameter packs four alarm records, each a two-byte status field followed
 * by two floats. The device-status parameter passes its flag bytes through unchanged.
 * BitFlagSettings.Raw links the two views: flag properties read and write single bits, and Raw
 * copies the whole bit set to or from bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VelleNix.Configuration.LoRa
{
    abstract class BitFlagSettings
    {
        protected readonly BitArray _bits;

        internal BitFlagSettings(int bytelength)
        {
            ByteLength = bytelength;
            // Built from zeroed bytes, so every flag starts false and the array holds exactly
            // bytelength × 8 bits.
            _bits = new BitArray(new byte[bytelength]);
        }

        internal int ByteLength { get; }

        internal byte[] Raw 
        { 
            get
            {
                // CopyTo fills each byte from its lowest bit upward. For example, with bits 0 and
                // 2 set in a two-byte set, the result is { 0x05, 0x00 }.
                var bytes = new byte[ByteLength];
                _bits.CopyTo(bytes, 0);
                return bytes;
            }
            set
            {
                // A null assignment is ignored, which leaves the current bits as they were.
                if (value is not null)
                    value.CopyTo(_bits);
            }
        }
    }

    struct LoRaActivationSettings
    {
        /// <summary>
        /// Device EUI
        /// </summary>
        internal ulong DeviceEui { get; set; }

        /// <summary>
        /// Application EUI
        /// </summary>
        internal ulong AppEui { get; set; }

        /// <summary>
        /// Device Address
        /// </summary>
        internal uint DevAddr { get; set; }

        /// <summary>
        /// Support 128-bit keys for OTAA and network connection authentication
        /// </summary>
        internal UInt128 AppKey { get; set; }

        /// <summary>
        /// Support 128-bit keys for ABP connection authentication
        /// </summary>
        internal UInt128 AppSKey { get; set; }

        /// <summary>
        /// Support 128-bit keys for ABP connection authentication
        /// </summary>
        internal UInt128 NwkSKey { get; set; }
    }

    class LoRaAlarmSettings
    {
        readonly LoRaAlarmStatusFlags _Status;
        float _HighThreshold, _LowThreshold;

        internal LoRaAlarmSettings()
        {
            _Status = new LoRaAlarmStatusFlags();
        }

        internal LoRaAlarmStatusFlags Status => _Status;
        internal float HighThreshold { get => _HighThreshold; set => _HighThreshold = value; }
        internal float LowThreshold { get => _LowThreshold; set => _LowThreshold = value; }
    }

    class LoRaAlarmSettingsConfigurationParameter : ConfigurationParameter<LoRaAlarmSettings[]>
    {
        public LoRaAlarmSettingsConfigurationParameter(int location)
            : base("LoRaAlarmSettings", location, 40)
        {
            // Select calls the constructor once per element, so the array holds four separate
            // objects and no shared instance. The block length of 40 is 4 records × (2 status
            // bytes + 4 + 4).
            Value = Enumerable.Repeat(0, 4).Select(o => new LoRaAlarmSettings()).ToArray();
            AssociatedCommand = COMCommand.WriteAlarmSettings;
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            using MemoryStream stream = new(bytes);
            using var reader = new BinaryReader(stream); 
            // Reads fields in the same order TranslateToBytes writes them: status bytes, then the
            // high threshold, then the low threshold. The status length comes from each flag
            // object, which keeps record boundaries aligned.
            foreach (var setting in Value)
            {
                setting.Status.Raw = reader.ReadBytes(setting.Status.ByteLength);
                setting.HighThreshold = reader.ReadSingle();
                setting.LowThreshold = reader.ReadSingle();
            }
        }

        protected override void TranslateToBytes()
        {
            List<byte> bytes = new();
            foreach (var setting in Value)
            {
                bytes.AddRange(setting.Status.Raw);
                bytes.AddRange(BitConverter.GetBytes(setting.HighThreshold));
                bytes.AddRange(BitConverter.GetBytes(setting.LowThreshold));
            }
            // Four records give 4 × 10 = 40 bytes, the length passed to the base constructor.
            ConfigBytes = bytes.ToArray();
        }

        internal override ConfigurationParameter Clone()
        {
            ConfigurationParameter clone = new LoRaAlarmSettingsConfigurationParameter(Location);
            // Called before GetConfigClone; the device-status Clone does not make this call.
            UpdateBytes();
            clone.Update(GetConfigClone());
            return clone;
        }

    }

    partial class LoRaAlarmStatusFlags : BitFlagSettings
    {
        internal LoRaAlarmStatusFlags()
            : base(2)
        {
        }

        internal bool IsHighAlarmEnabled
        {
            get => _bits[1];
            // Bit 0 is a summary bit kept equal to high OR low. Enabling high sets bits 1 and 0.
            // Then disabling high while low is on clears bit 1 but leaves bit 0 set.
            set { _bits[1] = value; _bits[0] = value || IsLowAlarmEnabled; }
        }

        internal bool IsLowAlarmEnabled
        {
            get => _bits[2];
            // Mirrors the high setter, so bit 0 stays consistent no matter which alarm changes
            // last.
            set { _bits[2] = value; _bits[0] = IsHighAlarmEnabled || value; }
        }
    }

    partial class LoRaCommunicationFlags : BitFlagSettings
    {
        internal LoRaCommunicationFlags()
            : base(1)
        {
        }

        internal bool Is900MHzEnabled
        {
            get => _bits[0];
            set => _bits[0] = value;
        }
        internal bool Is800MHzEnabled
        {
            get => _bits[1];
            set => _bits[1] = value;
        }
        internal bool Is400MHzEnabled
        {
            get => _bits[2];
            set => _bits[2] = value;
        }

        internal LoRaActivationType ActivationType
        {
            // Bit 3 selects the activation mode: a set bit means ABP, and a clear bit, the
            // default, means OTAA.
            get => _bits[3] ? LoRaActivationType.ABP : LoRaActivationType.OTAA;
            set => _bits[3] = value == LoRaActivationType.ABP;
        }

        internal bool IsReceiveModeEnabled
        {
            get => _bits[4];
            set => _bits[4] = value;
        }

        internal bool IsInGateway
        {
            get => _bits[5];
            set => _bits[5] = value;
        }
    }

    class LoRaDeviceInformation
    {
        internal byte[] SerialBytes { get; set; }
        internal byte ReadingByteLength { get; set; }
        internal BitArray ChannelsEnabledBits { get; set; }
        internal byte[] CalibrationBytes { get; set; }
    }

    internal class LoRaDeviceStatusConfigurationParameter : ConfigurationParameter<LoRaDeviceStatusFlags>
    {
        internal LoRaDeviceStatusConfigurationParameter(int location)
            : base("LoRaDeviceStatus", location, 4)
        {
            _UpdateOn = UpdateOn.Never;
            // The flag object is sized from the parameter's 4-byte length, so Raw matches the
            // block size.
            Value = new LoRaDeviceStatusFlags(Length);
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            // The incoming bytes replace the flag bits wholesale; no individual field is decoded
            // here.
            Value.Raw = bytes;
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = Value.Raw;
        }

        internal override ConfigurationParameter Clone()
        {
            ConfigurationParameter clone = new LoRaDeviceStatusConfigurationParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
