using VelleNix.Properties;
using System;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// An individual configurable setting of a <see cref="IConfigurable">Device</see>
    /// </summary>
    public abstract class ConfigurationParameter : TranslatableParameter
    {
        /// <summary>
        /// The description of the setting
        /// </summary>
        protected string _descriptionResource;

        /// <summary>
        /// The description of the setting
        /// </summary>
        public string Description
        {
            get
            {
                // The stored text is a resource key. When the lookup yields nothing or only
                // whitespace, the key itself is shown. A null key makes GetString throw
                // ArgumentNullException.
                var description = Resources.ResourceManager.GetString(_descriptionResource);

                if (String.IsNullOrWhiteSpace(description))
                    description = _descriptionResource;

                return description;
            }
            protected set { _descriptionResource = value; }
        }

        internal COMCommand AssociatedCommand { get; set; }

        internal abstract ConfigurationParameter Clone();

        internal ConfigurationParameter(string description, int location, int length)
        : base(location, length)
        {
            Description = description;
        }

        internal virtual void CopyTo(ConfigurationParameter b)
        {
            // The result keeps the target's length. A 4-byte source copied into a 6-byte target
            // leaves the last 2 bytes zero, and a longer source is cut off.
            byte[] newConfiguration = new byte[b.ConfigBytes.Length];

            var minLength = Math.Min(ConfigBytes.Length, b.ConfigBytes.Length);
            System.Array.Copy(ConfigBytes, newConfiguration, minLength);

            b.Update(newConfiguration);
            // Update loads the target's values first, then UpdateBytes rebuilds its bytes from
            // them.
            b.UpdateBytes();
        }

        /// <summary>
        /// Returns a string that represents the setting.
        /// </summary>
        /// <returns>
        /// A string that represents the setting.
        /// </returns>
        public override string ToString()
        {
            // Ends with ": " so derived types can append a value.
            return Description + ": ";
        }
    }
}
