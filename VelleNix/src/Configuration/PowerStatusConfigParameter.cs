/*
 * Decodes a four-byte power status block into battery chemistry, wall power, battery percentage,
 * an error code and three reset-while flags. TranslateToParameter splits the bytes and pushes each
 * value through a property setter that raises a change notification only when the value differs.
 * Virtual hooks let derived types redefine chemistry decoding, battery scaling, the low threshold
 * and whether wall power exists. Clone builds a new instance at the same location and hands it a
 * copy of the configuration through Update.
 */
using System;
using VelleNix.Configuration.Detail;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    public class PowerStatusConfigParameter : ConfigurationParameter
    {
        private BatteryChemistryType _batteryType;
        private bool _wallPower;
        private int _batteryLife;
        private bool _resetWhileDelayStart;
        private bool _resetWhileLogging;
        private bool _resetWhileStopped;
        private int _errorCode;

        /// <summary>
        /// Bit masks for byte 3 of the block; bits 0 to 4 are not mapped, and the masking in
        /// TranslateToParameter ignores them.
        /// </summary>
        [Flags]
        protected enum ResetOptions : int
        {
            None = 0,
            Stopped = 0b0010_0000,
            DelayStart = 0b0100_0000,
            Logging = 0b1000_0000
        }

        internal PowerStatusConfigParameter(int location) : base(Strings.BatteryChemistry, location, 4)
        {
            _UpdateOn = UpdateOn.Never;
        }

        public BatteryChemistryType BatteryChemistry
        { get => _batteryType;
            protected set { if (value == _batteryType) return; _batteryType = value; OnPropertyChanged(nameof(BatteryChemistry)); }
        }

        public bool WallPower
        {
            get => _wallPower;  
            protected set { if (value == _wallPower) return; _wallPower = value; OnPropertyChanged(nameof(WallPower)); }
        }

        public int BatteryLife
        { get => _batteryLife;  
            // BatteryLow is derived from BatteryLife, so its change notification is raised here
            // too.
            protected set { if (value == _batteryLife) return; _batteryLife = value; OnPropertyChanged(nameof(BatteryLife)); OnPropertyChanged(nameof(BatteryLow)); }
        }

        /// <summary>
        /// The threshold is a strict 10 percent: a life of 9 is low, 10 is not.
        /// </summary>
        public virtual bool BatteryLow => BatteryLife < 10;

        /// <summary>
        /// Gets a value indicating whether [reset while delay start].
        /// </summary>
        /// <value><c>true</c> if [reset while delay start]; otherwise, <c>false</c>.</value>
        public bool ResetWhileDelayStart
        { get => _resetWhileDelayStart;
            protected set { if (value == _resetWhileDelayStart) return; _resetWhileDelayStart = value; OnPropertyChanged(nameof(ResetWhileDelayStart)); }
        }

        /// <summary>
        /// Gets a value indicating whether [reset while logging].
        /// </summary>
        /// <value><c>true</c> if [reset while logging]; otherwise, <c>false</c>.</value>
        public bool ResetWhileLogging
        { get => _resetWhileLogging;
            protected set { if (value == _resetWhileLogging) return; _resetWhileLogging = value; OnPropertyChanged(nameof(ResetWhileLogging)); }
        }

        /// <summary>
        /// Gets a value indicating whether [reset while stopped].
        /// </summary>
        /// <value><c>true</c> if [reset while stopped]; otherwise, <c>false</c>.</value>
        public bool ResetWhileStopped
        { get => _resetWhileStopped;  
            protected set { if (value == _resetWhileStopped) return; _resetWhileStopped = value; OnPropertyChanged(nameof(ResetWhileStopped)); }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode
        { get => _errorCode;
            protected set { if (value == _errorCode) return; _errorCode = value; OnPropertyChanged(nameof(ErrorCode)); }
        }

        /// <summary>
        /// When a derived type returns false, WallPower is forced false whatever bit 6 holds.
        /// </summary>
        protected virtual bool DualPowerSource => true;

        protected override void TranslateToParameter(byte[] bytes)
        {
            BatteryChemistry = GetBatteryChemistry(bytes);

            // Bit 6 of byte 0 flags wall power, while bit 0 of the same byte carries the
            // chemistry.
            WallPower = bytes[0].BitTest(6) && DualPowerSource;//shouldn't be read on a single powered device
            BatteryLife = TranslateBatteryStatusToParameter(bytes);

            // Each flag is tested with its own mask, so one byte can set any combination; for
            // example 0xA0 sets Logging and Stopped but not DelayStart.
            var resetOptions = (ResetOptions)bytes[3];
            ResetWhileDelayStart = (resetOptions & ResetOptions.DelayStart) == ResetOptions.DelayStart;
            ResetWhileLogging = (resetOptions & ResetOptions.Logging) == ResetOptions.Logging;
            ResetWhileStopped = (resetOptions & ResetOptions.Stopped) == ResetOptions.Stopped;

            ErrorCode = bytes[2];
        }

        protected virtual BatteryChemistryType GetBatteryChemistry(byte[] newConfig)
        {
            // Only bit 0 is kept, so the result is always enum value 0 or 1.
            return (BatteryChemistryType)(newConfig[0] & 0x01);
        }

        protected virtual int TranslateBatteryStatusToParameter(byte[] newConfig)
        {
            byte RawBytes = newConfig[1];
            // Bit 7 set means full charge and short-circuits to 100, ignoring the lower bits.
            if (RawBytes.BitTest(7))
                return 100;

            // The lower seven bits scale to a percentage by integer division: 64 gives 6400/128 =
            // 50, 127 gives 99, and 12 gives 9, which BatteryLow reports as low.
            return (RawBytes * 100) / 128;
        }

        protected override void TranslateToBytes()
        {
            //not implemented currently
        }

        internal override ConfigurationParameter Clone()
        {
            var ret = new PowerStatusConfigParameter(Location);
            ret.Update(GetConfigClone());

            return ret;
        }

        public override string ToString()
        {
            // Reset flags are appended only when set, each as its own string, with nothing added
            // for cleared flags.
            return Description + Strings.BatteryChemistryDescription + BatteryChemistry.ToString() +
                Strings.BatteryLifeDescription + BatteryLife.ToString() + (WallPower ? Strings.WallPowerTrue : Strings.WallPowerFalse) +
                Strings.ErrorCodeDescription + ErrorCode.ToString() + (ResetWhileDelayStart ? Strings.DelayStart : string.Empty)
                + (ResetWhileLogging ? Strings.Logging : string.Empty) + (ResetWhileStopped ? Strings.Stopped : string.Empty);
        }
    }
}
