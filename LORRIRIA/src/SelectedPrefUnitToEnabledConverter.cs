using System;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Conversion utility to Coonverts SelectedPrefUnit(AC, DC or Both) and testType(AC or DC) to a boolean value
    /// </summary>
    public sealed class SelectedPrefUnitToEnabledConverter : IMultiValueConverter
    {
        // Static instance of this controller, implementing singleton pattern
        private static readonly SelectedPrefUnitToEnabledConverter instance = new SelectedPrefUnitToEnabledConverter();
        public static SelectedPrefUnitToEnabledConverter Instance => instance;
        /// <summary>
        /// True when the second value converts to 2 or the first is positive; null converts to 0,
        /// non-numeric values throw.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
                return false;

            // System.Convert is qualified because this method's name hides the class.
            var testType = System.Convert.ToInt32(values[0]);

            return System.Convert.ToInt32(values[1]) == 2 || testType > 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
