/*
 * Integer configuration parameter labelled "Calibration ID", read from a given location with a
 * given byte length and byte order, and able to copy itself.
 */
namespace VelleNix.Configuration
{
    internal class CalibrationIDConfigParameter : GenericIntConfigParameter
    {
        internal CalibrationIDConfigParameter(int location, int length, Endianness endianness)
            : base("Calibration ID", location, length, endianness)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            CalibrationIDConfigParameter newParameter = new CalibrationIDConfigParameter(Location, Length, this.Endian);
            // The constructor only receives location, length and byte order, so Update carries the
            // current configuration over to the copy.
            newParameter.Update(GetConfigClone());
            return newParameter;
        }
    }
}
