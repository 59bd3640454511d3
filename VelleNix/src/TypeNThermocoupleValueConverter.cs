/*
 * Converts between temperature in degrees Celsius and thermocouple voltage in millivolts using
 * piecewise polynomials. Each method picks a coefficient array by the range its input falls in and
 * sums coefficients[i] times input to the power i. Inputs beyond the table ends clamp to
 * one-element arrays, which evaluate to a constant. The two methods mirror each other's end
 * values, -270 ↔ -4.3451354 and 1300 ↔ 47.512772. A single shared instance is created during
 * static type initialization.
 */
using System;

namespace VelleNix
{
    internal sealed class TypeNThermocoupleValueConverter : ThermocoupleValueConverter
    {
        /// <summary>
        /// The runtime runs this static initializer once, so no lock is needed, unlike
        /// double-checked creation.
        /// </summary>
        private static readonly TypeNThermocoupleValueConverter instance = new TypeNThermocoupleValueConverter();

        public static TypeNThermocoupleValueConverter Instance
        {
            get { return instance; }
        }

        internal override double TempToVoltage(double temp)
        {
            double[] coefficients = null;

            double result = 0;

            // Below -270 the voltage is held at the table's lower end value.
            if (temp < -270)
            {
                // A one-element array contributes only coefficients[0] times temp to the power 0,
                // which is 1, so the result is this constant.
                coefficients = new[] { -4.3451354 };
            }
            else if (IsWithinRange(temp, -270, 0))
            {
                // Both in-range polynomials have a zero constant term, so 0 °C gives 0 mV
                // whichever branch claims it.
                coefficients = new[] { 0, 0.026159105962, 1.0957484228e-05, -9.3841111554E-08, -4.6412039759E-11, -2.6303357716E-12, -2.2653438003E-14, -7.6089300791E-17, -9.3419667835E-20 };
            }
            else if (IsWithinRange(temp, 0, 1300))
            {
                coefficients = new[] { 0, 0.025929394601, 1.571014188e-05, 4.3825627237E-08, -2.5261169794E-10, 6.4311819339E-13, -1.0063471519E-15, 9.9745338992E-19, -6.0863245607E-22, 2.0849229339E-25, -3.0682196151E-29 };
            }
            else
            {
                // Above 1300, and for any input that fails every range test, the voltage clamps to
                // the upper end value.
                coefficients = new[] { 47.512772 };
            }

            // Each term is computed independently with Math.Pow rather than by Horner's rule.
            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(temp, i);
            }

            return result;
        }

        /// <summary>
        /// ITS-90 inverse polynomials from -200 to 1300. Between -4.3451354 and -3.990 mV
        /// (-270 to -200) no inverse polynomial exists, so TempToVoltage is solved there.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            double[] coefficients = null;

            double result = 0;

            if (voltage < -4.3451354)
            {
                coefficients = new[] { -270.0 };
            }
            else if (IsWithinRange(voltage, -4.3451354, -3.990))
            {
                // This band is answered by a search between -270 and -200 instead of a polynomial.
                return SolveTempToVoltage(voltage, -270, -200);
            }
            else if (IsWithinRange(voltage, -3.990, 0))
            {
                coefficients = new[] { 0, 38.436847, 1.1010485, 5.2229312, 7.2060525, 5.8488586, 2.7754916, 0.77075166, 0.11582665, 0.0073138868 };
            }
            else if (IsWithinRange(voltage, 0, 20.613))
            {
                coefficients = new[] { 0, 38.6896, -1.08267, 0.0470205, -2.12169E-06, -0.000117272, 5.3928E-06, -7.98156E-08 };
            }
            else if (IsWithinRange(voltage, 20.613, 47.512772))
            {
                // Unlike the lower bands, this polynomial has a nonzero constant term, 19.72485.
                coefficients = new[] { 19.72485, 33.00943, -0.3915159, 0.009855391, -0.0001274371, 7.767022E-07 };
            }
            else
            {
                // Voltages above 47.512772 clamp to 1300, matching TempToVoltage's upper end
                // value.
                coefficients = new[] { 1300.0 };
            }

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }
}
