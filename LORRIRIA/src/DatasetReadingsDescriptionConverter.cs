/*
 * Builds a display text for a dataset preview from its readings count, adding a localized trigger
 * text when the preview has at least one trigger.
 */
using System;
using System.Windows.Data;
using LORRIRIA.DirectoryClasses;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a dataset preview into a description of its readings and trigger count.
    /// </summary>
    sealed class DatasetReadingsDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance so XAML can reference one converter statically instead of declaring a
        /// resource.
        /// </summary>
        private static readonly DatasetReadingsDescriptionConverter instance = new DatasetReadingsDescriptionConverter();
        public static DatasetReadingsDescriptionConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DatasetPreviewViewModel dataset = value as DatasetPreviewViewModel;
            // Anything that is not a preview, including null, yields null, so the bound text shows
            // nothing.
            if (dataset == null)
            {
                return null;
            }
            string s = dataset.Readings.ToString();
            // Counts above one use the plural format and exactly one uses the singular; zero or a
            // negative count leaves only the readings, e.g. 250 readings with 0 triggers gives
            // "250".
            if (dataset.Triggers > 1)
            {
                s += "/ " + string.Format(Properties.Resources.TriggersNumFormat, dataset.Triggers) + ")";
            }
            else if (dataset.Triggers == 1)
            {
                s += "/ " + string.Format(Properties.Resources.TriggerNumFormat, dataset.Triggers) + ")";
            }
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so the converter only suits one-way bindings.
            throw new NotImplementedException();
        }
    }
}
