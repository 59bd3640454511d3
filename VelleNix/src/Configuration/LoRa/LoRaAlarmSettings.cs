using System;
using System.Collections;
using System.Linq;
using static VelleNix.Configuration.Extensions;

namespace VelleNix.Configuration.LoRa
{
    /// <summary>
    /// Defines the <see cref="BitFlagSettings" />
    /// </summary>
    abstract class BitFlagSettings
    {
        /// <summary>
        /// Defines the _bits
        /// </summary>
        protected readonly BitArray _bits;

        private readonly int _byteLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitFlagSettings"/> class.
        /// </summary>
        /// <param name="byteLength"></param>
        internal BitFlagSettings(int byteLength)
        {
            _byteLength = byteLength;
            // All flags start cleared; the bit count is byteLength times 8, e.g. 4 bytes give 32
            // flags.
            _bits = new BitArray(new byte[byteLength]);
        }

        /// <summary>
        /// Gets the ByteLength
        /// Raw property byte length for BitFlag setting struct
        /// </summary>
        internal int ByteLength => _byteLength;

        /// <summary>
        /// Gets or sets the raw bytes
        /// This method is used in setting the bits from the Config read from the LoRa device
        /// </summary>
        internal byte[] Raw
        {
            get
            {
                // BitArray.CopyTo packs bit 0 into the lowest bit of the first byte, so Raw
                // reproduces the device byte layout.
                var bytes = new byte[ByteLength];
                _bits.CopyTo(bytes, 0);
                return bytes;
            }
            // A null value is ignored and the flags are kept. BitArray.CopyTo writes each byte as
            // eight bools, so this path throws ArgumentException for a non-null value; flags
            // written here therefore never round-trip through Raw.
            set => value?.CopyTo(_bits);
        }
    }

    /// <summary>
    /// Defines the <see cref="LoRaActivationSettings" />
    /// </summary>
    struct LoRaActivationSettings
    {
        /// <summary>
        /// Gets or sets the DevEui
        /// </summary>
        internal ulong DeviceEui { get; set; }

        /// <summary>
        /// Gets or sets the AppEui
        /// </summary>
        internal ulong AppEui { get; set; }

        /// <summary>
        /// Gets or sets the DevAddr
        /// </summary>
        internal uint DevAddr { get; set; }

        /// <summary>
        /// Gets or sets the AppKey
        /// </summary>
        internal UInt128 AppKey { get; set; }

        /// <summary>
        /// Gets or sets the AppSKey
        /// </summary>
        internal UInt128 AppSKey { get; set; }

        /// <summary>
        /// Gets or sets the NwkSKey
        /// </summary>
        internal UInt128 NwkSKey { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="LoRaAlarmSettings" />
    /// </summary>
    class LoRaAlarmSettings
    {
        /// <summary>
        /// Defines the _status
        /// </summary>
        private readonly LoRaAlarmStatusFlags _status;
        
        private float _highThreshold;

        private float _lowThreshold;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoRaAlarmSettings"/> class.
        /// </summary>
        internal LoRaAlarmSettings()
        {
            // Each alarm owns its own flag object, and Status exposes it without a setter, so
            // updates go through Raw or the flag properties.
            _status = new LoRaAlarmStatusFlags();
        }

        /// <summary>
        /// Gets an object representative of the Alarm status bitflags for this instance
        /// </summary>
        internal LoRaAlarmStatusFlags Status => _status;

        /// <summary>
        /// Gets or sets the HighThreshold
        /// Represents the value at which a High Alarm is set off
        /// </summary>
        internal float HighThreshold
        {
            get { return _highThreshold; }
            set { _highThreshold = value; }
        }

        /// <summary>
        /// Gets or sets the LowThreshold
        /// Represents the value at which a Low Alarm is set off
        /// </summary>
        internal float LowThreshold
        {
            get { return _lowThreshold; }
            set { _lowThreshold = value; }
        }
    }

    /// <summary>
    /// Defines the <see cref="LoRaAlarmStatusFlags" />
    /// </summary>
    partial class LoRaAlarmStatusFlags : BitFlagSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether IsHighAlarmEnabled
        /// Represents the state of the second bit for this bit flag struct
        /// </summary>
        internal bool IsHighAlarmEnabled
        {
            get => _bits[(int)Bits.HighAlarm];

            set
            {
                _bits[(int)Bits.HighAlarm] = value;
                // The enable bit is kept as the OR of the high and low bits: setting high to false
                // clears it only when low is also false.
                _bits[(int)Bits.EnableOrDisable] = IsLowAlarmEnabled || value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsLowAlarmEnabled
        /// Represents the state of the third bit for this bit flag struct
        /// </summary>
        internal bool IsLowAlarmEnabled
        {

            get => _bits[(int)Bits.LowAlarm];
            set
            {
                _bits[(int)Bits.LowAlarm] = value;
                // Mirrors the high-alarm setter, so either order of setting the two flags leaves
                // the enable bit equal to high OR low.
                _bits[(int)Bits.EnableOrDisable] = IsHighAlarmEnabled || value;
            }
        }
    }

    /// <summary>
    /// Defines the <see cref="LoRaCommunicationFlags" />
    /// </summary>
    partial class LoRaCommunicationFlags : BitFlagSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether Is900MHzEnabled
        /// Indicates whether the 900 MHz frequency band is enabled for this device
        /// </summary>
        internal bool Is900MHzEnabled
        {
            get => _bits[(int)Bits.Use900MHz];
            set => _bits[(int)Bits.Use900MHz] = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is800MHzEnabled
        /// Indicates whether the 800 MHz frequency band is enabled for this device
        /// </summary>
        internal bool Is800MHzEnabled
        {
            get => _bits[(int)Bits.Use800MHz];
            set => _bits[(int)Bits.Use800MHz] = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is400MHzEnabled
        /// Indicates whether the 400 MHz frequency band is enabled for this device
        /// </summary>
        internal bool Is400MHzEnabled
        {
            get => _bits[(int)Bits.Use400MHz];
            set => _bits[(int)Bits.Use400MHz] = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device will use ABP or OTAA network communication
        /// </summary>
        internal LoRaActivationType ActivationType
        {
            // One bit encodes the activation type: set means ABP, clear means OTAA, so any value
            // other than ABP is stored as OTAA.
            get => _bits[(int)Bits.ABP] ? LoRaActivationType.ABP : LoRaActivationType.OTAA;
            set => _bits[(int)Bits.ABP] = value==LoRaActivationType.ABP;
        }

        /// <summary>
        /// Gets or sets a value indicating whether a receiving window is available for this device
        /// </summary>
        internal bool IsReceiveModeEnabled
        {
            get => _bits[(int)Bits.ReceiveWindow];
            set => _bits[(int)Bits.ReceiveWindow] = value;
        }

        /// <summary>
        /// Indicates whether the device is currently bonded to a gateway
        /// </summary>
        internal bool IsInGateway { get => _bits[(int)Bits.IsInGateway]; set => _bits[(int)Bits.IsInGateway] = value; }
    }

    /// <summary>
    /// Defines the <see cref="LoRaDeviceInformation" />
    /// </summary>
    class LoRaDeviceInformation
    {
        /// <summary>
        /// Gets or sets the SerialBytes
        /// </summary>
        internal byte[] SerialBytes { get; set; }


        /// <summary>
        /// Gets or sets the ReadingByteLength
        /// </summary>
        internal byte ReadingByteLength{ get; set; }

        /// <summary>
        /// Gets or sets the ChannelsEnabledBits
        /// </summary>
        internal BitArray ChannelsEnabledBits { get; set; }

        /// <summary>
        /// Gets or sets the CalibrationBytes
        /// </summary>
        internal byte[] CalibrationBytes { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="LoRaDeviceStatusConfigurationParameter" />
    /// </summary>
    class LoRaDeviceStatusConfigurationParameter : ConfigurationParameter<LoRaDeviceStatusFlags>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoRaDeviceStatusConfigurationParameter"/> class.
        /// </summary>
        /// <param name="location">The location of this configuration parameter on the LoRa device</param>
        internal LoRaDeviceStatusConfigurationParameter(int location) : base(nameof(LoRaDeviceStatusFlags), location, 4) 
        {
            // Device status is never pushed on its own update cycle; it is only filled from
            // read-back bytes or by Clone.
            _UpdateOn = UpdateOn.Never;
            // The flag object is sized from this parameter's 4-byte length, giving 32 status bits.
            Value = new LoRaDeviceStatusFlags(Length);
        }

        /// <summary>
        /// The method that takes the read back config bytes and converts them into the LoRaDeviceStatus structure
        /// </summary>
        /// <param name="bytes">raw read config bytes</param>
        protected override void TranslateToParameter(byte[] bytes)
            => Value.Raw= bytes;

        /// <summary>
        /// Takes the internal value and converts it to bytes so that it can be written to the LoRa device
        /// </summary>
        protected override void TranslateToBytes()
            => ConfigBytes = Value.Raw;

        /// <inheritdoc />
        internal override ConfigurationParameter Clone()
        {
            var cp = new LoRaDeviceStatusConfigurationParameter(Location);
            // Unlike the alarm parameter, this clone does not call UpdateBytes first, so it copies
            // whatever config bytes are already held.
            cp.Update(GetConfigClone());
            return cp;
        }
    }
}
