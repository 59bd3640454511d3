using VelleNix;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Contains display status information
    /// </summary>
    public class DisplayStatusConfigParameter : ConfigurationParameter
    {
        #region Fields

        private bool _displayEnabled;
        private DisplayMode _displayMode;
        private PixelMode _pixelMode;
        private bool _isLedOn;
        private int _updateInterval;
        private DisplayUpdateMode _updateMode;
        private readonly bool _isUpdateModeConfigurable;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="location"></param>
        /// <param name="isUpdateModeConfigurable"></param>
        protected DisplayStatusConfigParameter(int location, bool isUpdateModeConfigurable) :
            base("DisplayStatus".RetValRes(), location, 4)
        {
            // Changes are sent with WriteDisplayStatus and read back only while the device is
            // running.
            AssociatedCommand = COMCommand.WriteDisplayStatus;
            _UpdateOn = UpdateOn.WhileRunning;
            // Fixed for the life of the object. It decides whether the update-mode bit is ever
            // read into UpdateMode or written back.
            _isUpdateModeConfigurable = isUpdateModeConfigurable;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicator that says if the device's display and LCD component are enabled.
        /// </summary>
        public bool DisplayEnabled
        {
            get { return this._displayEnabled; }
            set
            {
                if (value == this._displayEnabled) { return; }
                this._displayEnabled = value;
                OnPropertyChanged("DisplayEnabled");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The mode in which the device's display is configured to display readings
        /// </summary>
        public DisplayMode DisplayMode
        {
            get { return this._displayMode; }
            set
            {
                if (value == this._displayMode) { return; }
                this._displayMode = value;
                if (this._displayMode.Equals(DisplayMode.On))
                {
                    // Turning the display On also enables it, and that change is notified and
                    // encoded before DisplayMode's own notification. Switching to Off leaves
                    // DisplayEnabled unchanged.
                    DisplayEnabled = true;
                }
                OnPropertyChanged("DisplayMode");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The pixel mode in which the device's display is configured to display readings
        /// </summary>
        public PixelMode PixelMode
        {
            get { return this._pixelMode; }
            set
            {
                if (value == this._pixelMode) { return; }
                this._pixelMode = value;
                OnPropertyChanged("PixelMode");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// An indicator that says if the LED lights on the device are configured to be on, or not.
        /// </summary>
        public bool IsLEDOn
        {
            get { return this._isLedOn; }
            set
            {
                if (value == this._isLedOn) { return; }
                this._isLedOn = value;
                OnPropertyChanged("IsLEDOn");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The amount of time in seconds that the device is configured to wait before refreshing its LCD display.
        /// </summary>
        public int UpdateInterval
        {
            get { return this._updateInterval; }
            set
            {
                if (value == this._updateInterval) { return; }
                this._updateInterval = value;
                OnPropertyChanged("UpdateInterval");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// The mode in which the devices LCD refreshes 
        /// </summary>
        public DisplayUpdateMode UpdateMode
        {
            get { return this._updateMode; }
            set
            {
                // When the update mode is not configurable, assignments are silently ignored, so
                // UpdateMode keeps its previous or default value.
                if (value == this._updateMode || !this.IsUpdateModeConfigurable) { return; }
                this._updateMode = value;
                OnPropertyChanged("UpdateMode");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// An indicator that says if the device is configured to, or supports, configuring the refresh mode 
        /// </summary>
        public bool IsUpdateModeConfigurable => this._isUpdateModeConfigurable;

        #endregion

        #region Overrides

        /// <summary>
        /// Method that translates a byte array to this configuration parameter
        /// </summary>
        /// <param name="bytes"></param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Byte layout: byte 0 bit 6 is enabled and bit 7 is mode On. Byte 1 bit 0 is inverted
            // pixels and bit 1 is the LED. Byte 2 bits 0-5 are the interval and bit 6 is the
            // update mode. Each setter below re-encodes as it goes.
            DisplayEnabled = bytes[0].BitTest(6);
            DisplayMode = (bytes[0].BitTest(7) ? DisplayMode.On : DisplayMode.Auto);
            PixelMode = (bytes[1].BitTest(0) ? PixelMode.Inverted : PixelMode.Normal);
            IsLEDOn = bytes[1].BitTest(1);
            // Six bits, so the interval read back is 0 to 63 seconds.
            UpdateInterval = bytes[2] & 0x3F;
            // The masked raw value, 0 or 0x40, is cast directly to the enum.
            UpdateMode = (DisplayUpdateMode)(bytes[2] & 0x40);
        }

        /// <summary>
        /// Method that translates this configuration parameter into a byte array
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Bits are set in place over the current bytes, so bits this class does not model in
            // bytes 0 and 1 are kept.
            var bytes = ConfigBytes;
            var temp = bytes[0];
            temp = temp.BitSet(6, DisplayEnabled);
            temp = temp.BitSet(7, this.DisplayMode == DisplayMode.On);
            bytes[0] = temp;

            temp = bytes[1];
            temp = temp.BitSet(0, this.PixelMode == PixelMode.Inverted);
            temp = temp.BitSet(1, IsLEDOn);
            bytes[1] = temp;

            temp = bytes[2];
            // Keeps bits 6 and 7 and replaces only the interval. An interval above 63 wraps, e.g.
            // 70 & 0x3F = 6.
            temp &= 0xC0;
            temp |= (byte)(UpdateInterval & 0x3F);
            // When not configurable, bit 6 keeps whatever value the current bytes already hold.
            if (this.IsUpdateModeConfigurable)
            {
                temp = temp.BitSet(6, this.UpdateMode == DisplayUpdateMode.Custom);
            }
            bytes[2] = temp;

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Override equals to ignore the display enabled bit
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(TranslatableParameter other)
        {
            if ((object)other == null)
            {
                return false;
            }

            // The runtime types must match exactly, so a derived type never equals this one.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // Both sides are re-encoded from their properties so that the comparison reflects the
            // current values.
            UpdateBytes();
            other.UpdateBytes();

            byte[] configBytes1 = ConfigBytes;
            byte[] configBytes2 = other.ConfigBytes;

            // Clearing bit 6 on both sides makes two parameters that differ only in DisplayEnabled
            // compare equal.
            configBytes1[0] = configBytes1[0].BitClear(6);
            configBytes2[0] = configBytes2[0].BitClear(6);

            return global::DeviceComm.ArrayItemsSequenceSearcher.ByteArraySequenceEqual(configBytes1, configBytes2);
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone needs the same configurability, or the update-mode bit would be read and
            // written differently.
            var clone = new DisplayStatusConfigParameter(Location, IsUpdateModeConfigurable);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// String output
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Description + ": " +
                "EnableDisplay: " + DisplayEnabled +
                ", DisplayMode: " + DisplayMode.GetDescription() +
                ", LED Mode: " + (IsLEDOn ? "Enabled" : "Disabled") +
                ", Refresh Rate: " + UpdateMode.GetDescription() +
                ", Refresh Interval: " + UpdateInterval +
                " seconds";

        }


        #endregion
    }
}
