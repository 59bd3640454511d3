/*
 * One-way WPF value converter that rounds a numeric value to the nearest multiple of the binding
 * parameter. If either the value or the parameter is null or can't be parsed, the input is
 * returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

internal sealed class RoundingConverter : IValueConverter
{
    private static readonly RoundingConverter instance = new RoundingConverter();

    public static RoundingConverter Instance
    {
        get
        {
            return instance;
        }
    }

    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        double valueDouble = 0;

        if (value == null || !double.TryParse(value.ToString(), out valueDouble))
            return value;

        double paramDouble = 0;

        if (parameter == null || !double.TryParse(parameter.ToString(), out paramDouble))
            return value;

        // For example, 7.3 with parameter 0.5 gives Math.Round(14.6) = 15, then 15 × 0.5 = 7.5.
        // Midpoints round to even, and a zero parameter yields NaN.
        return Math.Round(valueDouble / paramDouble) * paramDouble;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    #endregion
}
