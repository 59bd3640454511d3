/*
 * Reads a 16-bit value from a device for display, with the converter parameter naming which config
 * parameter to read. The parameter text is parsed as a ConfigTypes value, and that entry of the
 * device's config parameters is returned when it is a UInt16 parameter.
 */
using VelleNix.Configuration;
using System;
using System.Windows.Data;

namespace LORRIRIA.Device_Properties_UI
{
    public sealed class UInt16DiagnosticConverter : IValueConverter
    {
        private static UInt16DiagnosticConverter instance;

        public static UInt16DiagnosticConverter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UInt16DiagnosticConverter();
                }
                return instance;
            }
        }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VelleNix.Device device = value as VelleNix.Device;
            ConfigTypes type;

            // A missing parameter makes ToString() throw, and text that does not parse as
            // ConfigTypes gives null.
            if (!Enum.TryParse(parameter.ToString(), out type))
            {
                return null;
            }

            if(device != null)
            {
                var res = device.ConfigParameters[type] as UInt16ConfigParameter;
                if (res != null)
                {
                    return res.Value;
                }
                // A device without a UInt16 parameter under that key shows an empty string, unlike
                // the null returned when there is no device.
                return string.Empty;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
