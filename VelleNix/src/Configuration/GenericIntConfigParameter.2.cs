using System;
using System.Linq;

using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Generic configration parameter that can be uint16, uint8, or sint32
    /// </summary>
    public abstract class GenericIntConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Protected constructor for configuration parameter
        /// </summary>
        /// <param name="descriptionResource">Resource file key of parameter description</param>
        /// <param name="location">Location in memory of parameter</param>
        /// <param name="length">Length of parameter</param>
        /// <param name="endian">Byte order for parameter</param>
        internal GenericIntConfigParameter(string descriptionResource, int location, int length, Endianness endian)
            : base(descriptionResource, location, length)
        {
            // This runs TranslateToBytes before Endian is assigned, so the first encoding uses
            // Endian's default value. -1 always differs from the initial 0, so it always encodes.
            Value = -1;
            Endian = endian;
        }

        #region properties

        /// <summary>
        /// Gets or sets configuration parameter value
        /// </summary>
        public int Value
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

        #region member(s)

        private int _value;
        /// <summary>
        /// Changing this does not re-encode the current value.
        /// </summary>
        protected Endianness Endian;

        #endregion

        #region method(s)

        /// <summary>
        /// Translate a configuration parameter from binary form.
        /// </summary>
        /// <param name="newConfiguration">Binary representation of a configuration parameter</param>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            byte[] bytes = newConfiguration;
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            Value = bytes.ToInt32();
        }

        /// <summary>
        /// Translate a configration parameter to binary for the device.
        /// </summary>
        protected override void TranslateToBytes()
        {
            var bytes = Value.ToByteArray(Length);
            // Only BigEndian is reversed. Every other Endian value gets the extension's native
            // order.
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            ConfigBytes = bytes;
        }

        /// <summary>
        /// String representation of integer configuration parameter
        /// </summary>
        /// <returns>String representation of integer configuration parameter</returns>
        public override string ToString()
        {
            // N0 uses the current culture's group separator. For example, 1234567 is shown as
            // 1,234,567 under en-US.
            return Description + Resources.CommonResources.OPEN_PAREN + Value.ToString("N0") + Resources.CommonResources.CLOSE_PAREN;
        }

        #endregion methods
    }
}
