/*
 * Turns a bound channel, an optional engineering-unit status and a boolean converter parameter
 * into the numeric resolution to show for that channel in its preferred unit. It serves WPF
 * multi-bindings and works one way only. The first binding value picks the channel. The second, if
 * present, feeds the "enabled" flag. The parameter feeds the "advanced" flag, and both flags go to
 * UnitConverter to choose the preferred unit.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using VelleNix.Channels;
using VelleNix.Units;

namespace LORRIRIA
{
    public sealed class UnitToPrefUnitResolutionConverter : IMultiValueConverter
    {
        /// <summary>
        /// The converter keeps no state between calls, so one shared instance can serve every
        /// binding.
        /// </summary>
        private static readonly UnitToPrefUnitResolutionConverter instance = new UnitToPrefUnitResolutionConverter();

        public static UnitToPrefUnitResolutionConverter Instance => UnitToPrefUnitResolutionConverter.instance;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Channel channel = null;
            // A null first value gives an empty string, while the other early exits give the
            // number 0.001.
            if (values[0] == null)
            {
                return string.Empty;
            }
            else
            {
                channel = values[0] as Channel;
            }

            bool advanced = false;
            bool enabled = false;
            double resolution = 0.001;

            if (values.Length >= 2)
            {
                // Any second value that is not an EngineeringUnitStatus leaves "enabled" false.
                if (values[1] != null && values[1] is VelleNix.Configuration.EngineeringUnitStatus)
                {
                    enabled = (values[1] as VelleNix.Configuration.EngineeringUnitStatus).Enabled;
                }
            }

            // The parameter must parse as a boolean, such as "True" or "false"; otherwise the
            // default 0.001 is returned.
            if (channel == null || parameter == null || !bool.TryParse(parameter.ToString(), out advanced))
            {
                return resolution;
            }

            Unit prefUnit = UnitConverter.GetPreferenceUnit(channel, advanced, enabled);
            if (prefUnit == null)
            {
                return resolution;
            }

            if (!channel.DisplayUnit.ConversionTypes.Contains(prefUnit.Type))
            {
                // When the display unit cannot convert to the preferred unit's type, the
                // resolution comes from its rounding digits. For example, RoundDigits 2 gives
                // 10^-2 = 0.01.
                resolution = Math.Pow(10, -prefUnit.RoundDigits);
            }
            else
            {
                // The channel's native resolution is scaled by the gain between units. For
                // example, a resolution of 0.1 with a relative gain of 10 gives 1.
                resolution = channel.Resolution * channel.DisplayUnit.GetRelativeGain(prefUnit);
            }

            return resolution;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
