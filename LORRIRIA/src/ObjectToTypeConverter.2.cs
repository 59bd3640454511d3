using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// This class gets the type of the object specified.
    /// </summary>
    public sealed class ObjectToTypeConverter : IValueConverter
    {
        #region methods

        /// <summary>
        /// A single shared instance, since the converter has no state.
        /// </summary>
        private static readonly ObjectToTypeConverter instance = new ObjectToTypeConverter();
        /// <summary>
        /// Get Instance - return an ObjectToTypeConverter
        /// </summary>
        public static ObjectToTypeConverter Instance
        {
            get
            { return instance; }
        }
        #endregion

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives null rather than a type, so bindings on an empty source show
            // nothing.
            return ((value == null) ? null : value.GetType());
        }

        /// <summary>
        /// ConvertBack - this is not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A Type cannot be turned back into the original value, so this is a one-way binding.
            throw new NotSupportedException();
        }
    }
}
