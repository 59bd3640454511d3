/*
 * Formats a properties title from a multi-binding of a name and a Boolean flag, choosing the
 * multiple or single resource format by that flag.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using LORRIRIA.Properties;

namespace Converters
{
    internal sealed class PropertiesTitleConverter : IMultiValueConverter
    {
        private static readonly PropertiesTitleConverter instance
            = new PropertiesTitleConverter();

        public static PropertiesTitleConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Fewer than two values, or a second value that is not exactly a Boolean, give an
            // empty title. This type check is why the cast below cannot fail.
            if (values.Length < 2 || values[1].GetType() != typeof(Boolean))
            {
                return String.Empty;
            }

            String name = values[0].ToString();

            // True selects PropertiesTitleFormatMultiple and false selects
            // PropertiesTitleFormatSingle. Each format receives the ToString text of values[0].
            return ((Boolean)values[1]) ?
            String.Format(Resources.PropertiesTitleFormatMultiple, name) :
            String.Format(Resources.PropertiesTitleFormatSingle, name);
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
