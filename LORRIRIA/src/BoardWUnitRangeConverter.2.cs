/*
 * Converts a channel reading into the value shown in the channel's preferred display unit.
 * values[0] is the reading as a double and values[1] the Channel. An optional values[2] of type
 * EngineeringUnitStatus switches engineering units on through its Enabled flag. Non-thermocouple
 * readings are rounded by the channel before the unit conversion, while thermocouple readings are
 * converted unrounded. The result is rounded to the preference unit's RoundDigits.
 */
using System;
using System.Windows.Data;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using MTCommon.Extensions;
using System.Security;

namespace LORRIRIA
{
    /// <summary>
    /// Converts model channel reading and sensor unit into formatted engineering reading.
    /// </summary>
    public class BoardWUnitRangeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing reading or channel yields null, so the target shows nothing.
            if (values[0] == null || values[1] == null)
                return null;

            Channel channel = (Channel)values[1];
            double value = (double)values[0];

            bool useEu = false;
            // Without a third value of this type, engineering units stay off.
            if (values.Length >= 3 && values[2] != null && values[2] is VelleNix.Configuration.EngineeringUnitStatus)
                useEu = (values[2] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;


            Unit deviceUnit = channel.SensorUnit;
            Unit preferenceUnit = UnitConverter.GetPreferenceUnit(channel, useDispUnit: true, engineeringUnitEnabled: useEu);

            if (channel.HasThermocouple)
            {
                value = deviceUnit.Convert(value, preferenceUnit);
            }
            else
            {
                value = channel.Round(value);
                value = deviceUnit.Convert(value, preferenceUnit);
            }

            // With RoundDigits 1, 21.46 becomes 21.5; Math.Round uses banker's rounding at
            // midpoints, so 21.25 gives 21.2.
            return Math.Round(value, preferenceUnit.RoundDigits).ForceRounding();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
