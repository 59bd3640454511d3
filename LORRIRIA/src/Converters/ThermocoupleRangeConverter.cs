/*
 * Supplies one end of a thermocouple type's range to a binding. The converter parameter picks the
 * maximum when true and the minimum when false. Temperature types read the temperature range from
 * ThermocoupleInfo, and other types read the millivolt range.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using VelleNix;
using VelleNix.Configuration;

using MTCommon;

using LORRIRIA.Properties;

namespace Converters
{
    internal sealed class ThermocoupleRangeConverter : IValueConverter
    {
        private static readonly ThermocoupleRangeConverter instance
            = new ThermocoupleRangeConverter();

        public static ThermocoupleRangeConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Boolean useMaximum;
            // The parameter is required and must parse as a Boolean. Otherwise an
            // ArgumentException is thrown, with a resolved string as its parameter name.
            if (!Boolean.TryParse(parameter.ToString(), out useMaximum))
            {
                throw new ArgumentException(ExceptionsRes.ParameterMustBeABoolean, StringResolver.GetString(1311412629));
            }

            ThermocoupleTypes thermocoupleType = (ThermocoupleTypes)value;

            ThermocoupleInfo info = ThermocoupleInfo.GetThermocoupleInfo(thermocoupleType);

            Range range = thermocoupleType.IsTemperature() ?
                        info.TemperatureRange : info.MillivoltRange;

            // The chosen bound is returned boxed as the range's own value, not converted to
            // targetType.
            return useMaximum ? range.Maximum : range.Minimum;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
