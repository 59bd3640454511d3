/*
 * Models the Wrap setting as an integer parameter whose location, byte width and byte order are
 * set by the caller, and whose clones keep all three along with the current data.
 */
#pragma warning disable 1591

namespace VelleNix.Configuration
{
    public partial class WrapConfigParameter
        : GenericIntConfigParameter
    {
        internal WrapConfigParameter(int location, int length, Endianness endianness)
            : base("Wrap", location, length, endianness)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            // Passing Length and Endian keeps the copy's width and byte order.
            var configParam = new WrapConfigParameter(Location, Length, Endian);
            configParam.Update(GetConfigClone());
            return configParam;
        }
    }
}
