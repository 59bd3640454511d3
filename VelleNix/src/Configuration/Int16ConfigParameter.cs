using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// This class represents a 16 bit integer configuration parameter.
    /// </summary>
    internal class Int16ConfigParameter : ConfigurationParameter<Int16>
    {
        #region Constructor

        /// <summary>
        /// Constructor for an Int16ConfigParameter.
        /// </summary>
        /// <param name="description">The description resource id.</param>
        /// <param name="location">The location.</param>
        internal Int16ConfigParameter(string description, int location) : base(description, location, sizeof(Int16))
        {
            _UpdateOn = VelleNix.Configuration.UpdateOn.Never;
        }

        #endregion

        /// <summary>Deep copy the parameter to a new instance.</summary>
        /// <returns>The cloned parameter.</returns>
        internal override VelleNix.Configuration.ConfigurationParameter Clone()
        {
            // The clone is built with the same description resource and location, so it addresses
            // the same configuration memory.
            Int16ConfigParameter intDevConfigParam = new Int16ConfigParameter(this._descriptionResource, Location);
            // Copies the configuration bytes so the new instance carries the same value.
            intDevConfigParam.Update(this.GetConfigClone());
            return intDevConfigParam;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Reads the first two bytes at index 0 in the machine's byte order, so b needs at
            // least two bytes.
            this.Value = BitConverter.ToInt16(b, 0);
        }

        protected override void TranslateToBytes()
        {
            // Writes the bytes in the same machine byte order that TranslateToParameter reads.
            this.ConfigBytes = BitConverter.GetBytes(this.Value);
        }
    }
}
