/*
 * Converts a claimed flag into an opacity so unclaimed items appear faded.
 */
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class WirelessClaimedToOpacityConverter : IValueConverter
    {
        /// <summary>
        /// A single shared instance, reachable through Instance.
        /// </summary>
        private static readonly WirelessClaimedToOpacityConverter instance = new WirelessClaimedToOpacityConverter();
        public static WirelessClaimedToOpacityConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double result = 1.0;
            // The value is cast straight to bool; false gives 0.4, true gives full opacity 1.0.
            if ((bool)value == false)
                result = 0.4;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion only works one way; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
