#region Using Directives
using VelleNix;
using VelleNix.Configuration;
using MTCommon;
using System;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Each supported thermocouple type maps to one shared converter instance between millivolts
    /// and temperature.
    /// </summary>
    abstract class ThermocoupleValueConverter
    {
        /// <summary>
        /// Converts a millivoltage to a tempeature.
        /// </summary>
        /// <param name="voltage">The millivoltage to transform to a temperature.</param>
        /// <returns>Returns the calculated temperature.</returns>
        internal abstract double VoltageToTemp(double voltage);

        /// <summary>
        /// Converts a temperature to a millivoltage.
        /// </summary>
        /// <param name="temp">The temperature to transform to a voltage.</param>
        /// <returns>Returns the calculated millivoltage.</returns>
        internal abstract double TempToVoltage(double temp);

        /// <summary>
        /// Callers get the same instance on every call for a given type, so converters must not
        /// hold per-call state.
        /// </summary>
        internal static ThermocoupleValueConverter GetConverter(ThermocoupleTypes type)
        {
            switch (type)
            {
                case ThermocoupleTypes.B:
                    return TypeBThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.E:
                    return TypeEThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.J:
                    return TypeJThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.K:
                    return TypeKThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.N:
                    return TypeNThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.R:
                    return TypeRThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.S:
                    return TypeSThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.T:
                    return TypeTThermocoupleValueConverter.Instance;
                case ThermocoupleTypes.C:
                    return TypeCThermocoupleValueConverter.Instance;
                // Millivolts has no conversion, so it throws just like an unknown type; callers
                // must handle millivolt channels before calling this.
                case ThermocoupleTypes.Millivolts:
                default:
                    throw new NotSupportedException(Properties.ExceptionsRes.ThermocoupleTypeNotSupported);
            }
        }

        /// <summary>
        /// Determines whether a value lies within a half-open range.
        /// </summary>
        /// <returns>Returns true if the value is at least min and less than max.</returns>
        protected bool IsWithinRange(double value, double min, double max)
        {
            // Min is included and max excluded, so adjacent segments like [a, b) and [b, c) never
            // both match a boundary value.
            return (value >= min) && (value < max);
        }
    }
}
