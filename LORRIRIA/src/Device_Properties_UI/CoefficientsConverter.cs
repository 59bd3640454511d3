using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix;
using VelleNix.Configuration;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for the Coefficients property.
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(string))]
    public sealed class CoefficientsConverter : IValueConverter
    {
        private static CoefficientsConverter instance;

        /// <summary>
        /// Gets an instance of CoefficientsConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static CoefficientsConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CoefficientsConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Reports whether the device's linearisation coefficients are all zero, for the diagnostics display.</para>
        /// </summary>
        /// <param name="value">The value to convert from.</param>
        /// <param name="targetType">The Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A string telling whether the linearisation coefficients are all zero or not.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only devices with pressure linearisation qualify; any other value, including a plain
            // device, shows an empty string.
            IPressureLinearisationDevice device = value as IPressureLinearisationDevice;
            if (device == null)
            {
                return string.Empty;
            }
            Pressure140LinearisationConfigParameter.LinearisationCoefficients coeffs = device.LinearisationCoefficients;
      
            // One nonzero coefficient is enough for the nonzero message; zero only when every
            // coefficient is zero, which also holds for an empty set.
            if (!coeffs.All(a => a == 0))
            {
                return DevicePropertiesDiagnosticsRes.CoefficientsNonZero;
            }

            return DevicePropertiesDiagnosticsRes.CoefficientsZero;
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
            // The coefficient status is read-only, so writing back throws.
            throw new NotImplementedException();
        }
    }
}
