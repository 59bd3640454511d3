/*
 * Multi-binding converter that turns a raw reading into the channel's preferred display unit.
 * values[0] is the reading as a double, values[1] the Channel, and an optional values[2] is an
 * EngineeringUnitStatus whose Enabled flag is passed to the unit choice.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
using System.Text;
using System.Windows.Data;

namespace LORRIRIA
{
    public class BoardWUnitRangeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If either the reading or the channel is missing, the binding gets null.
            if (values[0] == null || values[1] == null) { return null; }
            Double value = (double)values[0];
            var c = (Channel)values[1];

            var enabled = false;
            // If the third value is absent or not an EngineeringUnitStatus, enabled stays false.
            if (values.Length >= 3)
            {
                if (values[2] != null && values[2] is EngineeringUnitStatus)
                    enabled = (values[2] as EngineeringUnitStatus).Enabled;
            }

            var initialUnit = c.SensorUnit;
            var newUnit = UnitConverter.GetPreferenceUnit(c, true, enabled);
            // Thermocouple readings are converted directly; any other reading is first rounded by
            // the channel in its sensor unit.
            if (c.HasThermocouple)
            {
                value = initialUnit.Convert(value, newUnit);
            }
            else
            {
                value = c.Round(value);
                value = initialUnit.Convert(value, newUnit);
            }
            // The result is rounded to the target unit's RoundDigits.
            return Math.Round(value, newUnit.RoundDigits).ForceRounding();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is display only; values are never converted back.
            throw new NotSupportedException();
        }
    }
}
