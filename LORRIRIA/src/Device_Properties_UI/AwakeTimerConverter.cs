using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for Awake Timer property.
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(TimeSpan))]
    public sealed class AwakeTimerConverter : IValueConverter
    {
        private static AwakeTimerConverter instance;

        /// <summary>
        /// Gets an instance of AwakeTimerConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static AwakeTimerConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AwakeTimerConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// </summary>
        /// <param name="value">The VelleNix Device value to convert from.</param>
        /// <param name="targetType">The Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns a TimeSpan value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            if (device != null)
            {
                // A missing or differently typed awake-time parameter falls through to zero, the
                // same as no device at all.
                AwakeTimeConfigParameter res = device.ConfigParameters[ConfigTypes.AwakeTime] as AwakeTimeConfigParameter;
                if (res != null)
                {
                    return res.AwakeTime;
                }
            }
            // Zero is returned both for no device and for no parameter, so the display cannot tell
            // those cases from a real zero awake time.
            return TimeSpan.Zero;
        }
        /// <summary>
        /// Unsupported opertion. Only converts in one direction.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">Must be Device, throws InvalidOperationException otherwize.</param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Nothing. Operation not supported.</returns>
        /// <exception cref="System.InvalidOperationException">TargeType is not Device.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A target type other than a device gets InvalidOperationException, while a device
            // target still gets NotSupportedException; conversion back never succeeds.
            if (targetType != typeof(VelleNix.Device))
            {
                throw new InvalidOperationException(ExceptionsRes.TheTargetMustBeOfTypeDevice);
            }
            throw new NotSupportedException();
        }
    }
}
