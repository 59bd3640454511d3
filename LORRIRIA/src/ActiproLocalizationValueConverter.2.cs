/*
 * Turns a key into localized text for WPF bindings by calling a static GetString(string) method on
 * a type passed as the converter parameter; conversion is one-way.
 */
using System;
using System.Reflection;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class ActiproLocalizationValueConverter : IValueConverter
    {
        #region Fields

        private static readonly ActiproLocalizationValueConverter instance = new ActiproLocalizationValueConverter();

        #endregion

        #region Properties

        public static ActiproLocalizationValueConverter Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a Type with a public static GetString(string). A null
            // parameter or value throws, and the method's result is returned as is.
            return (parameter as Type).GetMethod("GetString", new Type[] { typeof(string) }).Invoke(null, new object[] { value.ToString() });
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
