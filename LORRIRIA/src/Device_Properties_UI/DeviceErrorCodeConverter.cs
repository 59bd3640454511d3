using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for the Device Properties Diagnositcs tab.
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(string))]
    public sealed class DeviceErrorCodeConverter : IValueConverter
    {
        private static DeviceErrorCodeConverter instance;

        /// <summary>
        /// Gets an instance of DeviceErrorCodeConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static DeviceErrorCodeConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DeviceErrorCodeConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Converts the Error Code config parameter.</para>
        /// </summary>
        /// <param name="value">The value to convert from.</param>
        /// <param name="targetType">The Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns a string value</returns>
        /// <exception cref="System.InvalidOperationException">The targetType is not string</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the other converters here, the target type is checked on the way in: binding
            // this to a non-string property throws instead of showing a value.
            if (targetType != typeof(string))
            {
                throw new InvalidOperationException(ExceptionsRes.TheTargetMustBeOfTypeString);
            }
            VelleNix.Device device = value as VelleNix.Device;
            if (device != null)
            {
                // A missing or differently typed error-code parameter falls through to an empty
                // string.
                EnhancedErrorCodeConfigParameter res = device.ConfigParameters[ConfigTypes.EnhancedErrorCode] as EnhancedErrorCodeConfigParameter;
                if (res != null)
                {
                    // The shown text is whatever the parameter's ToString produces.
                    return res.ToString();
                }
            }
            return string.Empty;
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
            // still gets NotSupportedException.
            if (targetType != typeof(VelleNix.Device))
            {
                throw new InvalidOperationException(LORRIRIA.Properties.ExceptionsRes.TheTargetMustBeOfTypeDevice);
            }
            throw new NotSupportedException();
        }
    }
}
