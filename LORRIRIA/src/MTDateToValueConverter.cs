using System;
using System.Windows.Data;
using VelleNix;
using MTCommon.Extensions;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a System.Date to a string
    /// </summary>
    public sealed class MTDateToValueConverter : IValueConverter
    {
        private static readonly MTDateToValueConverter instance = new MTDateToValueConverter();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static MTDateToValueConverter Instance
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
            // A null or non-DateTime value throws here.
            var dateTime = (DateTime)value;

            // An Unspecified kind is treated as local time by ToUniversalTime and by the shown
            // zone, which may not match where the value came from. The debugger stop only flags
            // this during development.
            if (dateTime.Kind == DateTimeKind.Unspecified)
            {
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
            }

            // This uses the same empty-date test as MTDateToBoolConverter, so the two converters
            // agree on when a date is "not set".
            if (dateTime.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || dateTime.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
            {
                return Properties.Resources.Notset;
            }

            // The output is the formatted date, then the list separator of the localization
            // culture rather than the culture passed in, then the system zone abbreviation. The
            // date of UTC kind is converted to local time first, so the zone label fits it.
            var shownDateTime = dateTime.Kind == DateTimeKind.Utc ? dateTime.ToLocalTime() : dateTime;
            return shownDateTime.ToString(LORRIRIA.Helpers.GetDateTimeFormat()) + LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + VelleNix.MTTimeZone.GetSystemTimezoneAbbreviation();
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
            return Binding.DoNothing;
        }
    }
}
