/*
 * Multi-binding converter that decides whether a channel may be switched on or off. values[0] must
 * be a Device and values[1] a Channel; otherwise the result is false. A shared Instance serves the
 * bindings, and converting back is not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;
using VelleNix;
using VelleNix.Units;
using VelleNix.Channels;

namespace LORRIRIA
{
    public sealed class ChannelToggleableToBooleanConverter : IMultiValueConverter
    {
        private static readonly ChannelToggleableToBooleanConverter instance =
            new ChannelToggleableToBooleanConverter();
        public static ChannelToggleableToBooleanConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
            {
                return false;
            }

            Device device = values[0] as Device;
            Channel channel = values[1] as Channel;

            if (device == null || channel == null)
            {
                return false;
            }

            // A channel must allow disabling. A temperature channel is also locked while any
            // channel on the device has a thermocouple. A temperature channel on a device with one
            // thermocouple channel gives false. A non-temperature channel with CanBeDisabled true
            // gives true whatever the other channels are.
            return channel.CanBeDisabled && (channel.SensorUnit.Type == UnitType.Temperature ? !device.Channels.Any(a => a.HasThermocouple) : true);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
