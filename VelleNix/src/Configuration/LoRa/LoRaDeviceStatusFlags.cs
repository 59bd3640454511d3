/*
 * Exposes five device status bits as named boolean properties over the _bits storage inherited
 * from BitFlagSettings. Each getter and setter reads or writes one fixed index, so changing one
 * property leaves the other bits as they were.
 */
namespace VelleNix.Configuration.LoRa {
    /// <summary>
    /// Bit positions follow the device layout, not declaration order: clock 0, running 1, armed 2,
    /// RTCC 3, interval editing 4.
    /// </summary>
    internal class LoRaDeviceStatusFlags : BitFlagSettings {
        /// <summary>
        /// byteLength goes unchanged to BitFlagSettings, which holds _bits; this class adds no
        /// state of its own.
        /// </summary>
        internal LoRaDeviceStatusFlags(int byteLength)
            : base(byteLength)
        {
        }

        internal bool IsRunning {
            get => _bits[1];
            set => _bits[1] = value;
        }

        internal bool IsArmed {
            get => _bits[2];
            set => _bits[2] = value;
        }

        internal bool IsClockEnabled {
            get => _bits[0];
            set => _bits[0] = value;
        }

        internal bool IsRtccEnabled {
            get => _bits[3];
            set => _bits[3] = value;
        }

        internal bool CanEditIntervals {
            get => _bits[4];
            set => _bits[4] = value;
        }
    }
}
