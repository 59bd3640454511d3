/*
 * Decodes and encodes the status block of one display type: channel size, backlight enable and
 * backlight mode in byte 0, and contrast in byte 3. This comes on top of what the shared
 * display-status base handles. Each property setter ignores unchanged values, raises a change
 * notification and re-encodes the bytes, so the decoder's assignments re-encode as it goes.
 * Channel-size or backlight-mode bit patterns that the enum doesn't define decode to the Invalid
 * member rather than an undefined enum value.
 */
using System;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    public partial class Display2000StatusConfigParameter : DisplayStatusConfigParameter
    {
        internal Display2000StatusConfigParameter(int location)
            : base(location, true)
        {
        }

        #region Parameters
        private ChannelSize _channelSize;
        private bool _backlightEnabled;
        private BacklightMode _backlightMode;
        private int _contrast;
        #endregion Parameters

        #region Properties
        public ChannelSize ChannelSize
        {
            get { return this._channelSize; }
            set
            {
                if (value == this._channelSize) { return; }
                this._channelSize = value;
                OnPropertyChanged(nameof(ChannelSize));
                TranslateToBytes();
            }
        }

        public bool BacklightEnabled
        {
            get { return this._backlightEnabled; }
            set
            {
                if (value == this._backlightEnabled) { return; }
                this._backlightEnabled = value;
                OnPropertyChanged(nameof(BacklightEnabled));
                TranslateToBytes();
            }
        }

        public BacklightMode BacklightMode
        {
            get { return this._backlightMode; }
            set
            {
                if (value == this._backlightMode) { return; }
                this._backlightMode = value;
                // Choosing the On mode forces the enable flag on, so a decoded byte with mode On
                // and bit 3 clear still ends up enabled.
                if (BacklightMode == BacklightMode.On)
                {
                    this.BacklightEnabled = true;
                }
                OnPropertyChanged(nameof(BacklightMode));
                TranslateToBytes();
            }
        }

        public int Contrast
        {
            get { return this._contrast; }
            set
            {
                if (value == this._contrast) { return; }
                this._contrast = value;
                OnPropertyChanged(nameof(Contrast));
                TranslateToBytes();
            }
        }
        #endregion Properties

        #region Override Functions

        protected override void TranslateToBytes()
        {
            base.TranslateToBytes();

            // Keeps bits 3-7 and puts the channel size into bits 0-2. For example, start from 0xFF
            // with a channel size of numeric value 2, backlight disabled and a mode value of 0x10.
            // This line gives 0xFA, BitSet clears bit 3 to give 0xF2, the 0xCF mask clears bits
            // 4-5 to give 0xC2, and the mode makes 0xD2.
            byte b0 = (byte)(ConfigBytes[0] & 0xF8 | (byte)ChannelSize);
            b0 = b0.BitSet(3, BacklightEnabled);
            b0 &= 0xCF;
            // Mode values are masked but not shifted, so BacklightMode members must already hold
            // their pattern in bits 4-5, which the decoder's unshifted comparison also requires.
            b0 |= (byte)((byte)BacklightMode & 0x30);

            CopyToConfig(b0, 0);

            // Contrast is stored offset by 48, so a contrast of 10 is written as 58.
            // TranslateToParameter subtracts the same offset.
            CopyToConfig((byte)(Contrast + 48), 3);
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            int blockFour = bytes[0] & 0x07;  // binary 0000 0111
            if (!Enum.IsDefined(typeof(ChannelSize), (ChannelSize)blockFour))
            {
                ChannelSize = ChannelSize.Invalid;
            }
            else
            {
                ChannelSize = (ChannelSize)blockFour;
            }

            // Set before the mode, so a decoded mode of On can still override it through the
            // BacklightMode setter.
            BacklightEnabled = bytes[0].BitTest(3);
            blockFour = bytes[0] & 0x30;  // binary 0011 0000
            if (!Enum.IsDefined(typeof(BacklightMode), (BacklightMode)blockFour))
            {
                BacklightMode = BacklightMode.Invalid;
            }
            else
            {
                BacklightMode = (BacklightMode)blockFour;
            }

            Contrast = bytes[3] - 48;
        }

        internal override ConfigurationParameter Clone()
        {
            // Only Location is needed because the constructor always passes true to the base.
            var clone = new Display2000StatusConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }
        #endregion Functions
    }
}
