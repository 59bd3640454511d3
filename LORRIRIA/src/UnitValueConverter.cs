/*
 * A WPF multi-binding converter, shared through one static instance, that appends a unit label to
 * a numeric value taken from the first binding, with the unit from the second; it converts one way
 * only.
 */
using VelleNix;
using LORRIRIA;
using LORRIRIA.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

internal sealed class UnitValueConverter : IMultiValueConverter
{
    private static readonly UnitValueConverter _grideUnitLabelConverter = new UnitValueConverter();

    public static UnitValueConverter Instance
    {
        get { return _grideUnitLabelConverter; }
    }

    public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
    {
        Object value = values[0];
        VelleNix.Units.Unit unit = values[1] as VelleNix.Units.Unit;

        if (unit == null || value == null)
            return value;

        double dVal = 0;
        // The parse only checks that the value is numeric: the original value, not dVal, is
        // formatted, and a non-numeric value comes back as its plain string.
        if (!double.TryParse(value.ToString(), out dVal))
            return value.ToString();

        return String.Format(Resources.UnitLabelFormat, value, unit.Label);
    }


    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
