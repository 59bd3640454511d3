using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter of the bindings needed for the Clock property.
    /// </summary>
    public sealed class ClockValueConverter : IValueConverter
    {
        private static ClockValueConverter instance;

        /// <summary>
        /// Gets an instance of ClockValueConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static ClockValueConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ClockValueConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Converts the binding UTCValue into a local time value.</para>
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>A DateTime value in local time.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            if (device == null)
            {
                // No device shows an empty string, while a device without a clock shows null; both
                // leave the field blank but differ in type.
                return string.Empty;
            }
            ClockConfigParameter clockConfigParam = device.Clock;

            // The device clock is taken as UTC and shown in the local time zone of this computer,
            // not of the logger.
            return clockConfigParam == null ? (DateTime?)null : clockConfigParam.Value.ToLocalTime();
        }
        /// <summary>
        /// Unsupported opertion. Only converts in one direction.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">Unsupported operation.</param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Nothing. Operation not supported.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The clock display is one-way; writing back throws.
            throw new NotImplementedException();
        }
    }
}
