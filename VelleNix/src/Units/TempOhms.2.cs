using System;
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Unit" /> class,
    /// using Resistance Temperature Detectors (RTD) Temperature in Ohms as the unit of measure.
    /// </summary>
    public sealed partial class TempOhms : Unit
    {
        #region Singleton Instance
        private static volatile TempOhms instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static TempOhms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TempOhms();
                    }
                }
                return instance;
            }
        }
        #endregion
        #region Convert
        /// <summary>
        /// This takes a resistance value and converts it to the specified temperature unit.
        /// </summary>
        /// <param name="value">The resistance value.</param>
        /// <param name="UnitTo">The unit to convert to.</param>
        /// <param name="arguments">
        /// Optionally an instance of the enum <see cref="T:VelleNix.Units.ResistanceConversionMethod"/>,
        /// followed by three numeric thermistor coefficients.
        /// </param>
        /// <exception cref="T:System.ArgumentException">If the conversion is not possible.</exception>
        /// <returns></returns>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // Resistance converts only to temperature units. Every other target is rejected.
            if (UnitTo.Type != UnitType.Temperature)
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat,
                    Description, UnitTo.Description));
            }

            double tempC;

            // The first argument must hold a ResistanceConversionMethod. Any defined value except
            // None selects the thermistor equation, and its three coefficients must follow at
            // positions 1 to 3. No arguments, or None, selects the RTD equation.
            if (arguments.Length > 0 && ResistanceConversionMethod.None != (ResistanceConversionMethod)arguments[0] && Enum.IsDefined(typeof(ResistanceConversionMethod), (ResistanceConversionMethod)arguments[0]))
            {
                if (arguments.Length < 4)
                {
                    throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitArgCountFormat,
                        Description, UnitTo.Description));
                }
                if (!Extensions.IsNumeric(arguments[1]) || !Extensions.IsNumeric(arguments[2]) ||
                    !Extensions.IsNumeric(arguments[3]))
                {
                    throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitArgTypeMismatchFormat,
                        Description, UnitTo.Description));
                }
                tempC = ToThermistorTemp(value, Convert.ToDouble(arguments[1]),
                    Convert.ToDouble(arguments[2]), Convert.ToDouble(arguments[3]));
            }
            else
            {
                // An increment of -1 leaves the RTD result rounded to three decimals.
                tempC = ToRtdTemp(value, -1.0);
            }

            return Unit.ConvertLinear(tempC, TemperatureC.Instance, UnitTo);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// This method takes an RTD resistance and converts it to temperature in C.
        /// </summary>
        /// <param name="r">The resistance.</param>
        /// <param name="increment">The increment to round to.</param>
        /// <returns></returns>
        internal static double ToRtdTemp(double r, double increment)
        {
            int i;
            double rtd0 = 100.0f;        // RTD resistance at 0C
            double[] t = new double[20];      // temperature of element using Newton iteration
            double tv = 0;
            double alpha = 0.00390830439945, beta = -5.77543995e-07, a, b, c, f, fp;

            // At or above 0 C, R/R0 = 1 + alpha*t + beta*t^2 is solved directly as a quadratic.
            // For example, 138.5055 ohms gives about 100.0 C.
            if (r >= rtd0)
            {
                double disc = Math.Pow(alpha, 2) - (4 * beta * (1 - (r / rtd0)));
                // Clamped so the square root never returns NaN when the resistance is large enough
                // to push the discriminant negative.
                if (disc < 0)
                    disc = 0;

                tv = (Math.Sqrt(disc) - alpha) / (2 * beta);
            }
            else
            {
                // Below 0 C the cubic term makes the equation quartic, so Newton iteration starts
                // from the linear estimate. At most 11 steps fill t[1]..t[11], well inside the
                // 20-slot array.
                t[0] = ((r / rtd0) - 1) / (alpha + 100 * beta);
                double d = -4.183e-12;
                for (i = 0; i < 11; ++i)
                {
                    a = alpha * t[i];
                    b = beta * Math.Pow(t[i], 2);
                    c = d * Math.Pow(t[i], 3);
                    f = 1 + a + b + c * (t[i] - 100) - (r / rtd0);
                    a = 2 * beta * t[i];
                    b = 300 * d * Math.Pow(t[i], 2);
                    c = 4 * d * Math.Pow(t[i], 3);
                    // The derivative of 1 + At + Bt^2 + Ct^3(t-100) is A + 2Bt - 300Ct^2 + 4Ct^3.
                    fp = alpha + a - b + c;
                    t[i + 1] = t[i] - (f / fp);
                    tv = t[i + 1];
                    // Stops once a step moves less than 0.0001 C. Otherwise the eleventh estimate
                    // is returned.
                    if (Math.Abs(t[i] - t[i + 1]) < .0001)
                    {
                        break;
                    }
                }
            }

            // A positive increment rounds to its nearest multiple, so 23.37 with increment 0.5
            // gives 23.5.
            if(increment > 0)
                tv = (Math.Round((tv / increment), 0) * increment);
            else
                tv = Math.Round(tv, 3);
            
            return tv;
        }

        internal static double ToThermistorTemp(double r, double a, double b, double c)
        {

            // This is the Steinhart-Hart form, 1/T = a + b ln R + c (ln R)^3 in kelvin. A
            // resistance of zero or less uses ln R = 0, giving 1/a - 273.15.
            double logR = r > 0 ? Math.Log(r) : 0;
            double temperature = (1 / (a + (b * logR) + (c * Math.Pow(logR, 3)))) - 273.15;

            return temperature;
        }

        #endregion
    }
}
