/*
 * Gives the label of the unit that GetPreferenceUnit would pick for a channel. values[0] is the
 * channel, an optional values[1] carries the engineering-unit status, and the parameter is the
 * display-unit flag. Anything that can't be resolved yields an empty string, and ConvertBack is
 * unsupported.
 */
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class UnitToPrefUnitLabelConverter : IMultiValueConverter
    {
        private static readonly UnitToPrefUnitLabelConverter instance = new UnitToPrefUnitLabelConverter();
        public static UnitToPrefUnitLabelConverter Instance => instance;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] == null)
                return string.Empty;

            VelleNix.Channels.Channel channel = values[0] as VelleNix.Channels.Channel;
            bool useDisplayUnit = false;
            bool engineeringUnitsEnabled = false;

            if (values.Length >= 2 && values[1] != null && values[1] is VelleNix.Configuration.EngineeringUnitStatus)
            {
                engineeringUnitsEnabled = (values[1] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;
            }

            // The engineering-unit status is read before this check, but the result is discarded
            // when the channel or flag is invalid.
            if (channel == null || parameter == null || !bool.TryParse(parameter.ToString(), out useDisplayUnit))
                return string.Empty;

            VelleNix.Units.Unit preferenceUnit = UnitConverter.GetPreferenceUnit(channel, useDisplayUnit, engineeringUnitsEnabled);
            if (preferenceUnit == null)
                return string.Empty;

            return preferenceUnit.Label;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) { throw new NotSupportedException(); }
    }
}
