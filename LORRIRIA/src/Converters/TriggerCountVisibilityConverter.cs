using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using VelleNix;

namespace Converters
{
    /// <summary>
    /// A converter to get the trigger visibility for a given device.
    /// </summary>
    internal sealed class TriggerCountVisibilityConverter : IValueConverter
    {
        private static readonly TriggerCountVisibilityConverter instance
            = new TriggerCountVisibilityConverter();

        public static TriggerCountVisibilityConverter Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">Triggers available from a device</param>
        /// <returns>The visibility to set.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null or non-trigger-features value throws here, since the result is dereferenced
            // without a check.
            Device.TriggerFeatures triggerFeatures = value as Device.TriggerFeatures;
            return triggerFeatures.HasTrigger
                    && Extensions.DisplaysTriggerCount(triggerFeatures.TriggerType) ?
                   Visibility.Visible : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
