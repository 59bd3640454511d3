/*
 * Gives the inverse of trigger-count visibility for a device's trigger features. It yields
 * Collapsed when the device has a trigger whose type displays a trigger count, and Visible in
 * every other case.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using VelleNix;

namespace Converters
{
    internal sealed class TriggerCountHiddenVisibilityConverter : IValueConverter
    {
        private static readonly TriggerCountHiddenVisibilityConverter instance
            = new TriggerCountHiddenVisibilityConverter();

        public static TriggerCountHiddenVisibilityConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Device.TriggerFeatures triggerFeatures = value as Device.TriggerFeatures;
            // Both conditions must hold to collapse, so a device without a trigger stays Visible
            // whatever its trigger type. Collapsed also removes the element from layout, not just
            // from view.
            return triggerFeatures.HasTrigger
                     && Extensions.DisplaysTriggerCount(triggerFeatures.TriggerType) ?
                   Visibility.Collapsed : Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
