/*
 * Converts a raw reading and its channel into a value in the channel's preferred display unit,
 * rounded for display in a multi-binding. An optional third binding value that is an
 * EngineeringUnitStatus sets the thermocouple preference used to choose that unit. Conversion back
 * is not supported.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VelleNix.Channels;
using VelleNix.Configuration;

namespace LORRIRIA
{
    public class BoardWUnitRangeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null until both the reading and the channel are bound, so the casts below
            // are never reached with missing values.
            if (values[0] == null || values[1] == null) return null;

            double value;
            VelleNix.Channels.Channel Ch = (Channel)values[1];
            value = (double)values[0];

            bool IsThermocouple = false;
            // A missing or null third value, or one of another type, leaves the thermocouple
            // preference off.
            if(values.Length >= 3)
            {
                if (values[2] != null)
                {
                    if (values[2] is EngineeringUnitStatus)
                    {
                        IsThermocouple = (values[2] as EngineeringUnitStatus).Enabled;
                    }
                }

            }

            VelleNix.Units.Unit unit1 = Ch.SensorUnit;
            VelleNix.Units.Unit unit2 = UnitConverter.GetPreferenceUnit(Ch, true, IsThermocouple);

            // Thermocouple channels convert the raw value directly; other channels are first
            // rounded by the channel and then converted.
            if (Ch.HasThermocouple)
            {
                value = unit1.Convert(value, unit2);
            }
            else
            { 
                value = Ch.Round(value);
                value = unit1.Convert(value, unit2);
            }
            // The final rounding uses the digit count of the preferred unit, not of the sensor
            // unit.
            return MTCommon.Extensions.MathExtensions.ForceRounding(Math.Round(value, unit2.RoundDigits));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
