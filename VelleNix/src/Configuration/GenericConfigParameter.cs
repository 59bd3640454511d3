/*
 * Wraps a raw byte array as a configuration parameter and passes it through unchanged in both
 * directions, with no decoding. The Value setter compares arrays by reference, so assigning a
 * different array with equal contents still re-encodes and notifies.
 */
namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Generic Configuration Parameter.  
    /// </summary>
    internal partial class GenericConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// The resource name is kept so that Clone can construct the new instance with the same
        /// description.
        /// </summary>
        private string _descriptionResource;

        internal GenericConfigParameter(string descriptionResource, int location, int length)
            : base(descriptionResource, location, length)
        {
            _descriptionResource = descriptionResource;
        }

        #region Fields

        private byte[] _value;

        #endregion Fields

        #region Constructors

        internal GenericConfigParameter(string descriptionResource, int location, int length, COMCommand command) 
            : this(descriptionResource, location, length)
        {
            AssociatedCommand = command;
        }

        #endregion Constructors

        #region Properties

        public byte[] Value
        {
            get { return this._value; }
            set
            {
                if (value == this._value) { return; }
                this._value = value;

                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }

        #endregion Properties

        #region Methods

        protected override void TranslateToParameter(byte[] pNewConfig)
        {
            // Incoming bytes become Value, and its setter then assigns them back to ConfigBytes
            // through TranslateToBytes.
            Value = pNewConfig;
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = Value;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new GenericConfigParameter(_descriptionResource, Location, Length, AssociatedCommand);
            clone.Update(GetConfigClone());
            return clone;
        }

        #endregion Methods
    }
}
