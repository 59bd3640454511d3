using System.Runtime.ExceptionServices;

using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Wrap specific configuration parameter.
    /// </summary>
    public partial class WrapConfigParameter : GenericIntConfigParameter
    {
        /// <summary>
        /// Returns a cloned version of the <see cref="WrapConfigParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="WrapConfigParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the source's location, length and byte order, then copies its config
            // bytes, so edits to the copy leave the original untouched.
            return new WrapConfigParameter(Location, Length, Endian).Update(GetConfigClone());
        }
}   }
