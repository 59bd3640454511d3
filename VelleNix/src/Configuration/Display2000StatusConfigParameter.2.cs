/*
 * Defines the backlight and channel-size enums and a display status parameter that packs four
 * settings into its bytes. Byte 0 holds the channel size in bits 0–2, the backlight-enabled flag
 * in bit 3 and the backlight mode in bits 4–5. Byte 3 holds the contrast offset by 48. Each
 * property setter re-encodes at once, and decoding assigns every property through its setter.
 */
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// The backlight mode valid for a <see cref="IConfigurable">Device</see>
    /// </summary>
    public enum BacklightMode
    {
        [EnumConfigValue((byte)0)]
        Disabled,

        [EnumConfigValue((byte)1)]
        Inactivity,

        [EnumConfigValue((byte)2)]
        On,

        /// <summary>
        /// None (3) and Invalid (4) carry no config byte; a decoded mode of 3 yields None.
        /// </summary>
        None,

        Invalid,
    }

    /// <summary>
    /// The channel size setting valid for some <see cref="IConfigurable">Device</see>s
    /// </summary>
    public enum ChannelSize
    {
        One                     = 0,
        Three,
        Six,
        Twelve,
        TwentyFour,
        Invalid,
    }

    /// <summary>
    /// Used to configure the channel size and other channel settings of a <see cref="IConfigurable">Device</see>
    /// </summary>
    public partial class Display2000StatusConfigParameter : DisplayStatusConfigParameter
    {
        private ChannelSize _channelSize;
        private bool _backlightEnabled;
        private BacklightMode _backlightMode;
        private int _contrast;

        /// <summary>
        /// The channel size
        /// </summary>
        public ChannelSize ChannelSize
        {
            get { return _channelSize; }
            set
            {
                if (value == _channelSize)
                    return;

                _channelSize = value;
                OnPropertyChanged(nameof(ChannelSize));
                TranslateToBytes();
            }
        }

        /// <summary>
        /// Sets whether the backlight is enabled
        /// </summary>
        public bool BacklightEnabled
        {
            get { return _backlightEnabled; }
            set
            {
                if (value == _backlightEnabled)
                    return;

                _backlightEnabled = value;
                OnPropertyChanged(nameof(BacklightEnabled));
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The backlight behavior
        /// </summary>
        public BacklightMode BacklightMode
        {
            get { return _backlightMode; }
            set
            {
                if (value == _backlightMode)
                    return;

                _backlightMode = value;

                // Choosing On also forces BacklightEnabled true, whose own setter notifies and
                // re-encodes before this property does.
                if (BacklightMode == BacklightMode.On)
                    BacklightEnabled = true;

                OnPropertyChanged(nameof(BacklightMode));
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The screen contrast.
        /// </summary>
        public int Contrast
        {
            get { return _contrast; }
            set
            {
                if (value == _contrast)
                    return;

                _contrast = value;
                OnPropertyChanged(nameof(Contrast));
                TranslateToBytes();
            }
        }

        protected override void TranslateToBytes()
        {
            // The base encoding runs first, so these writes to bytes 0 and 3 take precedence.
            base.TranslateToBytes();

            // Mask 248 keeps bits 3–7 and ORs the channel size into bits 0–2; e.g. byte 0x2F with
            // Six (2) gives 0x28 | 2 = 0x2A.
            byte config = (byte)((byte)(ConfigBytes[0] & 248) | (byte)ChannelSize);
            
            config = config.BitSet(3, BacklightEnabled);

            // Mask 207 clears bits 4–5 before the mode is shifted in; mask 48 keeps only two bits,
            // so On (2) gives 32 while Invalid (4) shifts to 64 and is dropped to 0.
            config &= 207;
            config |= (byte)(((byte)BacklightMode << 4) & 48);

            CopyToConfig(config, 0);
            // Contrast is stored plus 48, e.g. 5 becomes 53; the byte cast keeps only the low
            // eight bits.
            CopyToConfig((byte)(Contrast + 48), 3);
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            // Channel size
            int value = bytes[0] & 7;
            // The 3-bit field ranges from 0 to 7; values 6 and 7 aren't enum members and become
            // Invalid, and 5 is Invalid itself.
            if (!Enum.IsDefined(typeof (ChannelSize), (ChannelSize) value))
                this.ChannelSize = VelleNix.Configuration.ChannelSize.Invalid;
            else this.ChannelSize = (ChannelSize) value;

            // Backlight
            BacklightEnabled = bytes[0].BitTest(3);

            // Bits 4–5 are shifted down, e.g. 0x2A gives 0x20 >> 4 = 2, which is On.
            value = (bytes[0] & 48) >> 4;
            if (!Enum.IsDefined(typeof (BacklightMode), (BacklightMode) value))
                this.BacklightMode = VelleNix.Configuration.BacklightMode.Invalid;
            else this.BacklightMode = (BacklightMode) value;

            // Contrast
            Contrast = bytes[3] - 0x30;
        }

        internal override ConfigurationParameter Clone()
        {
            // Only Location is passed; every setting comes from the copied bytes.
            var clone = new Display2000StatusConfigParameter(Location);
            
            clone.Update(GetConfigClone());

            return clone;
        }
    }
}
