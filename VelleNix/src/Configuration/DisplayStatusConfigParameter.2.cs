using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Display setup for the device
    /// </summary>
    public class DisplayStatusConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Layout: byte 0 bit 6 is enabled and bit 7 is DisplayMode.On. Byte 1 bit 0 is inverted
        /// pixels and bit 1 is the backlight. Byte 2 bits 0-5 are the update interval and bit 6 is
        /// the update mode. Byte 3 is never written here.
        /// </summary>
        private bool _enabled;
        private DisplayMode _displayMode;
        private PixelMode _pixelMode;
        private bool _ledEnabled;
        private int _updateInterval;
        private DisplayUpdateMode _updateMode;

        private readonly bool _isUpdateModeConfigurable;

        /// <summary>
        /// Protected constructor for configuration parameter
        /// </summary>
        /// <param name="location"></param>
        /// <param name="isUpdateModeConfigurable"></param>
        protected DisplayStatusConfigParameter(int location, bool isUpdateModeConfigurable) : 
            base("ConfigParameter_Display", location, 4)
        {
            AssociatedCommand = COMCommand.WriteDisplayStatus;
            _UpdateOn = UpdateOn.WhileRunning;
            // Fixed for the object's lifetime. When false, UpdateMode can never leave its default.
            _isUpdateModeConfigurable = isUpdateModeConfigurable;
        }

        #region Parameter Properties

        /// <summary>
        /// Display optoion is enabled for a devices. 
        /// </summary>
        public bool DisplayEnabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;

                _enabled = value;

                OnPropertyChanged("DisplayEnabled");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// LCD power option
        /// </summary>
        public DisplayMode DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if (value == _displayMode) return;

                _displayMode = value;
                // Choosing On forces the display enabled. Choosing Custom leaves DisplayEnabled as
                // it was.
                if (_displayMode == DisplayMode.On)
                    DisplayEnabled = true;

                OnPropertyChanged("DisplayMode");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// LCD pixel representation
        /// </summary>
        public PixelMode PixelMode
        {
            get { return _pixelMode; }
            set
            {
                if (value == _pixelMode) return;

                _pixelMode = value;

                OnPropertyChanged("PixelMode");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// LCD backlight enabled
        /// </summary>
        public bool IsLEDOn
        {
            get { return _ledEnabled; }
            set
            {
                if (value == _ledEnabled) return;

                _ledEnabled = value;

                OnPropertyChanged("IsLEDOn");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// Gets or sets value of interval at which LCD should update the screen
        /// </summary>
        public int UpdateInterval
        {
            get { return _updateInterval; }
            set
            {
                if (value == _updateInterval) return;

                _updateInterval = value;

                OnPropertyChanged("UpdateInterval");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// Gets or sets LCD update mode
        /// </summary>
        public DisplayUpdateMode UpdateMode
        {
            get { return _updateMode; }
            set
            {
                // When the mode is not configurable, every assignment is dropped, including the
                // one made while reading device bytes.
                if (value == _updateMode || !IsUpdateModeConfigurable)
                    return;

                _updateMode = value;

                OnPropertyChanged("UpdateMode");

                TranslateToBytes();
            }
        }
        /// <summary>
        /// Value indicates whether or not display update mode can be configured
        /// </summary>
        public bool IsUpdateModeConfigurable
        {
            get { return _isUpdateModeConfigurable; }
        }
        #endregion

        #region Method(s)

        /// <summary>
        /// Translate to a configuration parameter
        /// </summary>
        /// <param name="bytes"></param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Each setter below rebuilds ConfigBytes on its own, so the bytes are rewritten once
            // per changed property while decoding. Bit 7 set also forces DisplayEnabled true
            // through the DisplayMode setter.
            DisplayEnabled = bytes[0].BitTest(6);
            DisplayMode = bytes[0].BitTest(7) ? DisplayMode.On : DisplayMode.Custom;
            PixelMode = bytes[1].BitTest(0) ? PixelMode.Inverted : PixelMode.Normal;
            IsLEDOn = bytes[1].BitTest(1);
            // The interval spans 0-63. For example, byte 2 = 0x4A gives interval 10 with mode bits
            // 0x40.
            UpdateInterval = bytes[2] & 0x3F;
            // The masked value, 0 or 0x40, is cast directly to the enum. Encoding instead compares
            // against DisplayUpdateMode.Custom.
            UpdateMode = (DisplayUpdateMode)(bytes[2] & 0x40);
        }
        /// <summary>
        /// Translate a configration parameter to binary for the device.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // This is a read-modify-write, so bits not modelled here survive: byte 0 bits 0-5,
            // byte 1 bits 2-7 and byte 2 bit 7.
            byte[] configBytes = ConfigBytes;

            var tempByte = configBytes[0];
            tempByte = tempByte.BitSet(6, DisplayEnabled);
            tempByte = tempByte.BitSet(7, DisplayMode == DisplayMode.On);
            configBytes[0] = tempByte;

            tempByte = configBytes[1];
            tempByte = tempByte.BitSet(0, PixelMode == PixelMode.Inverted);
            tempByte = tempByte.BitSet(1, IsLEDOn);
            configBytes[1] = tempByte;

            tempByte = configBytes[2];
            //Mask off the original LCD Update Value
            tempByte &= 0xC0;
            // Intervals above 63 wrap. For example, 70 & 0x3F = 6.
            tempByte |= (byte)((UpdateInterval & 0x3F));
            // When not configurable, bit 6 keeps whatever the device sent, because the 0xC0 mask
            // preserved it.
            if (IsUpdateModeConfigurable)
                tempByte = tempByte.BitSet(6, UpdateMode == DisplayUpdateMode.Custom);
            configBytes[2] = tempByte;

            ConfigBytes = configBytes;
        }

        /// <summary>
        /// Compares a DisplayStatusConfigParameter with another DisplayStatusConfigParameter 
        /// </summary>
        /// <param name="other">The TranslatableParameter object which will be compared to the current DisplayStatusConfigParameter</param>
        /// <returns>True if other is equal to the current DisplayStatusConfigParameter, otherwise false</returns>
        public override bool Equals(TranslatableParameter other)
        {
            if (other == null)
                return false;

            // Only the exact same runtime type can compare equal.
            if (other.GetType() != this.GetType())
                return false;

            UpdateBytes();
            other.UpdateBytes();

            byte[] theseBytes = ConfigBytes;
            byte[] otherBytes = other.ConfigBytes;

            // Excluding Display Enabled status
            theseBytes[0] = theseBytes[0].BitClear(6);
            otherBytes[0] = otherBytes[0].BitClear(6);

            // Two parameters that differ only in the enabled bit are equal. A difference in
            // DisplayMode still shows through bit 7.
            return theseBytes.ByteArraySequenceEqual(otherBytes);
        }
        internal override ConfigurationParameter Clone()
        {
            var newParam = new DisplayStatusConfigParameter(Location, IsUpdateModeConfigurable);
            // State is carried over as the byte image, so unmodelled bits are copied too.
            newParam.Update(GetConfigClone());
            return newParam;
        }

        /// <summary>
        /// Returns a string that represents the current configuration parameter
        /// </summary>
        /// <returns>A string that represents the current configuration parameter</returns>
        public override string ToString()
        {
            return Description + Resources.CommonResources.OPEN_PAREN + DisplayEnabled + Resources.CommonResources.COMMA + DisplayMode.GetDescription()
                + Resources.CommonResources.COMMA + (IsLEDOn ? Resources.CommonResources.ON: Resources.CommonResources.OFF)
                + Resources.CommonResources.COMMA + UpdateMode.GetDescription() + Resources.CommonResources.COMMA + UpdateInterval
                + Resources.CommonResources.CLOSE_PAREN;
        }

        #endregion
    }
}
