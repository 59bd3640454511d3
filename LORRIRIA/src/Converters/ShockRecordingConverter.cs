/*
 * Tells whether a device is recording shock, for devices whose shock recording mode is
 * configurable; conversion back is not supported.
 */
using VelleNix;
using System;
using System.Linq;
using System.Windows.Data;

namespace Converters
{
    sealed class ShockRecordingConverter : IValueConverter
    {
        #region Singleton
        static readonly ShockRecordingConverter instance = new ShockRecordingConverter();

        public static ShockRecordingConverter Instance
        {
            get { return instance; }
        }
        #endregion

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            #region Component Creation
            Device device = value as Device;
            if (device == null)
                return System.Windows.DependencyProperty.UnsetValue;
            #endregion

            if (device.Features.HasConfigurableShockRecordingMode)
                return device.Channels.Where(x => x.SensorUnit.Type == VelleNix.Units.UnitType.Shock).Any(x => x.Enabled);
            else
                return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
