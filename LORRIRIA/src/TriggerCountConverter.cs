/*
 * One-way WPF value converter, shared through Instance. It returns true when a device's trigger
 * type does not display a trigger count, as decided by DisplaysTriggerCount.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using VelleNix;
using VelleNix.Units;

namespace LORRIRIA
{
    internal sealed class TriggerCountConverter : IValueConverter
    {
        private static readonly TriggerCountConverter instance = new TriggerCountConverter();

        public static TriggerCountConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be TriggerFeatures. Any other type makes the as-cast null and the
            // property access throws.
            return !VelleNix.Extensions.DisplaysTriggerCount((value as VelleNix.Device.TriggerFeatures).TriggerType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throwing here limits the converter to one-way bindings.
            throw new NotSupportedException();
        }
    }
}
