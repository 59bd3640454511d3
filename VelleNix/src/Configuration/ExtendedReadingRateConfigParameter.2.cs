/*
 * Encodes a reading rate as four bytes: a 24-bit little-endian whole number in bytes 0 to 2 and a
 * multiplier in byte 3. Rates of 1 or more are stored directly with multiplier 0. Rates below 1
 * store their reciprocal with multiplier 0x02, and reading reverses this. Setting Value rebuilds
 * the bytes before raising the change notification. The associated command is WriteReadingRate
 * unless a command is supplied together with a description.
 */
using System;
using System.Linq;

namespace VelleNix.Configuration
{
    internal class ExtendedReadingRateConfigParameter : ConfigurationParameter
    {
        private double _value;

        #region constructor(s)

        /// <summary>
        /// Lets the same encoding serve another command and description; Clone uses this overload
        /// so that both are kept.
        /// </summary>
        internal ExtendedReadingRateConfigParameter(string descriptionResource, int location, COMCommand associatedCommand)
            : base(descriptionResource, location, 4)
        {
            AssociatedCommand = associatedCommand;

            _UpdateOn = UpdateOn.Configuration;
        }

        internal ExtendedReadingRateConfigParameter(int location)
            : base("ConfigParameter_ExtendedReadingRate", location, 4)
        {
            AssociatedCommand = COMCommand.WriteReadingRate;

            _UpdateOn = UpdateOn.Configuration;
        }
        #endregion constructor(s)

        #region properties

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public double Value
        {
            get { return _value; }

            set
            {
                if (value == _value)
                    return;

                _value = value;

                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }

        #endregion

        /// <summary>
        /// Translate to a configuration parameter
        /// </summary>
        /// <param name="bytes"></param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Bytes 0 to 2 form a little-endian 24-bit value; for example, 0x0A 0x00 0x00 gives
            // 10.
            double tempValue = bytes[0] | bytes[1] << 8 | bytes[2] << 16;
            // Multiplier 0x02 marks a reciprocal, so a magnitude of 4 gives a Value of 0.25; any
            // other multiplier byte leaves the magnitude as it is.
            if (bytes[3] == 0x02)
            {
                tempValue = 1 / tempValue;
            }

            Value = tempValue;
        }

        /// <summary>
        /// Translate a configration parameter to binary for the device.
        /// </summary>
        protected override void TranslateToBytes()
        {
            byte[] config = new byte[0x04];

            byte multiplier = 0;
            int tempValue = 0;
            // Values below 1 are sent as their reciprocal, and the int cast truncates fractions,
            // so 1.5 is written as 1 and 0.3 is written as 3.
            if (Value < 1)
            {
                multiplier = 0x02;
                // Math.Min caps very large reciprocals before the cast, such as the infinity from
                // 1/0, so they fall outside the 24-bit range and become 0 below.
                tempValue = (int)Math.Min(1 / Value, Int32.MaxValue);
            }
            else
            {
                tempValue = (int)Math.Min(Value, Int32.MaxValue);
            }

            //Set the value to 0, just like what HID is doing to put the device into 'sleep' mode
            if ((tempValue < 1) || (tempValue > 0x00FFFFFF))
                tempValue = 0;

            // Byte 3 carries the multiplier; for example, a Value of 0.25 yields the bytes 04 00
            // 00 02.
            config[0x03] = multiplier;
            config[0x02] = (byte)(tempValue >> 16);
            config[0x01] = (byte)(tempValue >> 8);
            config[0x00] = (byte)(tempValue);

            ConfigBytes = config;
        }

        internal override ConfigurationParameter Clone()
        {
            // The copy gets the same description, location and command, then takes a copy of the
            // current bytes.
            var newParam = new ExtendedReadingRateConfigParameter(_descriptionResource, Location, AssociatedCommand);
            newParam.Update(GetConfigClone());
            return newParam;
        }

        /// <summary>
        /// Reading Rate string output
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ReadingRateInfo builds the text for the rate from Value.
            Device.ReadingRateInfo readingRateStr = new Device.ReadingRateInfo(Value);
            return Description + Resources.CommonResources.OPEN_PAREN + readingRateStr.ToString();
        }
    }
}
