/*
 * Multi-binding converter that returns whether the first bound value, when it is a VelleNix
 * device, is cloud enabled. Any other first value gives null, and converting back throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;
namespace LORRIRIA
{
    public sealed class DeviceToCloudPresenceConverter : IMultiValueConverter
    {
        /// <summary>
        /// One shared instance, created when the type initializes, for bindings to reference.
        /// </summary>
        private static readonly DeviceToCloudPresenceConverter instance = new DeviceToCloudPresenceConverter();

        public static DeviceToCloudPresenceConverter Instance
        {
            get { return instance; }
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is VelleNix.Device))
            {
                return null;
            }
            return (values[0] as VelleNix.Device).IsCloudEnabled();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
