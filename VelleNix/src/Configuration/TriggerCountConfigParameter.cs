/*
 * Trigger count kept as a generic integer parameter whose byte length and endianness the caller
 * sets; Clone passes all three layout values on, then updates the copy from GetConfigClone.
 */
#pragma warning disable 1591

namespace VelleNix.Configuration
{
    public partial class TriggerCountConfigParameter
        : GenericIntConfigParameter
    {
        internal TriggerCountConfigParameter(int location, int length, Endianness endianness)
            : base("Trigger Count", location, length, endianness)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            var configParam = new TriggerCountConfigParameter(Location, Length, Endian);
            configParam.Update(GetConfigClone());
            return configParam;
        }
    }
}
