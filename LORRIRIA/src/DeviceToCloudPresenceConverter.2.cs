/*
 * Reports whether the first value of a multi-binding is a cloud-enabled device, as a boolean for
 * the view, and ignores all other values. A first value that is null or not a Device yields null,
 * and converting back is not supported.
 */
using System;
using System.Windows.Data;
using VelleNix;
using VelleNix.Cloud.Common;
using VelleNix.Cloud.DB.API;

namespace LORRIRIA
{
    public sealed class DeviceToCloudPresenceConverter : IMultiValueConverter
    {
        private static readonly DeviceToCloudPresenceConverter instance = new DeviceToCloudPresenceConverter();

        public static DeviceToCloudPresenceConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is Device)) { return null; }

            return ((Device)values[0]).IsCloudEnabled();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
