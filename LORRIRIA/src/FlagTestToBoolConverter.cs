/*
 * Maps single bits of an integer or flags enum to booleans. Convert tests the bit given by the
 * parameter mask and keeps the whole value in the instance, and ConvertBack flips that mask in the
 * kept value, so it depends on an earlier Convert on the same instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    internal sealed class FlagTestToBoolConverter : IValueConverter
    {
        private int _value;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int mask = System.Convert.ToInt32(parameter);
            _value = System.Convert.ToInt32(value);
            return ((_value & mask) != 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int mask = System.Convert.ToInt32(parameter);
            // XOR toggles the bit whatever the incoming boolean is: with a kept value of 5 and a
            // mask of 4, the result is 1.
            _value ^= mask;
            return targetType.IsEnum ? Enum.ToObject(targetType, _value) : _value;
        }
    }
}
