using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converter for Actipro localization.
    /// </summary>
    public sealed class ActiproLocalizationValueConverter : IValueConverter
    {
        // Singleton instance
        #region ActiproLocalizationValueConverter.Instance
        /// <summary>
        /// Gets the singleton instance of the <see cref="ActiproLocalizationValueConverter"/> class.
        /// </summary>
        public static ActiproLocalizationValueConverter Instance
        {
            // Bindings can reach the converter through x:Static instead of declaring a resource.
            // The binding's ConverterParameter must be a Type with a public static
            // GetString(string).
            get { return instance; }
        }
        /// <summary>
        /// Created once when the type is initialised. The converter holds no state, so every
        /// binding can share this one instance.
        /// </summary>
        private static readonly ActiproLocalizationValueConverter instance = new ActiproLocalizationValueConverter();
        #endregion

        #region Convert
        /// <summary>
        /// Converts a value to another value, using the specified culture.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The type of the value to be returned.</param>
        /// <param name="parameter">The parameter that will provide type information for the conversion.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Get localized value
            return (parameter as Type).GetMethod("GetString", new Type[] { typeof(string) }).Invoke(null, new object[] { value.ToString() });
        }
        #endregion

        #region ConvertBack
        /// <summary>
        /// Converts a value back to another value, using the specified culture.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The type of the value to be returned.</param>
        /// <param name="parameter">The parameter that will provide type information for the conversion.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way. Edits in the target are never written back to the source.
            return Binding.DoNothing;
        }
        #endregion
    }
}
