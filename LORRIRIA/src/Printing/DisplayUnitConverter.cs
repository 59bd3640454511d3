/*
 * Converts lengths in WPF device-independent units (96 per inch) to the user's chosen display
 * distance unit and back, and supplies that unit's label. The unit is read from application
 * settings on every call, so a changed setting takes effect at the next conversion. The shared
 * Instance exposes the same logic as an IValueConverter for bindings.
 */
using System;

namespace LORRIRIA.Printing
{
    public class DisplayUnitConverter : System.Windows.Data.IValueConverter
    {
        private static DisplayUnitConverter _instance = new DisplayUnitConverter();

        public static double Convert(double value)
        {
            switch ((DisplayDistanceUnit)Properties.Settings.Default.DisplayDistanceUnit)
            {
                case DisplayDistanceUnit.Millimeters:
                    // Example: 96 units is one inch, so 96 * 2.54 * 10 / 96 = 25.4 mm.
                    return value * 2.54 * 10 / 96;

                case DisplayDistanceUnit.Centimeters:
                    return value * 2.54 / 96;

                case DisplayDistanceUnit.Inches:
                    return value / 96;
            }

            // A setting value that matches no case leaves the value unchanged.
            return value;
        }
        public static double ConvertBack(double value)
        {
            switch ((DisplayDistanceUnit)Properties.Settings.Default.DisplayDistanceUnit)
            {
                case DisplayDistanceUnit.Millimeters:
                    // This is the inverse of Convert: 25.4 mm gives 25.4 / 2.54 / 10 * 96 = 96
                    // units.
                    return value / 2.54 / 10 * 96;

                case DisplayDistanceUnit.Centimeters:
                    return value / 2.54 * 96;

                case DisplayDistanceUnit.Inches:
                    return value * 96;
            }

            return value;
        }

        public static string GetUnit
        {
            get
            {
                switch ((DisplayDistanceUnit)Properties.Settings.Default.DisplayDistanceUnit)
                {
                    case DisplayDistanceUnit.Millimeters:
                        return "mm";

                    case DisplayDistanceUnit.Centimeters:
                        return "cm";

                    case DisplayDistanceUnit.Inches:
                        return "in";
                }
                // Any other setting gives an empty label, which matches the unchanged value
                // returned by Convert.
                return string.Empty;
            }
        }

        public static DisplayUnitConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: 96 in millimeters gives "25.4 mm". The format prints up to four decimals,
            // drops trailing zeros, and uses the current thread culture rather than the culture
            // argument.
            return string.Format("{0:0.####} {1}", Convert((double)value), GetUnit);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The incoming value is unboxed as a double.
            return ConvertBack((double)value);
        }
    }
}
