/*
 * A one-way WPF binding converter that turns a DayOfWeek, or any value whose string form parses as
 * one, into a description from ExtensionMethods.GetDayOfWeekDescription. Values that do not parse
 * are shown as their plain string. One shared instance is exposed through Instance.
 */
using VelleNix;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{   
    #region DayOfWeekToDescriptionConverter
    public sealed class DayOfWeekToDescriptionConverter : IValueConverter        
    {
        /// <summary>
        /// Created once when the class is first used and returned by Instance, so bindings can
        /// share it.
        /// </summary>
        private static readonly DayOfWeekToDescriptionConverter instance = new DayOfWeekToDescriptionConverter();

        public static DayOfWeekToDescriptionConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Enum.TryParse accepts names and numeric strings, so both "Monday" and "1" become
            // DayOfWeek.Monday.
            if (!Enum.TryParse(value.ToString(), out DayOfWeek result))
            {
                return value.ToString();
            }
            else
            {
                DayOfWeek day = result;
                return ExtensionMethods.GetDayOfWeekDescription(day);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Convert is supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
    #endregion
}
