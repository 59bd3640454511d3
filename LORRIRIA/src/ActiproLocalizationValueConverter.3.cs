using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// A <see cref="IValueConverter" /> for localizing <see cref="Enum" /> values using the Actipro Localization Framework.
    /// </summary>
    public sealed class ActiproLocalizationValueConverter : IValueConverter
    {
        private static readonly ActiproLocalizationValueConverter instance = new ActiproLocalizationValueConverter();
        /// <summary>
        /// Gets the singleton instance of the <see cref="ActiproLocalizationValueConverter" />.
        /// </summary>
        public static ActiproLocalizationValueConverter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
                // The enum value's name is passed as the string, and the method's result is
                // returned directly as the display text. A null parameter or value, or a missing
                // method, throws here.
                return (parameter as Type).GetMethod(StringResolver.GetString(1311473296), new[] { typeof(string) }).Invoke(null, new object[] { value.ToString() });
        }

        /// <summary>
        /// Converts a value back.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns <see langword="null" />, the valid <see langword="null" /> value is used.</returns>
        /// <exception cref="NotSupportedException">This converter does not support two-way bindings.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
