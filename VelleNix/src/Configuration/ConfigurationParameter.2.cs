/*
 * Base for configuration parameters that adds a localized description and the device command
 * linked to the parameter. The description is stored as a resource key and resolved on each read,
 * falling back to the key text itself. The default CopyTo moves raw bytes into another parameter
 * through its Update, then calls its UpdateBytes.
 */
using System;
using VelleNix.Properties;
namespace VelleNix.Configuration
{
    public abstract class ConfigurationParameter : TranslatableParameter
    {
        #region Parameters
        protected string _descriptionResource;
        private COMCommand _associatedCommand;
        #endregion Parameters

        #region Constructor
        internal ConfigurationParameter(string description, int location, int length) : base(location, length)
        {
            this.Description = description;
        }
        #endregion Constructor

        #region Properties
        public string Description
        {
            get
            {
                // Looked up with the current UI culture on every read, so the text follows culture
                // changes without being cached.
                var resource = Resources.ResourceManager.GetString(this._descriptionResource);
                if (string.IsNullOrWhiteSpace(resource))
                {
                    resource = this._descriptionResource;
                }
                return resource;
            }
            protected set { this._descriptionResource = value; }
        }

        internal COMCommand AssociatedCommand
        {
            get { return this._associatedCommand; }
            set { this._associatedCommand = value; }
        }
        #endregion Properties

        #region Override Functions
        internal abstract ConfigurationParameter Clone();

        internal virtual void CopyTo(ConfigurationParameter b)
        {
            // The buffer takes the destination's size. When the source is shorter, the trailing
            // bytes stay zero, and when it is longer, its extra bytes are dropped.
            byte[] newBytes = new byte[b.ConfigBytes.Length];
            int length = Math.Min(this.ConfigBytes.Length, b.ConfigBytes.Length);
            Array.Copy(this.ConfigBytes, newBytes, length);
            b.Update(newBytes);
            b.UpdateBytes();
        }

        public override string ToString()
        {
            return Description + ": ";
        }
        #endregion Override Functions
    }
}
