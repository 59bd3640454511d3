using System.Linq;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Generic byte parameter placeholder for configuration parameters
    /// </summary>
    internal partial class GenericConfigParameter : ConfigurationParameter
    {
        #region constructor(s)

        internal GenericConfigParameter(string descriptionResource, int location, int length, COMCommand feature)
            : this(descriptionResource, location, length)
        {
            AssociatedCommand = feature;
        }

        #endregion constructor(s)

        #region properties

        /// <summary>
        /// Gets or sets configuration parameter value
        /// </summary>
        public byte[] Value
        {
            get { return _value; }

            set
            {
                // This is a reference comparison. Editing the current array in place does not
                // re-encode it. A different array with the same contents does.
                if (value == _value)
                    return;

                _value = value;

                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }

        #endregion properties

        #region member(s)

        private byte[] _value;

        #endregion member(s)

        #region method(s)

        /// <summary>
        /// Translate a configuration parameter from binary form.
        /// </summary>
        /// <param name="newConfiguration">Binary representation of a configuration parameter</param>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            // The passed array is kept as-is, not copied, so later edits to it show up in Value.
            Value = newConfiguration;
        }

        /// <summary>
        /// Translate a configration parameter to binary for the device.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // The length is not checked against Length here.
            ConfigBytes = Value;
        }

        internal override ConfigurationParameter Clone()
        {
            // State is carried over as the byte image, not by copying Value.
            var newParam = new GenericConfigParameter(_descriptionResource, Location, Length, AssociatedCommand);
            newParam.Update(GetConfigClone());
            return newParam;
        }

        #endregion method(s)
    }
}
