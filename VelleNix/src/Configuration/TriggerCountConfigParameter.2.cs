using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Smart Trigger Count specific configuration parameter.
    /// </summary>
    public partial class TriggerCountConfigParameter : GenericIntConfigParameter
    {
        /// <summary>
        /// Returns a cloned version of the <see cref="TriggerCountConfigParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="TriggerCountConfigParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the source's location, length and byte order, then copies its config
            // bytes, so edits to the copy leave the original untouched.
            var clone = new TriggerCountConfigParameter(Location, Length, Endian);
            clone.Update(GetConfigClone());
            return clone;
        }
}  }
