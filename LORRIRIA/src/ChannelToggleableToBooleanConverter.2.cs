using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Performs the logic to determine if a channel on a device is toggleable.
    /// </summary>
    public sealed class ChannelToggleableToBooleanConverter : IMultiValueConverter
    {
        /// <summary>
        /// Private singleton instance of the <see cref="ChannelToggleableToBooleanConverter"/> class.
        /// </summary>
        private static readonly ChannelToggleableToBooleanConverter instance = new ChannelToggleableToBooleanConverter();

        /// <summary>
        /// Gets the singleton instance of the <see cref="ChannelToggleableToBooleanConverter"/> class.
        /// </summary>
        /// <value>
        /// The singleton instance of the <see cref="ChannelToggleableToBooleanConverter"/> class.
        /// </value>
        public static ChannelToggleableToBooleanConverter Instance { get { return instance; } }

        /// <summary>
        /// Converts source values to a value for the binding target.
        /// </summary>
        /// <param name="values">The source values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A boolean to toggle value for the bit enabled on a channel.
        /// </returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            //Get device
            Device device;

            // Expects values[0] to be the device and values[1] the channel; fewer than two values
            // yields false.
            if (values.Length >= 2)
            {
                device = values[0] as Device;
                VelleNix.Channels.Channel channel = values[1] as VelleNix.Channels.Channel;

                //Check for valid device
                if (device == null)
                {
                    // Without a device the channel is reported as not toggleable.
                    return false;
                }

                //Check for valid channel
                if ((channel != null) && (channel.CanBeDisabled))
                {
                    //Check for thermocouple
                    if (channel.SensorUnit.Type == VelleNix.Units.UnitType.Temperature)
                    {
                        // A temperature channel may be switched off only when no channel on the
                        // device has a thermocouple, for example a device with one thermocouple
                        // channel locks all its temperature channels on.
                        return !device.Channels.Any(a => a.HasThermocouple);
                    }
                    else
                    {
                        // Channels of other unit types that can be disabled are always toggleable.
                        return true;
                    }
                }
            }
            
            //If all else fails, return false
            return false;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            // The binding is one way; pushing a value back throws.
            throw new NotSupportedException();
        }
    }
}
