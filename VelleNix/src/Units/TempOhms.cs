/*
 * Converts a temperature sensor resistance in ohms into a temperature. ConvertSpecial works out
 * Celsius and then converts linearly to the requested temperature unit. By default it inverts the
 * curve of a 100 Ω RTD. When the arguments name the Thermistor method and give three numeric
 * coefficients, it evaluates the Steinhart–Hart equation instead. ToRtdTemp and ToThermistorTemp
 * are internal static, so other code can call them without the instance.
 */
using System;
using VelleNix.Properties;

namespace VelleNix.Units
{
    public sealed partial class TempOhms : Unit
    {
        /// <summary>
        /// Gain 1 and offset 0 are used, and Temperature is added as the only special conversion
        /// target.
        /// </summary>
        private TempOhms() : base(UnitType.TemperatureResistance, UnitBase.TemperatureOhms, "Ohms", "Ω", 1.0, 0, System.Drawing.Color.FromArgb(168, 62, 81))
        {
            this.ConversionTypes.Add(UnitType.Temperature);
        }

        #region Fields
        private static volatile TempOhms instance;
        private static object syncRoot = new System.Object();

        public static TempOhms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Double-checked creation: the inner null check stops a second thread that
                        // waited on the lock from replacing the instance.
                        if (instance == null) { instance = new TempOhms(); }
                    }

                }

                return instance;
            }           
        }
        #endregion

        #region Methods
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // convert strictly to temperature
            if (UnitTo.Type != UnitType.Temperature)
            {
                // Non-temperature targets are rejected before any argument is read.
                throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
            }

            // With no arguments, or with any method but Thermistor (None, Rtd), the 100 Ω RTD curve
            // is used.
            double celcius;

            // no conversion method
            if (arguments.Length == 0 || (ResistanceConversionMethod)arguments[0] != ResistanceConversionMethod.Thermistor)
            {
                // assume rtd
                celcius = ToRtdTemp(value, -1);
            }
            else
            {
                // The Thermistor method needs the coefficients a, b and c at indexes 1 to 3, after
                // the method at index 0.
                if (arguments.Length < 4)
                {
                    throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgCountFormat, this.Description, UnitTo.Description));
                }

                if (!arguments[1].IsNumeric() ||
                    !arguments[2].IsNumeric() ||
                    !arguments[3].IsNumeric())
                {
                    throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgTypeMismatchFormat, this.Description, UnitTo.Description));
                }

                celcius = ToThermistorTemp(value, System.Convert.ToDouble(arguments[1]), System.Convert.ToDouble(arguments[2]), System.Convert.ToDouble(arguments[3]));
            }

            // Both branches produce Celsius, so one linear step gives °F, K or any other
            // temperature target.
            return Unit.ConvertLinear(celcius, TemperatureC.Instance, UnitTo);
        }
        /// <summary>
        /// Inverts the RTD curve for a 100 Ω element. At or above 100 Ω it uses the closed-form
        /// quadratic. Below 100 Ω it uses Newton-Raphson with the cubic C term. A positive
        /// roundFactor rounds to that step; otherwise the result is rounded to 3 decimals, and
        /// ConvertSpecial passes -1 to get that.
        /// </summary>
        internal static double ToRtdTemp(double value, double roundFactor)
        {
            double finalValue;
            double zeroResistance = 100;

            // RTD Standard Constants
            double temperatureCoefficientAbove = 0.00390830439945;
            double temperatureCoefficientBelow = -5.77543995E-07;

            // NR Method Starting Constants
            int maxCount = 20;
            // Holds successive Newton estimates. The loop runs at most 11 times, so it writes no
            // further than x[11].
            double[] x = new double[maxCount];
            double returnValue = 0;

            if (value < zeroResistance)
            {
                double r = (value / zeroResistance) - 1;
                double s = temperatureCoefficientAbove + (zeroResistance * temperatureCoefficientBelow);

                // The first guess is the linear estimate of the deviation ratio divided by the
                // combined coefficient.
                x[0] = r / s;
                double c = -4.183E-12;

                // The loop ends early once two estimates differ by less than 0.0001 °C; otherwise
                // the eleventh estimate is kept.
                for (int count = 0; count < 11; count++)
                {
                    r = temperatureCoefficientAbove * x[count];
                    s = temperatureCoefficientBelow * Math.Pow(x[count], 2);
                    double t = c * Math.Pow(x[count], 3);
                    double fx = 1 + r + s + t * (x[count] - zeroResistance) - (value / zeroResistance);

                    r = 2 * temperatureCoefficientBelow * x[count];
                    s = 300 * c * Math.Pow(x[count], 2);
                    t = 4 * c * Math.Pow(x[count], 3);

                    double fxPrime = temperatureCoefficientAbove + r - s + t;
                    // Newton step: the next estimate is the current one minus f(x)/f'(x).
                    x[count + 1] = x[count] - (fx / fxPrime);
                    returnValue = x[count + 1];

                    if (Math.Abs(x[count] - x[count + 1]) < 0.0001) { break; }
                }
            }
            else
            {
                // Worked example: 138.5055 Ω gives q ≈ 1.43852e-5, sqrt(q) ≈ 0.0037928, and r/s ≈
                // 100 °C.
                double q = Math.Pow(temperatureCoefficientAbove, 2) - (4 * temperatureCoefficientBelow * (1 - (value / zeroResistance)));
                // Clamping to zero keeps Math.Sqrt from returning NaN for very large resistances.
                if (q < 0) { q = 0; }
                double r = Math.Sqrt(q) - temperatureCoefficientAbove;
                double s = 2 * temperatureCoefficientBelow;
                returnValue = r / s;
            }

            // round to specified increment
            if (roundFactor > 0)
            {
                // For example, with roundFactor 0.5 the value 21.37 becomes 21.5.
                returnValue = Math.Round(returnValue / roundFactor, 0) * roundFactor;
            }
            else
            {
                returnValue = Math.Round(returnValue, 3);
            }

            return returnValue;
        }

        internal static double ToThermistorTemp(double resistance, double a, double b, double c)
        {
            // A resistance of zero or below gives a log term of 0, so the result becomes 1/a -
            // 273.15.
            double x = resistance > 0 ? Math.Log(resistance) : 0;
            return (1 / (a + (b * x) + (c * Math.Pow(x, 3))) - 273.15);
        }
        #endregion
    }
}
