using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// A real-world <see cref="DisplayStatusConfigParameter"/> object used to configure contrast, timeout and buzzer.
    /// </summary>
    public partial class DisplayBoardWStatusConfigParameter : DisplayStatusConfigParameter
    {
        private ushort _displayTimeout;
        private bool _buzzerEnabled;

        /// <summary>
        /// Sets the duration in which the display will be active before going into sleep mode.
        /// </summary>
        public ushort DisplayTimeout
        {
            get { return _displayTimeout; }
            set
            {
                if (value == _displayTimeout)
                    return;

                _displayTimeout = value;
                // Listeners are notified before re-encoding, so a handler reading ConfigBytes sees
                // bytes not yet updated.
                OnPropertyChanged(nameof(DisplayTimeout));
                TranslateToBytes();
            }
        }

        /// <summary>
        /// Sets whether buzzer is enabled.
        /// </summary>
        public bool BuzzerEnabled
        {
            get { return _buzzerEnabled; }
            set
            {
                if (value == _buzzerEnabled)
                    return;

                _buzzerEnabled = value;
                OnPropertyChanged(nameof(BuzzerEnabled));
                TranslateToBytes();
            }
        }

        protected override void TranslateToBytes()
        {
            // The base writes its part first. Bit 3 of byte 0 and byte 3 are then overlaid, and
            // the full Length is written back.
            base.TranslateToBytes();

            var bytes = ConfigBytes;

            // Only the low byte of the timeout is stored: 300 writes 44, so values above 255 do
            // not survive a read back.
            bytes[3] = (byte)DisplayTimeout;

            //Buzzer
            bytes[0] = bytes[0].BitSet(3, BuzzerEnabled);

            CopyToConfig(bytes, 0, Length);
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            base.TranslateToParameter(bytes);

            // Bit 3 of byte 0 holds the buzzer flag and byte 3 holds the whole timeout, giving
            // 0..255 on decode.
            BuzzerEnabled = bytes[0].BitTest(3);
            DisplayTimeout = bytes[3];
        }

        /// <summary>
        /// Returns a string that represents the setting.
        /// </summary>
        /// <returns>
        /// A string that represents the setting.
        /// </returns>
        public override string ToString()
        {
            return base.ToString() + ": " + DisplayTimeout + Constants.MINUTES;
        }

        /// <summary>
        /// Returns a clone of the current <see cref="ConfigurationParameter"/>.
        /// </summary>
        /// <returns>A clone of the current <see cref="ConfigurationParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps Location and the update-mode flag, then loads a copy of this
            // parameter's bytes.
            var clone = new DisplayBoardWStatusConfigParameter(Location, IsUpdateModeConfigurable);

            clone.Update(GetConfigClone());

            return clone;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // Adds no comparison of its own, so equality is whatever the base defines.
            return base.Equals(obj);
        }
    }
}
