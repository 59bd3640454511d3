using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for the value bind of Boot Count Device Property.
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(int))]
    public sealed class BootCountConverter: IValueConverter
    {
        private static BootCountConverter instance;

        /// <summary>
        /// Gets an instance of BootCountConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static BootCountConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BootCountConverter();
                }
                return instance;
            }
        }

        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Converts the Boot Count config parameter.</para>
        /// </summary>
        /// <param name="value">The value to convert from.</param>
        /// <param name="targetType">The Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns a int value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            if (device != null)
            {
                // The cast yields null when the parameter is absent or of another type, which
                // leads to the zero fallback below.
                BootCountConfigParameter res = device.ConfigParameters[ConfigTypes.BootCounts] as BootCountConfigParameter;
                if (res != null)
                {
                    return res.BootCounts;
                }
            }
            // Zero stands for no device and no parameter alike, so it cannot be told apart from a
            // device that has never booted.
            return 0;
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
            // Any target type other than a device gets InvalidOperationException; a device target
            // still gets NotSupportedException, so there is never a result.
            if (targetType != typeof(VelleNix.Device))
            {
                throw new InvalidOperationException(ExceptionsRes.TheTargetMustBeOfTypeDevice);
            }
            throw new NotSupportedException();
        }
    }
}
