/*
 * Decodes a LoRa board's raw power status into battery presence, a low-battery flag, three reset
 * flags and a battery voltage. TranslateToParameter fills them all in one pass. IsBatteryPresent
 * notifies listeners through its setter, while the low flag is written straight to _batteryLow
 * with no notification and read back through BatteryLow.
 */
using System;
using MTCommon.Extensions;

namespace VelleNix.Configuration.LoRa {
    internal class LoRaPowerStatusConfigurationParameter : BoardRPowerStatusConfigParameter {
        internal LoRaPowerStatusConfigurationParameter(int location)
            : base(location)
        {
        }

        private bool _isBatteryPresent;
        private bool _batteryLow;

        protected override bool DualPowerSource => false;

        public bool IsBatteryPresent {
            get => _isBatteryPresent;
            private set {
                // The equality check skips OnPropertyChanged when a repeated decode gives the same
                // presence, so listeners hear only real changes.
                if (_isBatteryPresent == value) {
                    return;
                }
                _isBatteryPresent = value;
                OnPropertyChanged(nameof(IsBatteryPresent));
            }
        }

        public override bool BatteryLow => _batteryLow;

        /// <summary>
        /// Status byte bits: 0 battery present, 1 low, 2-4 reset while stopped, delay start,
        /// logging. Byte 1 is never read.
        /// </summary>
        protected override void TranslateToParameter(byte[] raw) {
            byte status = raw[0];

            IsBatteryPresent    = status.BitTest(0);
            _batteryLow         = status.BitTest(1);
            ResetWhileStopped   = status.BitTest(2);
            ResetWhileDelayStart = status.BitTest(3);
            ResetWhileLogging   = status.BitTest(4);

            // Little-endian count at offset 2; e.g. 1000 gives 1000 × 0.001221 / 0.3125 ≈ 3.907.
            BatteryVoltage = BitConverter.ToUInt16(raw, 2) * 0.001221 / 0.3125;
        }
    }
}
