using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Display Status Configuration
    /// </summary>
    internal class DisplayStatusConfigurationParameter : ConfigurationParameter
    {
        /// <summary>
        /// Four bytes: byte 0 holds channel size and backlight and display flags, byte 1 holds
        /// pixel mode and LED, byte 2 holds the update interval and mode, and byte 3 holds the
        /// timeout in 5-second steps.
        /// </summary>
        private sDisplayStatus _status;
        /// <summary>
        /// Gets or sets the state of the display.
        /// </summary>
        internal sDisplayStatus Status { get { return _status; } set { _status = value; TranslateToBytes(); } }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal DisplayStatusConfigurationParameter(int location, int length, byte[] _configBytes)
            : base("Display Status", location, length, _configBytes) {
                AssociatedCommand = COMCommand.WriteDisplayStatus;
                // The Status setter runs TranslateToBytes, but the constructor assigns the field
                // directly, so the stored bytes are left untouched.
                _status = new sDisplayStatus();
        }

        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            byte[] bytArrayT = ConfigBytes;
            
            int intBcklite = bytArrayT[0] & ((int)BitMask.Val2 | (int)BitMask.Val1 | (int)BitMask.Val0);

            // Bit patterns not defined in the enums map to Invalid instead of throwing.
            if (!Enum.IsDefined(typeof(ChannelSize), (ChannelSize)intBcklite))
                _status.ChannelSize = ChannelSize.Invalid;
            else
                _status.ChannelSize = (ChannelSize)intBcklite;
            _status.BacklightEnabled = bytArrayT[0].BitTest(3);
            
            intBcklite = bytArrayT[0] & ((int)BitMask.Val5 | (int)BitMask.Val4);
            if (!Enum.IsDefined(typeof(BacklightMode), (BacklightMode)intBcklite))
                _status.BacklightMode = BacklightMode.Invalid;
            else
                _status.BacklightMode = (BacklightMode)intBcklite;
            _status.DisplayEnabled = bytArrayT[0].BitTest(6);
            _status.DisplayMode = (DisplayMode)(bytArrayT[0] & (int)BitMask.Val7);



            _status.PixelMode = (PixelMode)(bytArrayT[1] & (int)BitMask.Val0);
            _status.IsLEDOn = bytArrayT[1].BitTest(1);

            _status.UpdateInterval = bytArrayT[2] & 0x3F;
            _status.UpdateMode = (UpdateMode)(bytArrayT[2] & (int)BitMask.Val6);

            // Example: stored 12 gives 60 seconds. The write divides by 5 and truncates, so 62
            // seconds is stored as 12.
            _status.DisplayTimeout = (short)(bytArrayT[3] * 5);
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            byte[] bytArrayT = new byte[Length];

            byte val = (byte)((int)_status.ChannelSize & 0x07); //clear bit 3, 4, & 5
            if (_status.BacklightEnabled)
                val |= (byte)BitMask.Val3;
            // The mode bits are OR-ed from the enum value and then again from the On and Auto
            // branches, so both sources set bits 4 and 5.
            val |= (byte)((int)_status.BacklightMode & 0x30);
            if (_status.BacklightMode == BacklightMode.On)
                val |= (byte)BitMask.Val5;
            else if (_status.BacklightMode == BacklightMode.Auto)
                val |= (byte)BitMask.Val4;
            if (_status.DisplayEnabled)
                val |= (byte)BitMask.Val6;
            val |= (byte)_status.DisplayMode;
            bytArrayT[0] = val;

            val = 0;
            val |= (byte)_status.PixelMode;
            if (_status.IsLEDOn)
               val |= (byte)BitMask.Val1;
            bytArrayT[1] = val; 

            val = (byte)(_status.UpdateInterval & 0x3F);
            val |= (byte)_status.UpdateMode;
            bytArrayT[2] = val;

            // Timeouts above 1275 seconds overflow the byte when cast.
            bytArrayT[3] = (byte)(_status.DisplayTimeout / 5);

            ConfigBytes = bytArrayT;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new DisplayStatusConfigurationParameter(Location, Length, FullConfigurationBytes.Clone() as byte[]) { Status = this.Status };
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            string retValue = Description + ":\r\n\tDisplay Enabled: " + Status.DisplayEnabled +
                "\r\n\tBacklight Enabled: " + Status.BacklightEnabled +
                "\r\n\tBacklight Mode: " + Status.BacklightMode.GetDescription() +
                "\r\n\tDisplay Mode: " + Status.DisplayMode.GetDescription() +
                "\r\n\tDisplay Timeout: " + Status.DisplayTimeout + " seconds" +
                "\r\n\tChannel Size: " + Status.ChannelSize +
                "\r\n\tLED Mode: " + (Status.IsLEDOn ? "on" : "off") +
                "\r\n\tUpdate Mode: " + Status.UpdateMode.GetDescription() +
                "\r\n\tUpdate Interval: " + Status.UpdateInterval + " seconds";
            return retValue;
        }
    }
}
