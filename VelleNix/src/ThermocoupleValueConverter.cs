/*
 * Base class for thermocouple conversion in both directions, with a factory that maps a configured
 * thermocouple type to the shared Instance of its converter. Subclasses supply VoltageToTemp and
 * TempToVoltage. They can use IsWithinRange to pick a segment and SolveTempToVoltage to invert
 * TempToVoltage numerically.
 */
using System;

namespace VelleNix
{
    internal abstract class ThermocoupleValueConverter
    {
        internal abstract double VoltageToTemp(double microvolts);
        internal abstract double TempToVoltage(double tempInC);

        internal static ThermocoupleValueConverter GetConverter(Configuration.ThermocoupleTypes type)
        {
            switch (type)
            {
                case Configuration.ThermocoupleTypes.B:
                    return TypeBThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.E:
                    return TypeEThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.J:
                    return TypeJThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.K:
                    return TypeKThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.N:
                    return TypeNThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.R:
                    return TypeRThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.S:
                    return TypeSThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.T:
                    return TypeTThermocoupleValueConverter.Instance;
                case Configuration.ThermocoupleTypes.C:
                    return TypeCThermocoupleValueConverter.Instance;
                // Millivolts and any unlisted value fall through to the exception, so callers
                // never get a null converter.
                case Configuration.ThermocoupleTypes.Millivolts:
                default:

                    throw new NotSupportedException(Properties.ExceptionsRes.ThermocoupleTypeNotSupported);
            }
        }

        protected bool IsWithinRange(double value, double lowerBound, double upperBound)
        {
            // The interval is half-open: lowerBound counts as inside and upperBound does not, so
            // two segments sharing a bound never both match a value.
            return (value >= lowerBound) && (value < upperBound);
        }

        /// <summary>
        /// Finds the temperature between lowTemp and highTemp whose TempToVoltage is voltage, by
        /// halving the interval; TempToVoltage must rise across it.
        /// </summary>
        protected double SolveTempToVoltage(double voltage, double lowTemp, double highTemp)
        {
            // Sixty halvings shrink the bracket by 2^60 (about 1e18), which for any finite span
            // falls below double resolution. If voltage lies beyond the span, the bracket
            // converges to the nearer end instead of failing.
            for (int i = 0; i < 60; i++)
            {
                double mid = (lowTemp + highTemp) / 2;
                // On an exact match the comparison is false, so highTemp moves down onto the match
                // and the bracket keeps closing around it.
                if (TempToVoltage(mid) < voltage)
                    lowTemp = mid;
                else
                    highTemp = mid;
            }

            return (lowTemp + highTemp) / 2;
        }
    }
}
