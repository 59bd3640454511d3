/*
 * Shows a bound Device's UInt32 configuration value, picked by a binding parameter that names a
 * ConfigTypes member; conversion is one-way, so ConvertBack refuses.
 */
using VelleNix;
using VelleNix.Configuration;
using System;
using System.Windows.Data;

namespace LORRIRIA.Device_Properties_UI
{
    public sealed class UInt32DiagnosticConverter : IValueConverter
    {
        #region Singleton Instance

        private static UInt32DiagnosticConverter instance;

        /// <summary>
        /// Created on first read and then reused, so bindings share one converter.
        /// </summary>
        public static UInt32DiagnosticConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new UInt32DiagnosticConverter();
                return instance;
            }
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Device device = value as Device;
            ConfigTypes configParam;
            if (Enum.TryParse(parameter.ToString(), out configParam) && device != null)
            {
                UInt32ConfigParameter param = device.ConfigParameters[configParam] as UInt32ConfigParameter;

                // A matching entry of another parameter type shows as an empty string instead of a
                // number.
                return param != null ? (object)param.Value : string.Empty;
            }
            // Reached when the parameter names no ConfigTypes member or the value is not a Device.
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
