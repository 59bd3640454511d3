/*
 * Gives the display text for a thermocouple type: the enum member's name, or the localized NaLabel
 * resource when the type is None.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class TCTypeToStringConverter : IValueConverter
    {
        private static readonly TCTypeToStringConverter instance = new TCTypeToStringConverter();
        public static TCTypeToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs value to be a boxed ThermocoupleTypes. Null or any other
            // type throws here instead of falling back to a label.
            VelleNix.Configuration.ThermocoupleTypes tcType = (VelleNix.Configuration.ThermocoupleTypes)value;
            if (tcType == VelleNix.Configuration.ThermocoupleTypes.None)
                return LORRIRIA.Properties.Resources.NaLabel; //Returns n/a if TC type is undefined

            return tcType.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
