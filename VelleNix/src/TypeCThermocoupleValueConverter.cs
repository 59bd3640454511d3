/*
 * Converts between type C thermocouple temperature in degrees Celsius and voltage in millivolts by
 * evaluating polynomials, with the coefficient set chosen by the range the input falls in. Both
 * directions share the same summing loop, where coefficient i multiplies the input raised to power
 * i. Inputs outside the fitted ranges fall to single-coefficient sets that yield a constant.
 */
using System;

namespace VelleNix
{
    internal sealed class TypeCThermocoupleValueConverter : ThermocoupleValueConverter
    {
        private static readonly TypeCThermocoupleValueConverter instance = new TypeCThermocoupleValueConverter();

        public static TypeCThermocoupleValueConverter Instance
        {
            get { return instance; }
        }

        internal override double TempToVoltage(double temp)
        {
            double[] coefficients = null;

            double result = 0;

            // For temperatures at or below zero, and at or above 2320, one coefficient makes the
            // sum a constant of 0 or 37.107, since Math.Pow(temp, 0) is 1.
            if (temp <= 0)
            {
                coefficients = new double[] { 0 };
            }
            else if (temp >= 2320)
            {
                coefficients = new[] { 37.107 };
            }
            else
            {
                // Example: a temp of 1000 gives about -0.0004 + 13.388 + 12.252 - 10.489 + 3.600 -
                // 0.494, roughly 18.26 millivolts.
                coefficients = new[] { -0.00041549689550990365, 0.013387762894755365, 1.2252241478144955e-05, -1.0488599582382147e-08, 3.6003542966464924e-12, -4.944031253056973e-16 };
            }

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(temp, i);
            }

            return result;
        }

        internal override double VoltageToTemp(double voltage)
        {
            double[] coefficients = null;

            double result = 0;

            if (voltage <= 0)
            {
                coefficients = new double[] { 0 };
            }
            else if (IsWithinRange(voltage, 0, 11.212))
            {
                coefficients = new[] { 0.09678702467970768, 74.29457267442113, -4.495519655593806, 0.5944753719850542, -0.05490283084391734, 0.002995641920860305, -0.00006948023650659327 };
            }
            else if (IsWithinRange(voltage, 11.212, 20.066))
            {
                coefficients = new[] { 50.53322065440125, 50.8674578805297, 0.6118140003841115, -0.09939259633760544, 0.006400115995968031, -0.00017970424834086235, 0.0000020291135389224366 };
            }
            else if (IsWithinRange(voltage, 20.066, 32.144))
            {
                coefficients = new[] { 743.338897610005, -121.85691721513973, 18.318011296142064, -1.0473918459645681, 0.0339670367452079, -0.0005807675476504592, 0.000004152457103401299 };
            }
            else if (IsWithinRange(voltage, 32.144, 37.107))
            {
                coefficients = new[] { -69074.2071511347, 8685.03972022243, -345.7249415664495, 1.074141867721191, 0.279381626879833, -0.0072058340204775835, 0.000056514182910555254 };
            }
            else
            {
                // Voltages above the last band, and any not matched by the band tests, return a
                // fixed 2320.
                coefficients = new[] { 2320.0 };
            }

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }
}
