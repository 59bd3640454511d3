using VelleNix.Units;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Stateless, so the one shared instance can serve every binding.
    /// </summary>
    sealed class CtoFConverter : IValueConverter
    {
        // This class implements the Singleton pattern.
        // Using this pattern here lets you avoid creating more than
        // one instance of the class.
        static readonly CtoFConverter _instance = new CtoFConverter();
        public static CtoFConverter Instance
        {
            get
            {
                return _instance;
            }
        }
        public Object Convert(Object o, Type type, Object parameter,
        System.Globalization.CultureInfo culture)
        {
            TemperatureC tempC = TemperatureC.Instance;
            // The cast to double unboxes, so a null, an int or a string value throws instead of
            // converting; the binding must supply a boxed double in Celsius.
            return (tempC.Convert((double)o, TemperatureF.Instance));
        }
        // ConvertBack is not supported for a OneWay binding.
        public Object ConvertBack(Object o, Type type, Object parameter,
        System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
