using VelleNix;
using MTCommon.Extensions;
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a System.Date to a boolean
    /// </summary>
    public sealed class MTDateToBoolConverter : IValueConverter
    {
        private static readonly MTDateToBoolConverter instance = new MTDateToBoolConverter();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static MTDateToBoolConverter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Converts this instance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-DateTime value throws here, and so does any binding source that is not
            // a DateTime.
            var dateTime = (DateTime)value;

            // An Unspecified kind is treated as local time by ToUniversalTime, which can shift the
            // comparison below. The debugger stop only flags this during development; the method
            // still continues.
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
            }

            // True when the date is either empty marker, compared in UTC so that the local and UTC
            // forms of the same instant give the same answer.
            return dateTime.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || dateTime.ToUniversalTime() == DateTimeExtensions.MinValueUTC;
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is a one-way conversion, so edits in the target are never written back to the
            // source.
            return Binding.DoNothing;
        }
    }
}
