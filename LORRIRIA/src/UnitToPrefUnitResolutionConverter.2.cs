/*
 * Produces the value step used when showing a channel's reading in its preferred unit, for a WPF
 * multi-binding: the first value is the channel, an optional second value supplies an
 * engineering-unit enabled flag, and the parameter gives the imperial choice; 0.001 is returned
 * whenever these are incomplete.
 */
using VelleNix.Channels;
using System;
using System.Globalization;
using System.Windows.Data;
using VelleNix.Configuration;

namespace LORRIRIA
{
    public sealed partial class UnitToPrefUnitResolutionConverter : IMultiValueConverter
    {
        static readonly UnitToPrefUnitResolutionConverter instance = new UnitToPrefUnitResolutionConverter();

        public static UnitToPrefUnitResolutionConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null first value gives an empty string rather than a number.
            if (values[0] == null)
            {
                return string.Empty;
            }

            Channel channel = values[0] as Channel;

            double resolution = 0.001;
            bool showImperial = false;
            bool enabled = false;
            // Without a second EngineeringUnitStatus value, enabled stays false.
            if (values.Length >= 2)
            {
                if (values[1] != null && values[1] is EngineeringUnitStatus)
                {
                    enabled = (values[1] as EngineeringUnitStatus).Enabled;
                }
            }

            // The parameter must parse as a boolean such as "True"; otherwise the default
            // resolution is returned.
            if (channel == null || parameter == null || !bool.TryParse(parameter.ToString(), out showImperial))
            {
                return resolution;
            }

            var unitPref = UnitConverter.GetPreferenceUnit(channel, showImperial, enabled);
            if (unitPref == null)
            {
                return resolution;
            }
            // An unconvertible preferred unit uses its rounding, e.g. RoundDigits 2 gives 0.01;
            // otherwise the channel resolution is scaled by the unit gain.
            if (!channel.DisplayUnit.ConversionTypes.Contains(unitPref.Type))
            {
                resolution = Math.Pow(10d, (-unitPref.RoundDigits));
            }
            else
            {
                resolution = channel.Resolution * channel.DisplayUnit.GetRelativeGain(unitPref);
            }
            
            return resolution;
        }
    }
}
