/*
 * Formats a dataset preview's reading count for display, adding trigger-count text when the
 * preview has triggers. Values that are not previews give null, and conversion back is not
 * supported.
 */
using LORRIRIA.DirectoryClasses;
using System;
using System.Windows.Data;

namespace Converters
{
    sealed class ReadingsTextConverter : IValueConverter
    {
        #region Singleton
        static readonly ReadingsTextConverter instance = new ReadingsTextConverter();

        public static ReadingsTextConverter Instance
        {
            get { return instance; }
        }
        #endregion

        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            #region Prev
            var prev = value as DatasetPreviewViewModel;

            if (prev == null) return null;

            string formatted = (prev).Readings.ToString();

            // More than one trigger uses the plural format and exactly one uses the singular; zero
            // or negative counts add nothing. For example, 1200 readings and 3 triggers give "1200
            // | ", then the plural text for 3, then "]".
            if (prev.Triggers > 1)
                formatted += " | " + string.Format(LORRIRIA.Properties.Resources.TriggersNumFormat, prev.Triggers) + "]";
            else if (prev.Triggers == 1)
                formatted += " | " + string.Format(LORRIRIA.Properties.Resources.TriggerNumFormat, prev.Triggers) + "]";

            return formatted;
            #endregion
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
