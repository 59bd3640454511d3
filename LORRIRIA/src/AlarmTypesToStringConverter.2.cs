/*
 * Builds display text from an AlarmTypes flags value by adding the resource string for each of
 * High and Low that is set, then joining them with the list separator of the localization culture.
 * A single shared instance is exposed for bindings.
 */
using LORRIRIA.Reports.Alarms;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using WPFLocalizeExtension.Engine;
using System.Globalization;

namespace LORRIRIA
{
    public sealed class AlarmTypesToStringConverter : IValueConverter
    {
        private static readonly AlarmTypesToStringConverter instance =
                    new AlarmTypesToStringConverter();
        public static AlarmTypesToStringConverter Instance => instance;

        #region IValueConverter Members

        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Unboxing assumes the bound value is an AlarmTypes; any other type throws
            // InvalidCastException, and null throws NullReferenceException.
            AlarmTypes AT = (AlarmTypes) value;
            List<string> lis = new List<string> ();
            // High is tested before Low, so a value with both flags yields High's text first; a
            // value with neither yields an empty string.
            if ( ( AT & AlarmTypes.High ) == AlarmTypes.High ) lis.Add ( Properties.Resources.High );
            if ( ( AT & AlarmTypes.Low ) == AlarmTypes.Low ) lis.Add ( Properties.Resources.Low );
            // The separator comes from LocalizeDictionary's culture, not the culture argument.
            return string.Join ( $"{LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator}", lis );
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            return new NotImplementedException ();
        }

        #endregion
    }
}
