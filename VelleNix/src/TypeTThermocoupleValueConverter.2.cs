/*
 * Converts between temperature and voltage with piecewise polynomials. Each method picks a
 * coefficient array by the range its input falls in, then sums coefficient i times the input to
 * the power i. Inputs beyond the table get a one-element array, so the sum collapses to a fixed
 * clamp value. The clamp outputs of each method match the outer input bounds of the other (-270
 * and 400 against -6.257505 and 20.87197), so the two directions agree at their ends. One shared
 * instance is built eagerly and exposed through Instance.
 */
using System;

namespace VelleNix
{
    internal sealed class TypeTThermocoupleValueConverter : ThermocoupleValueConverter
    {
        #region Fields (1) 

        /// <summary>
        /// Built once by the static initializer, so Instance never returns null and needs no lock,
        /// unlike the lazy pattern used by the unit classes.
        /// </summary>
        private static readonly TypeTThermocoupleValueConverter instance = new TypeTThermocoupleValueConverter();

        #endregion Fields 

        #region Properties (1) 

        public static TypeTThermocoupleValueConverter Instance
        {
            get { return instance; }
        }

        #endregion Properties 

        /// <summary>
        /// Example: temp = 1 falls in the 0 to 400 range and sums to about 0.0387816; temp = -300
        /// takes the first branch and returns exactly -6.257505, because Math.Pow(temp, 0) is 1.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] arrCoefficients = null;
            double dVoltage = 0.0;
            // Anything not caught here or by the two ranges below, such as values above 400, ends
            // in the else branch.
            if (temp < -270.0)
            {
                // Will return min valid value
                arrCoefficients = new double[] { -6.257505 };
            }
            else if (IsWithinRange(temp, -270, 0))
            {
                // Degree-14 polynomial with a zero constant term, so temp = 0 gives 0; the 0 to
                // 400 polynomial also starts at 0, so whichever branch catches exactly 0 returns
                // the same voltage.
                arrCoefficients = new double[]{    0,
                                                0.038748106364,
                                                0.000044194434347,
                                                0.00000011844323105,
                                                0.000000020032973554,
                                                0.00000000090138019559,
                                                0.000000000022651156593,
                                                0.00000000000036071154205,
                                                0.0000000000000038493939883,
                                                0.000000000000000028213521925,
                                                0.00000000000000000014251594779,
                                                0.000000000000000000000048768662286,
                                                0.0000000000000000000000010795539270,
                                                0.0000000000000000000000000013945027062,
                                                0.000000000000000000000000000000079795153927};
            }
            else if (IsWithinRange(temp, 0, 400))
            {
                arrCoefficients = new double[]{    0,
                                                0.038748106364,
                                                0.00003329222788,
                                                0.00000020618243404,
                                               -0.0000000021882256846,
                                                0.000000000010996880928,
                                               -0.000000000000030815758772,
                                                0.00000000000000004547913529,
                                               -0.000000000000000000027512901673};
            }
            else
            {
                // Will return max valid value
                arrCoefficients = new double[] { 20.87197 };
            }

            // With a one-element clamp array only the constant term is added, whatever the input.
            for (int i = 0; i < arrCoefficients.Length; ++i)
            {
                dVoltage += arrCoefficients[i] * Math.Pow(temp, i);
            }

            return dVoltage;
        }

        /// <summary>
        /// Same scheme in the other direction. Example: volt = 1 uses the 0 to 20.87197 polynomial,
        /// 25.928 - 0.7602961 + 0.04637791 - 0.002165394 + 0.00006048144 - 0.0000007293422, which
        /// is about 25.212.
        /// </summary>
        internal override double VoltageToTemp(double volt)
        {
            double[] arrCoefficients = null;
            double dTemp = 0.0;
            // Below the lowest voltage TempToVoltage can return, the result is pinned at -270, its
            // lowest temperature.
            if (volt < -6.257505)
            {
                arrCoefficients = new double[] { -270 };
            }
            else if (IsWithinRange(volt, -6.257505, -6.248197490))
            {
                // Cubic with no first-order term; the zero keeps each coefficient's position equal
                // to its power of volt.
                arrCoefficients = new double[] { -311089.498713932, 
                                                        0, 
                                                 23933.5331720226,
                                                  2556.23085839337};
            }
            else if (IsWithinRange(volt, -6.248197490, -6.198375890))
            {
                arrCoefficients = new double[] { 5957042.82878389,
                                                 2881629.0375963,
                                                 464658.716945982,
                                                 24976.8267375689 };
            }
            else if (IsWithinRange(volt, -6.248197490, -5.995715810))
            {
                // This range shares its lower bound with the previous one, which is tested first,
                // so only volts above -6.198375890 up to -5.995715810 reach it.
                arrCoefficients = new double[] { 143782.501770848,
                                                 71753.3246452698,
                                                 11932.595415629,
                                                 662.339593866358 };
            }
            else if (IsWithinRange(volt, -5.995715810, -5.602960700))
            {
                arrCoefficients = new double[] { 6303.28458356438,
                                                 3408.32712531878,
                                                 606.629327288527,
                                                 36.6728749186315 };
            }
            else if (IsWithinRange(volt, -5.602960700, 0))
            {
                // Degree-7 polynomial with a zero constant term, so volt = 0 maps to 0 whichever
                // of this or the next branch receives it.
                arrCoefficients = new double[]{         0,
                                                25.949192,
                                                -0.21316967,
                                                0.79018692,
                                                0.42527777,
                                                0.13304473,
                                                0.020241446,
                                                0.0012668171};
            }
            else if (IsWithinRange(volt, 0, 20.87197))
            {
                arrCoefficients = new double[]{         0,
                                                    25.928,
                                                    -0.7602961,
                                                    0.04637791,
                                                    -0.002165394,
                                                    0.00006048144,
                                                    -0.0000007293422};
            }
            else
            {
                // Volts above 20.87197, the highest value TempToVoltage returns, and any value no
                // branch accepts, clamp to 400.
                arrCoefficients = new double[] { 400 };
            }

            // Term i is coefficient i times volt to the power i, summed from the constant term
            // upward.
            for (int i = 0; i < arrCoefficients.Length; ++i)
            {
                dTemp += arrCoefficients[i] * Math.Pow(volt, i);
            }

            return dTemp;
        }
    }
}
