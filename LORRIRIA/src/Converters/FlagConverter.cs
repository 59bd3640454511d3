/*
 * Exposes one bit mask of an integer flag set as a bool, and flips it back. Convert stores the
 * incoming value and reports whether any bit of the mask parameter is set. ConvertBack toggles
 * those bits in the stored value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Converters
{
    sealed class FlagConverter : IValueConverter
    {
        private int flags;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int mask = System.Convert.ToInt32(parameter);
            flags = System.Convert.ToInt32(value);

            return (flags & mask) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int mask = System.Convert.ToInt32(parameter);
            // The incoming value is ignored: stored 5 with mask 4 gives 1. The field belongs to
            // the instance, so bindings sharing one converter share it.
            flags = flags ^ mask;
            return flags;
        }
    }
}
