/*
 * Mirrors a device configuration image byte for byte so it can be marshalled between a raw buffer
 * and a managed value, with typed properties over the raw fields. Sequential layout with Pack = 1
 * puts every field at its declared position with no padding, so declaration order and the
 * SizeConst values define the image, and the nested three-byte structs from CP2102NConfig_Bits.cs
 * sit in place. The properties translate encodings: 0xFF/0x00 booleans, a halved power byte, a
 * masked flush byte, byte-reversed 16-bit times, and length bytes that the string setters
 * recompute.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace VelleNix.Communications.CP2102N
{
    /// <summary>
    /// CharSet.Unicode makes each ByValTStr field a fixed block of UTF-16 characters, so SizeConst
    /// 64 takes 128 bytes and 128 takes 256; marshalling writes a terminating null inside that
    /// block, which leaves room for one character fewer of text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    internal struct CP2102NConfig
    {
        /// <summary>
        /// Fields that no property touches still matter: they keep every later field at its offset,
        /// and their bytes survive a read, modify and write-back round trip.
        /// </summary>
        ushort unknownWord_00_;
        byte unknownByte_02_;
        byte unknownByte_03_;
        byte flags_04_;  //0x00 => False, 0xFF => True
        byte unknownByte_05_;
        byte unknownByte_06_;
        ushort unknownWord_07_;
        byte unknownByte_09_;
        byte unknownByte_0A_;
        byte unknownByte_0B_;
        byte unknownByte_0C_;
        ushort Vid_;
        ushort Pid_;
        byte releaseVersionMajor_;
        byte releaseVersionMinor_;
        byte unknownByte_13_;
        byte unknownByte_14_;
        byte serialNumberDescriptorIndex_;
        byte unknownByte_16_;
        byte unknownByte_17_;
        byte unknownByte_18_;
        ushort unknownWord_19_;
        byte unknownByte_1B_;
        byte unknownByte_1C_;
        byte unknownByte_1D_;
        CP2102NAttributes attributes_;
        byte maximumPower_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
        byte[] initializationData_;
        /// <summary>
        /// Each string block is preceded by three bytes; the setters below rewrite the length and
        /// index bytes but leave this first one as it was read.
        /// </summary>
        byte manufacturerDescription_unknown_;
        byte manufacturerDescription_length_;
        byte manufacturerDescription_index_;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        string manufacturerDescription_;
        byte productDescription_unknown_;
        byte productDescription_length_;
        byte productDescription_index_;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        string productDescription_;
        byte useInternalSerial_;
        byte serialNumberLength_;
        byte serialNumberIndex_;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        string serial_;
        /// <summary>
        /// Each port config is three unpadded bytes, so these six fields take 18 consecutive bytes.
        /// </summary>
        CP2102NPortConfig<PinMode> resetModes_;
        CP2102NPortConfig<PowerMode> resetPowerModes_;
        CP2102NPortConfig<CP2102_USB.CP2102Manufacturing.Logic> resetLatches_;
        CP2102NPortConfig<PinMode> suspendModes_;
        CP2102NPortConfig<PowerMode> suspendPowerModes_;
        CP2102NPortConfig<CP2102_USB.CP2102Manufacturing.Logic> suspendLatches_;
        byte allPortDriveStrength_;
        CP2102NGpioControl gpioControl_;
        private byte flushBuffers_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        private byte[] unknownBlock1_;
        uint maximumBaud_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        private byte[] unknownBlock2_;
        private SettableBaudRates settableBaudRates_;
        private DataBits dataBitsSettings_;
        private StopBits stopBitSetting_;
        private Parity parityB_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        private byte[] unknownBlock3_;
        /// <summary>
        /// Two bytes each, held most significant byte first on a little-endian host; the RS485
        /// properties reverse them around BitConverter.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private byte[] rs485SetupTime_;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private byte[] rs485HoldTime_;
        private byte unknownByte1_;
        private byte unknownByte2_;
        private byte unknownByte3_;
        /// <summary>
        /// No setter here recomputes this, so changing other fields leaves it as it was.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        private byte[] checksum_;

        /// <summary>
        /// Only exactly 0xFF reads as true; any other byte, such as 0x01, reads as false, and the
        /// setter writes only 0xFF or 0x00.
        /// </summary>
        internal bool EnableConfigUpdate
        {
            get
            {
                return flags_04_ == 0xFF;
            }

            set
            {
                flags_04_ = value ? (byte)0xFF : (byte)0x00;
            }
        }

        internal ushort Vid
        {
            get
            {
                return Vid_;
            }

            set
            {
                Vid_ = value;
            }
        }

        internal ushort Pid
        {
            get
            {
                return Pid_;
            }

            set
            {
                Pid_ = value;
            }
        }

        internal byte ReleaseVersionMajor
        {
            get
            {
                return releaseVersionMajor_;
            }

            set
            {
                releaseVersionMajor_ = value;
            }
        }

        internal byte ReleaseVersionMinor
        {
            get
            {
                return releaseVersionMinor_;
            }

            set
            {
                releaseVersionMinor_ = value;
            }
        }

        internal byte SerialNumberDescriptorIndex
        {
            get
            {
                return serialNumberDescriptorIndex_;
            }

            set
            {
                serialNumberDescriptorIndex_ = value;
            }
        }

        internal CP2102NAttributes Attributes
        {
            get
            {
                return attributes_;
            }

            set
            {
                attributes_ = value;
            }
        }

        /// <summary>
        /// The raw byte counts in units of two, so the setter halves and the getter doubles: 100
        /// stores 50 and reads back 100, while 101 also stores 50 and reads back 100. Values the
        /// setter writes are at most 127, so they read back as even numbers from 0 to 254.
        /// </summary>
        internal byte MaxPower
        {
            get
            {
                return (byte)(maximumPower_ * 2);
            }

            set
            {
                maximumPower_ = (byte)(value / 2);
            }
        }

        internal string ManufacturerDescription
        {
            get
            {
                return manufacturerDescription_;
            }

            set
            {
                // The text, its length byte from GetLength and the fixed index byte 0x03 change
                // together; a value read from a device keeps its own length and index until this
                // setter runs, and null gives length 0.
                manufacturerDescription_ = value;

                manufacturerDescription_length_ = GetLength(value);
                manufacturerDescription_index_ = 0x03;
            }
        }

        internal string ProductDescription
        {
            get
            {
                return productDescription_;
            }

            set
            {
                // Same pairing as ManufacturerDescription: text, length and index change together.
                productDescription_ = value;

                productDescription_length_ = GetLength(value);
                productDescription_index_ = 0x03;
            }
        }

        /// <summary>
        /// Same 0xFF/0x00 encoding as EnableConfigUpdate.
        /// </summary>
        internal bool UseInternalSerial
        {
            get
            {
                return useInternalSerial_ == 0xFF;
            }

            set
            {
                useInternalSerial_ = value ? (byte)0xFF : (byte)0x00;
            }
        }

        internal string Serial
        {
            get
            {
                return serial_;
            }

            set
            {
                serial_ = value;

                serialNumberLength_ = GetLength(value);
                serialNumberIndex_ = 0x03;
            }
        }

        /// <summary>
        /// Returns a copy of the three-byte struct: to change one pin, read it into a local, set
        /// the pin, then assign the local back; assigning config.ResetModes.RI directly does not
        /// compile.
        /// </summary>
        internal CP2102NPortConfig<PinMode> ResetModes
        {
            get
            {
                return resetModes_;
            }

            set
            {
                resetModes_ = value;
            }
        }

        internal CP2102NPortConfig<PowerMode> ResetPowerModes
        {
            get
            {
                return resetPowerModes_;
            }

            set
            {
                resetPowerModes_ = value;
            }
        }

        internal CP2102NPortConfig<CP2102_USB.CP2102Manufacturing.Logic> ResetLatches
        {
            get
            {
                return resetLatches_;
            }

            set
            {
                resetLatches_ = value;
            }
        }

        internal CP2102NPortConfig<PinMode> SuspendModes
        {
            get
            {
                return suspendModes_;
            }

            set
            {
                suspendModes_ = value;
            }
        }

        internal CP2102NPortConfig<PowerMode> SuspendPowerModes
        {
            get
            {
                return suspendPowerModes_;
            }

            set
            {
                suspendPowerModes_ = value;
            }
        }

        internal CP2102NPortConfig<CP2102_USB.CP2102Manufacturing.Logic> SuspendLatches
        {
            get
            {
                return suspendLatches_;
            }

            set
            {
                suspendLatches_ = value;
            }
        }

        /// <summary>
        /// The cast does no range check, so a byte with no matching DriveStrength member passes
        /// through unchanged in both directions.
        /// </summary>
        internal DriveStrength DriveStrength
        {
            get
            {
                return (DriveStrength)allPortDriveStrength_;
            }

            set
            {
                allPortDriveStrength_ = (byte)value;
            }
        }

        /// <summary>
        /// Returns a copy; change its bits and assign it back, as with the port configs.
        /// </summary>
        internal CP2102NGpioControl GpioControl
        {
            get
            {
                return gpioControl_;
            }

            set
            {
                gpioControl_ = value;
            }
        }

        internal FlushBuffersOptions FlushBuffersConfig
        {
            get
            {
                // Clears the upper nibble so the forced 0x30 bits set below never show: a stored
                // 0x35 reads as 0x05.
                byte byteVal = (byte)(flushBuffers_ & ~0xf0);
                return (FlushBuffersOptions)byteVal;
            }

            set
            {
                flushBuffers_ = (byte)((byte)value | 0x30); //the upper nibble is required
            }
        }

        internal uint MaxBaudRate
        {
            get
            {
                return maximumBaud_;
            }

            set
            {
                maximumBaud_ = value;
            }
        }

        internal SettableBaudRates SettableBaudRates
        {
            get
            {
                return settableBaudRates_;
            }

            set
            {
                settableBaudRates_ = value;
            }
        }

        internal DataBits EnabledDataBitSettings
        {
            get
            {
                return dataBitsSettings_;
            }

            set
            {
                dataBitsSettings_ = value;
            }
        }

        internal StopBits EnabledStopBitSettings
        {
            get
            {
                return stopBitSetting_;
            }

            set
            {
                stopBitSetting_ = value;
            }
        }

        internal Parity EnabledParitySettings
        {
            get
            {
                return parityB_;
            }

            set
            {
                parityB_ = value;
            }
        }

        /// <summary>
        /// BitConverter follows host byte order, so the reversal gives a fixed order on a
        /// little-endian host: 0x0102 is stored as 01 02 and read back as 0x0102. The getter throws
        /// if the array is still null, as in a default struct not filled by marshalling or this
        /// setter.
        /// </summary>
        internal ushort RS485SetupTimeMicroseconds
        {
            get
            {
                return BitConverter.ToUInt16(this.rs485SetupTime_.Reverse().ToArray(), 0);
            }

            set
            {
                this.rs485SetupTime_ = BitConverter.GetBytes(value).Reverse().ToArray();
            }
        }

        /// <summary>
        /// Same byte order as RS485SetupTimeMicroseconds.
        /// </summary>
        internal ushort RS485HoldTimeMicroseconds
        {
            get
            {
                return BitConverter.ToUInt16(this.rs485HoldTime_.Reverse().ToArray(), 0);
            }

            set
            {
                this.rs485HoldTime_ = BitConverter.GetBytes(value).Reverse().ToArray();
            }
        }

        /// <summary>
        /// Hands out the array itself, not a copy, so writing its elements changes the bytes this
        /// struct marshals.
        /// </summary>
        internal byte[] Checksum
        {
            get
            {
                return checksum_;
            }

            set
            {
                checksum_ = value;
            }
        }


        /// <summary>
        /// Byte count of the text as UTF-16 plus two: "ABC" gives 3 * 2 + 2 = 8, and null gives 0.
        /// The byte cast keeps the result exact only up to 126 characters; 127 gives 256, which
        /// becomes 0.
        /// </summary>
        private byte GetLength(string b)
        {
            return b == null ? (byte)0 : (byte)(b.Length * 2 + 2);
        }
    }
}
