/*
 * Three one-way WPF value converters turn a Device into the raw value of one of its numeric config
 * parameters, one converter per integer width. Each keeps a single shared instance for use from
 * bindings. Convert reads the binding parameter as the text of a ConfigTypes member and looks up
 * that entry in the device's ConfigParameters. It returns the entry's Value only when the entry is
 * the matching width-specific parameter class, so the converters differ only in that cast.
 */
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using VelleNix;
using VelleNix.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Converts a <see cref="VelleNix.Device"/> to the value of the config parameter named by the binding parameter.
    /// </summary>
    public sealed class UInt16DiagnosticConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Created on the first read of Instance and then reused by every binding that refers to
        /// Instance.
        /// </summary>
        private static UInt16DiagnosticConverter instance;

        public static UInt16DiagnosticConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new UInt16DiagnosticConverter();

                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // When value is not a Device, this is null and Convert returns null, but only after
            // the parameter has parsed.
            Device device = value as Device;
            ConfigTypes configTypes;
            // The parameter must not be null, because ToString is called on it before any check.
            // Text that names no ConfigTypes member, such as "Foo", returns null here.
            // Enum.TryParse also accepts numeric text.
            if (!Enum.TryParse(parameter.ToString(), out configTypes))
                return null;

            if (device != null)
            {
                // The as-cast yields null when the entry for this ConfigTypes is some other
                // parameter class. That case gives an empty string rather than null.
                UInt16ConfigParameter diagnosticParameter = device.ConfigParameters[configTypes] as UInt16ConfigParameter;
                if (diagnosticParameter != null)
                    return diagnosticParameter.Value;
                else
                    return string.Empty;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings that use this converter must be one-way, since any write back through it
            // throws.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts a <see cref="VelleNix.Device"/> to the value of the config parameter named by the binding parameter.
    /// </summary>
    public sealed class UInt32DiagnosticConverter : System.Windows.Data.IValueConverter
    {
        private static UInt32DiagnosticConverter instance;

        public static UInt32DiagnosticConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new UInt32DiagnosticConverter();

                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Device device = value as Device;
            ConfigTypes configTypes;
            if (!Enum.TryParse(parameter.ToString(), out configTypes))
                return null;

            if (device != null)
            {
                // The lookup is the same as in the 16-bit converter, but only
                // UInt32ConfigParameter entries give a value.
                UInt32ConfigParameter diagnosticParameter = device.ConfigParameters[configTypes] as UInt32ConfigParameter;
                if (diagnosticParameter != null)
                    return diagnosticParameter.Value;
                else
                    return string.Empty;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts a <see cref="VelleNix.Device"/> to the value of the config parameter named by the binding parameter.
    /// </summary>
    public sealed class UInt8DiagnosticConverter : System.Windows.Data.IValueConverter
    {
        private static UInt8DiagnosticConverter instance;

        public static UInt8DiagnosticConverter Instance
        {
            get
            {
                if (instance == null)
                    instance = new UInt8DiagnosticConverter();

                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Device device = value as Device;
            ConfigTypes configTypes;
            if (!Enum.TryParse(parameter.ToString(), out configTypes))
                return null;

            if (device != null)
            {
                // The lookup is the same again, but only UInt8ConfigParameter entries give a
                // value. Other widths give an empty string.
                UInt8ConfigParameter diagnosticParameter = device.ConfigParameters[configTypes] as UInt8ConfigParameter;
                if (diagnosticParameter != null)
                    return diagnosticParameter.Value;
                else
                    return string.Empty;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
