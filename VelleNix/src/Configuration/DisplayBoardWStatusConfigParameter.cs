/*
 * Extends the shared display-status encoding with a display timeout in byte 3 and a buzzer flag in
 * bit 3 of byte 0. Setters skip unchanged values, raise a change notification, then re-encode.
 * Decoding lets the base read its fields first and then reads these two. The update-mode flag
 * given at construction is passed to the base and reused when cloning.
 */
using System;
using System.Linq;
using VelleNix.Configuration;
using MTCommon.Extensions;


namespace VelleNix.Configuration
{
    public partial class DisplayBoardWStatusConfigParameter : DisplayStatusConfigParameter
    {
        internal DisplayBoardWStatusConfigParameter(int location, bool isUpdateModeConfigurable)
            : base(location, isUpdateModeConfigurable)
        {
        }

        #region Parameters
        private ushort _displayTimeout;
        private bool _buzzerEnabled;
        #endregion Parameters

        #region Properties

        public ushort DisplayTimeout
        {
            get { return this._displayTimeout; }
            set
            {
                if (value == this._displayTimeout) { return; }
                this._displayTimeout = value;
                OnPropertyChanged(nameof(DisplayTimeout));
                TranslateToBytes();
            }
        }
        public bool BuzzerEnabled
        {
            get { return this._buzzerEnabled; }
            set
            {
                if (value == this._buzzerEnabled) { return; }
                this._buzzerEnabled = value;
                OnPropertyChanged(nameof(BuzzerEnabled));
                TranslateToBytes();
            }
        }


        #endregion


        #region Override Functions

        protected override void TranslateToBytes()
        {
            base.TranslateToBytes();
            // use base to get the byte before changing contents
            byte[] bytes = ConfigBytes;
            // The cast keeps only the low 8 bits of the ushort, so a timeout of 300 is written as
            // 44 and only values 0-255 survive a round trip.
            bytes[3] = (byte)DisplayTimeout;
            // Display2000StatusConfigParameter uses this same bit for its backlight flag, while
            // here it holds the buzzer flag.
            bytes[0] = bytes[0].BitSet(3, this.BuzzerEnabled);

            // Writes the whole modified block back, so the base's bits in byte 0 and the new bits
            // are stored together.
            CopyToConfig(bytes, 0, this.Length);
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            // Byte 0, bit 3 is Buzzer Enabled/Disabled
            BuzzerEnabled = bytes[0].BitTest(3);

            // Byte 3 is the "Display Timeout" Value from 0 to 255
            DisplayTimeout = bytes[3];
        }

        public override string ToString()
        {
            // Appends the timeout in seconds to the base text.
            return base.ToString() + ' ' + DisplayTimeout + " sec";
        }

        internal override ConfigurationParameter Clone()
        {

            var clone = new DisplayBoardWStatusConfigParameter(this.Location, IsUpdateModeConfigurable);
            clone.Update(GetConfigClone());
            return clone;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }


        #endregion Functions
    }
}
