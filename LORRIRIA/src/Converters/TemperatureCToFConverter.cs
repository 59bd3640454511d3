/*
 * Converts a bound Celsius value to Fahrenheit through the VelleNix temperature unit singletons,
 * for one-way display only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using VelleNix.Units;

namespace Converters
{
    internal sealed class TemperatureCToFConverter : IValueConverter
    {
        private static readonly TemperatureCToFConverter instance
            = new TemperatureCToFConverter();

        public static TemperatureCToFConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed Double exactly, so a boxed Int32 or Single throws
            // InvalidCastException.
            return TemperatureC.Instance.Convert((Double)value, TemperatureF.Instance);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
