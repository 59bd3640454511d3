using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for Life Time Reading Counter
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(int))]
    public sealed class LifeTimeReadingCounterConverter : IValueConverter
    {
        private static LifeTimeReadingCounterConverter instance;

        /// <summary>
        /// Gets an instance of LifeTimeReadingCounterConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static LifeTimeReadingCounterConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LifeTimeReadingCounterConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Converts the Life Time Reading Counter config parameter.</para> 
        /// </summary>
        /// <param name="value">The VelleNix Device value to convert from.</param>
        /// <param name="targetType">Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns a int value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            if (device != null)
            {
                // A missing or differently typed total-measurements parameter falls through to
                // zero.
                TotalMeasurementsConfigParameter res = device.ConfigParameters[ConfigTypes.LifeTimeReadings] as TotalMeasurementsConfigParameter;
                if (res != null)
                {
                    return res.TotalMeasurements;
                }
            }
            // Zero stands for no device and no parameter alike, as well as a logger with no
            // readings yet.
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
