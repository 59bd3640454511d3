/*
 * Converts between Type S thermocouple temperature in Celsius and voltage in millivolts using
 * piecewise polynomials. Each direction picks a coefficient array by the input's range and sums
 * coef[i] times value to the power i. Inputs below or above the covered range get a one-element
 * array, so the result is a fixed end value. The two methods mirror each other's end constants:
 * -50 °C pairs with -0.23555507 mV, and 1760 °C pairs with 18.60927 mV. One shared instance is
 * exposed through Instance.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Thermocouple Type S converter.
    /// </summary>
    internal sealed class TypeSThermocoupleValueConverter : ThermocoupleValueConverter
    {
        /// <summary>
        /// Created eagerly during type initialization, so Instance returns the same object on every
        /// call without any locking.
        /// </summary>
        private static readonly TypeSThermocoupleValueConverter m_instance = new TypeSThermocoupleValueConverter();

        /// <summary>
        /// Gets the one and only instance of this class.
        /// </summary>
        /// <returns>The one and only instance of this class.</returns>
        public static TypeSThermocoupleValueConverter Instance => m_instance;

        /// <summary>
        /// Converts temperature data into volatage data.
        /// </summary>
        /// <param name="value">The temperature data, in celsius.</param>
        /// <returns>The voltage data, in millivolts.</returns>
        internal override double TempToVoltage(double value)
        {
            double[] coef = null;
            double temperature = 0.0;

            if (value < -50.0)
            {
                // Below the lowest range, the output is held at -0.23555507 mV for any input, for
                // example -100 °C. VoltageToTemp maps that voltage back to -50 °C.
                coef = new double[]
                {
                    -0.23555507
                };
            }
            else if (IsWithinRange(value, -50, 1064.18))
            {
                // The else-if chain tests ranges in order, so a value on a shared boundary such as
                // 1064.18 goes to the first range whose IsWithinRange call accepts it. The zero
                // constant term makes 0 °C give exactly 0 mV.
                coef = new double[]
                {
                    0.0000000,
                    0.00540313308631,
                    0.0000125934289740,
                    -2.32477968689e-08,
                    3.22028823036e-11,
                    -3.31465196389e-14,
                    2.55744251786e-17,
                    -1.25068871393e-20,
                    2.71443176145e-24,
                };
            }
            else if (IsWithinRange(value, 1064.18, 1664.5))
            {
                coef = new double[]
                {
                    1.329004440850,
                    0.003345093113440,
                    0.000006548051928180,
                    -0.000000001648562592090,
                    0.000000000000012998960517400,
                };
            }
            else if (IsWithinRange(value, 1664.5, 1760))
            {
                coef = new double[]
                {
                    146.628232636,
                    -0.258430516752,
                    0.000163693574641,
                    -3.30439046987e-08,
                    -9.43223690612e-15,
                };
            }
            else
            {
                // Above the highest range, the output is held at 18.60927 mV, the same constant
                // that VoltageToTemp treats as its upper limit.
                coef = new double[]
                {
                    18.60927,
                };
            }

            // Evaluates the polynomial term by term. Math.Pow(value, 0) is 1 even when value is 0,
            // so coef[0] is added unchanged. The accumulator named temperature holds millivolts
            // here.
            for (int i = 0; i < coef.Length; i++)
            {
                temperature += coef[i] * Math.Pow(value, i);
            }

            return temperature;
        }         

        /// <summary>
        /// Converts voltage data into temperature data.
        /// </summary>
        /// <param name="value">The voltage data, in millivolts.</param>
        /// <returns>The temperature data, in celsius.</returns>
        internal override double VoltageToTemp(double value)
        {
            double[] coef = null;
            double temperature = 0.0;

            if (value < -0.23555507)
            {
                // Voltages below -0.23555507 mV are held at -50 °C, matching the lower constant in
                // TempToVoltage.
                coef = new double[]
                {
                    -50.0,
                };
            }
            else if (IsWithinRange(value, -0.23555507, 1.874))
            {
                // As in TempToVoltage, the zero constant term maps 0 mV to 0 °C, and a boundary
                // voltage goes to the first range in the chain that accepts it.
                coef = new double[]
                {
                    0.0000000,
                    184.94946,
                    -80.0504062,
                    102.23743,
                    -152.248592,
                    188.821343,
                    -159.085941,
                    82.302788,
                    -23.4181944,
                    2.7978626,
                };
            }
            else if (IsWithinRange(value, 1.874, 11.950))
            {
                coef = new double[]
                {
                    12.91507177,
                    146.6298863,
                    -15.34713402,
                    3.145945973,
                    -0.4163257839,
                    0.03187963771,
                    -0.0012916375,
                    0.00002183475087,
                    -0.0000001447379511,
                    0.0000000082112721250,
                };
            }
            else if (IsWithinRange(value, 11.950, 17.536))
            {
                coef = new double[]
                {
                    -80.87801117,
                    162.1573104,
                    -8.536869453,
                    0.4719686976,
                    -0.01441693666,
                    0.0002081618890,
                };
            }
            else if (IsWithinRange(value, 17.536, 18.60927))
            {
                coef = new double[]
                {
                    53338.75126,
                    -12358.92298,
                    1092.657613,
                    -42.65693686,
                    0.6247205420,
                };
            }
            else
            {
                // Voltages above the last range, 18.60927 mV, are held at 1760 °C.
                coef = new double[]
                {
                    1760.0,
                };
            }

            // Same power-series evaluation as in TempToVoltage, here producing degrees Celsius.
            for (int i = 0; i < coef.Length; i++)
            {
                temperature += coef[i] * Math.Pow(value, i);
            }

            return temperature;
        }
    }
}
