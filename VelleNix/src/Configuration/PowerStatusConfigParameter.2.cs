/*
 * Decodes a read-only four-byte power status block from the device into battery, wall power, error
 * and reset properties, each raising a change notification only when its value differs.
 * TranslateToParameter fills every property from the block. Byte 0 gives the chemistry (bit 0) and
 * wall power (bit 6), byte 1 the battery life, byte 2 the error code and byte 3 the reset flags.
 * Subclasses can change chemistry decoding, battery scaling and dual-power handling through the
 * virtual members. TranslateToBytes does nothing, so the block is never encoded back.
 */
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Power Status config parameter
    /// </summary>
    public class PowerStatusConfigParameter : ConfigurationParameter
    {
        #region Member Variables

        BatteryChemistryType _BatteryChemistry;
        bool _WallPower = false;
        /// <summary>
        /// Starts at 100, so a fresh object reports a full battery and BatteryLow false until bytes
        /// are decoded.
        /// </summary>
        int _BatteryLife = 100;
        bool _ResetWhileDelayStart = false;
        bool _ResetWhileLogging = false;
        bool _ResetWhileStopped = false;
        int _ErrorCode = 0;

        #endregion

        #region Life Cycle

        internal PowerStatusConfigParameter(int NthTranslatedParameters)
            : base("DefaultDeviceName", NthTranslatedParameters, 4)
        {
            // Marks the parameter with UpdateOn.Never, in keeping with TranslateToBytes doing
            // nothing.
            this._UpdateOn = UpdateOn.Never;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        /// Battery chemistry type. (Alkaline, External LiIon, LTC, etc.)
        /// </summary>
        public BatteryChemistryType BatteryChemistry
        {
            get { return this._BatteryChemistry; }
            protected set
            {
                if (value == this._BatteryChemistry) return;
                this._BatteryChemistry = value;
                this.OnPropertyChanged("BatteryChemistry");
            }
        }

        /// <summary>
        /// Connected to Wall Power
        /// </summary>
        public bool WallPower
        {
            get { return _WallPower; }
            protected set
            {
                if (value == this._WallPower) return;
                this._WallPower = value;
                OnPropertyChanged("WallPower");
            }
        }

        /// <summary>
        /// Battery Life (remaining).
        /// </summary>
        public int BatteryLife
        {
            get { return _BatteryLife; }
            protected set
            {
                if (value == this._BatteryLife) return;
                this._BatteryLife = value;
                OnPropertyChanged("BatteryLife");
                // BatteryLow is derived from BatteryLife, so its listeners are notified here too.
                OnPropertyChanged("BatteryLow");
            }
        }

        /// <summary>
        /// Battery Life is low (under 10%).
        /// </summary>
        public virtual bool BatteryLow
        {
            // The comparison is strict: 9 is low, 10 is not.
            get { return BatteryLife < 10; }
        }

        /// <summary>
        /// Reset on Power Up while sampling delay
        /// </summary>
        public bool ResetWhileDelayStart
        {
            get { return this._ResetWhileDelayStart; }
            protected set
            {
                if (value == this._ResetWhileDelayStart) return;
                this._ResetWhileDelayStart = value;
                OnPropertyChanged("ResetWhileDelayStart");
            }
        }

        /// <summary>
        /// Reset on Power Up while logging
        /// </summary>
        public bool ResetWhileLogging
        {
            get { return this._ResetWhileLogging; }
            protected set
            {
                if (value == this._ResetWhileLogging) return;
                this._ResetWhileLogging = value;
                OnPropertyChanged("ResetWhileLogging");
            }
        }

        /// <summary>
        /// Reset on Power Up while stopped
        /// </summary>
        public bool ResetWhileStopped
        {
            get { return this._ResetWhileStopped; }
            protected set
            {
                if (value == this._ResetWhileStopped) return;
                this._ResetWhileStopped = value;
                OnPropertyChanged("ResetWhileStopped");
            }
        }

        /// <summary>
        /// Device error code
        /// </summary>
        public int ErrorCode
        {
            get { return _ErrorCode; }
            protected set
            {
                if (value == this._ErrorCode) return;
                this._ErrorCode = value;
                OnPropertyChanged("ErrorCode");
            }
        }

        #endregion

        #region Protected Helper Methods

   
        /// <summary>
        /// Dual power source Property
        /// </summary>
        protected virtual bool DualPowerSource { get { return true; } }
        protected override void TranslateToParameter(byte[] bytes)
        {
            BatteryChemistry = GetBatteryChemistry(bytes);
            // Bit 6 only counts when the device has a dual power source; a subclass returning
            // false for DualPowerSource always reports no wall power.
            WallPower = bytes[0].BitTest(6) && DualPowerSource;
            BatteryLife = TranslateBatteryStatusToParameter(bytes);

            // Byte 3 is a bitmask of ResetOptions, and each flag is tested on its own, so several
            // resets can be reported at once; for example, 0xA0 sets both Logging and Stopped.
            var resetBytes = (ResetOptions)bytes[3];
            ResetWhileDelayStart = ((resetBytes & ResetOptions.DelayStart) == ResetOptions.DelayStart);
            ResetWhileLogging = ((resetBytes & ResetOptions.Logging) == ResetOptions.Logging);
            ResetWhileStopped = ((resetBytes & ResetOptions.Stopped) == ResetOptions.Stopped);

            ErrorCode = bytes[2];
        }

        /// <summary>
        /// Gets the Battery Chemistry.
        /// </summary>
        /// <param name="newConfig">Byte array of new configuration.</param>
        protected virtual BatteryChemistryType GetBatteryChemistry(byte[] newConfig)
        {
            // Only bit 0 is used, so the base class yields chemistry value 0 or 1.
            return (BatteryChemistryType)(newConfig[0] & 0x01);
        }

        /// <summary>
        /// Method to translate the Bytes to the Parameter
        /// </summary>
        /// <param name="newConfig">The new configuration.</param>
        /// <returns></returns>
        protected virtual int TranslateBatteryStatusToParameter(byte[] newConfig)
        {
            byte batteryLifeByte = newConfig[1];
            // Bit 7 set means full. Otherwise the low seven bits are scaled as a share of 128: 64
            // gives 6400/128 = 50, and 127 gives 99 by integer division.
            if (batteryLifeByte.BitTest(7)) return 100;
            else return (batteryLifeByte * 100) / 128;
        }

        /// <summary>
        /// Method to translate the Parameter to Bytes
        /// </summary>
        protected override void TranslateToBytes()
        {
            // No encoding is done, so changes to these properties cannot reach the configuration
            // bytes.
            return;//Read only
        }
        #endregion
        internal override ConfigurationParameter Clone()
        {
            // Builds a fresh instance at the same location and hands it a copy of the
            // configuration bytes.
            var clone = new PowerStatusConfigParameter(Location);
            clone.Update(this.GetConfigClone());
            return clone;
        }
        /// <summary>
        /// Reset phrases are appended only for flags that are set, while the error code is always
        /// shown.
        /// </summary>
        public override string ToString()
        {
            return Description + ": Battery Life: " + BatteryChemistry + " " + BatteryLife + "%" +
                (WallPower ? ", plugged in" : ", not plugged in") + ", Error Code: " + ErrorCode.ToString() +
                (ResetWhileDelayStart ? ", reset while delay start" : string.Empty) +
                (ResetWhileLogging ? ", reset while logging" : string.Empty) +
                (ResetWhileStopped ? ", reset while stopped" : string.Empty);
        }

        /// <summary>
        /// Reset Options
        /// </summary>
        [Flags]
        protected enum ResetOptions
        {
            /// <summary>
            /// These values are masks on byte 3, and the low five bits of that byte are not
            /// decoded.
            /// </summary>
            None = 0,
            Stopped = 0x20,
            DelayStart = 0x40,
            Logging = 0x80,
        }
    }
}
