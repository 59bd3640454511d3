using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// A device configuration parameter for extended identifiers
    /// </summary>
    internal class ExtendedIDConfigParameter : StringParameterConfigParameter
    {
        /// <summary>
        /// Creates a new instance of <see cref="ExtendedIDConfigParameter"/>
        /// </summary>
        /// <param name="location">Memory location of this parameter</param>
        /// <param name="length">Length of this parameter</param>
        internal ExtendedIDConfigParameter(int location, int length) :
            base(Resources.ExtendedIDString, location, length)
        {
            AssociatedCommand = COMCommand.WriteExtendedID;
            // The extended identifier may be written while the device is running, not only while
            // it is stopped.
            _UpdateOn = VelleNix.Configuration.UpdateOn.WhileRunning;
        }

        internal override ConfigurationParameter Clone()
        {
            ExtendedIDConfigParameter configParameter = new ExtendedIDConfigParameter(Location, Length);
            // The copy is built from the same location and length, then given this instance's
            // current configuration through Update.
            configParameter.Update(GetConfigClone());

            return configParameter;
        }
    }
}
