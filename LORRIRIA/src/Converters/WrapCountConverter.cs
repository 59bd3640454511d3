/*
 * Turns a wrap count into display text: empty for zero, a fixed label for one, and a formatted
 * label with the count otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Converters
{
    sealed class WrapCountConverter : IValueConverter
    {
        #region Singleton
        static readonly WrapCountConverter instance = new WrapCountConverter();

        public static WrapCountConverter Instance
        {
            get { return instance; }
        }
        #endregion
        public object Convert(object value, Type targetType, object parameter,
                          CultureInfo culture)
        {
            // System.Convert.ToInt32 turns null into 0, so a missing value shows as empty.
            // Non-numeric values throw.
            int wraps = System.Convert.ToInt32(value);

            if (wraps == 0)
                return string.Empty;

            // Negative counts also use the multi format; for example, 3 gives WrapsMultiFormat
            // filled with 3.
            return wraps == 1 ? LORRIRIA.Properties.Resources.WrapSingle : string.Format(LORRIRIA.Properties.Resources.WrapsMultiFormat, wraps);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
