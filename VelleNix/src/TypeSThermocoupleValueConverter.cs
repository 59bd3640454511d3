/*
 * Converts between a temperature in degrees Celsius and a Type S thermocouple voltage in
 * millivolts, in both directions, through one shared instance. Each direction picks a coefficient
 * array by range and sums coeff[i] * x^i. The ranges are tested in order, so at a shared boundary
 * the earlier branch wins. Inputs outside the table are clamped to a constant taken from a
 * one-element array.
 */
using VelleNix.Units;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace VelleNix
{
    internal sealed class TypeSThermocoupleValueConverter : ThermocoupleValueConverter
    {
        /// <summary>
        /// Gets an instance of the class.
        /// </summary>
        public static TypeSThermocoupleValueConverter Instance { get { return instance; } }

        /// <summary>
        /// Instance of the value converter.
        /// </summary>
        private static readonly TypeSThermocoupleValueConverter instance = new TypeSThermocoupleValueConverter();

        /// <summary>
        /// Converts a temperature (degrees Celsius) to a Millivolt value
        /// </summary>
        /// <param name="temp">Temperature (degrees)</param>
        /// <returns>Voltage from Type S Thermocouple</returns>
        internal override double TempToVoltage(double temp)
        {
            double[] coeff = null;
            double voltage = 0.0;

            // Below -50 °C the single coefficient makes the sum a constant -0.23555507, the
            // voltage at the low end of the next range.
            if (temp < -50.00)
                coeff = new[] { 0 - 0.23555507 };
            else if (IsWithinRange(temp, -50.00, 1064.18))
                coeff = new[] { 0.00000, 5.40313308631E-03, 1.25934289740E-05, -2.32477968689E-08, 3.22028823036E-11, -3.31465196389E-14, 2.55744251786E-17, -1.25068871393E-20, 2.71443176145E-24 };
            else if (IsWithinRange(temp, 1064.18, 1664.50))
                coeff = new[] { 1.32900444085, 3.34509311344E-03, 6.54805192818E-06, -1.64856259209E-09, 1.29989605174E-14 };
            else if (IsWithinRange(temp, 1664.5, 1760.00))
                coeff = new[] { 1.46628232636E+02, -2.58430516752E-01, 1.63693574641E-04, -3.30439046987E-08, -9.43223690612E-15 };
            else
                coeff = new[] { 18.60927 };

            // The term for coefficient i multiplies it by temp raised to i, so coeff[0] is the
            // constant term. For example, temp = 0 in the -50 to 1064.18 range gives 0.0, because
            // coeff[0] is zero and every higher power of 0 is zero.
            for (int i = 0; i < coeff.Length; i++)
            {
                voltage += coeff[i] * Math.Pow(temp, i);
            }
            return voltage;
        }

        /// <summary>
        /// Converts millivolts from a thermocouple to a temperature reading(Degrees Celsius)
        /// </summary>
        /// <param name="voltage">Millivolts from thermocouple</param>
        /// <returns>Temperature value (Celsius)</returns>
        internal override double VoltageToTemp(double voltage)
        {
            double[] coeff = null;
            double temp = 0.0;

            // The clamps mirror TempToVoltage: below -0.23555507 mV the result is fixed at -50 °C,
            // and above 18.60927 mV it is fixed at 1760 °C.
            if (voltage < -0.23555507)
                coeff = new[] { -50.00 };
            else if (IsWithinRange(voltage, -0.23555507, 1.874))
                coeff = new[] { 0.00000, 1.84949460E+02, -8.00504062E+01, 1.02237430E+02, -1.52248592E+02, 1.88821343E+02, -1.59085941E+02, 8.23027880E+01, -2.34181944E+01, 2.79786260E+00 };
            else if (IsWithinRange(voltage, 1.874, 11.95))
                coeff = new[] {  1.291507177E+01, 1.466298863E+02, -1.534713402E+01, 3.145945973E+00, -4.163257839E-01, 3.187963771E-02, -1.29163750E-03, 2.183475087E-05, -1.447379511E-07, 8.211272125E-09 };
            else if (IsWithinRange(voltage, 11.95, 17.536))
                coeff = new[] { -8.087801117E+01, 1.621573104E+02, -8.536869453E+00, 4.719686976E-01, -1.441693666E-02, 2.08161889E-04 };
            else if (IsWithinRange(voltage, 17.536, 18.60927))
                coeff = new[] { 5.333875126E+04, -1.235892298E+04, 1.092657613E+03, -4.265693686E+01, 6.24720542E-01 };
            else
                coeff = new[] { 1760.00 };

            // The sum is built the same way as in TempToVoltage, with voltage as the polynomial
            // variable.
            for (int i = 0; i < coeff.Length; i++)
            {
                temp += coeff[i] * Math.Pow(voltage, i);
            }
            return temp;
        }
    }
}
