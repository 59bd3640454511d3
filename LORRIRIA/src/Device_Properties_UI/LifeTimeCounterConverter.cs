using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using VelleNix.Configuration;
using LORRIRIA.Properties;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converter for Life Time Counter property.
    /// </summary>
    [ValueConversion(typeof(VelleNix.Device), typeof(TimeSpan))]
    public sealed class LifeTimeCounterConverter : IValueConverter
    {
        private static LifeTimeCounterConverter instance;

        /// <summary>
        /// Gets an instance of LifeTimeCounterConverter.
        /// <para>Only one instance is created (singleton pattern).</para>
        /// </summary>
        public static LifeTimeCounterConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LifeTimeCounterConverter();
                }
                return instance;
            }
        }
        /// <summary>
        /// Converts the value from a Device to the value expected by a binding.
        /// <para>Converts the Life Time Counter config parameter.</para>
        /// </summary>
        /// <param name="value">The VelleNix Device value to convert from.</param>
        /// <param name="targetType">Type of binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Returns a TimeSpan value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            if (device != null)
            {
                // A missing or differently typed up-time parameter falls through to a zero span.
                UpTimeConfigParameter res = device.ConfigParameters[ConfigTypes.UpTime] as UpTimeConfigParameter;
                if (res != null)
                {
                    return res.UpTime;
                }
            }
            // Zero covers both no device and no parameter, so it cannot be told apart from a real
            // zero up time.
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
        /// <exception cref="System.InvalidOperationException">The targetType is not Device.</exception>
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
