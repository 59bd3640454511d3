/*
 * Supplies the type K thermocouple singletons and a converter from temperature to thermocouple
 * voltage. The voltage is a polynomial chosen by temperature range and summed as coef[x] * temp^x.
 * For 0 to 1370 an exponential term is added after the sum. Inputs below -270 or above 1370 return
 * fixed values.
 */
using VelleNix.Channels;
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for a type K thermocouple
    /// </summary>
    internal sealed class TypeKThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeKThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeKThermocoupleInfo Instance
        {
            // The same double-checked, volatile-backed lazy creation as the other thermocouple
            // info types.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeKThermocoupleInfo();

                return _instance;
            }
        }
    }

    /// <summary>
    /// Class to convert values from Type K Thermocouple temperature ranges to voltages and vice versa
    /// </summary>
    internal sealed class TypeKThermocoupleValueConverter : ThermocoupleValueConverter
    {
        // Internal member variables
        private static readonly TypeKThermocoupleValueConverter _instance = new TypeKThermocoupleValueConverter();

        public static TypeKThermocoupleValueConverter Instance
        {
            get
            {
                return _instance;
            }
        }

        // Internal methods for temperature-voltage conversion
        internal override double TempToVoltage(double temp)
        {
            double[] coef = null;
            // Stays null outside the 0 to 1370 range, and that decides whether the exponential
            // term is added.
            double[] coefForExp = null;
            double voltage = 0.0;

            if (temp < -270.0) 	// Below -270 		
            {
                coef = new double[1] { -6.457738E+00 };
            }
            else if (IsWithinRange(temp, -270.0, 0.0)) 	// -270 to 0
            {
                coef = new double[] { 0,
                    3.9450128025E-02,
                    2.3622373598E-05,
                    -3.2858906784E-07,
                    -4.9904828777E-09,
                    -6.7509059173E-11,
                    -5.7410327428E-13,
                    -3.1088872894E-15,
                    -1.0451609365E-17,
                    -1.9889266878E-20,
                    -1.6322697486E-23};
            }
            else if (IsWithinRange(temp, 0.0, 1370.0)) // 0 to 1370
            {
                coef = new double[] { -1.7600413686E-02,
                    3.8921204975E-02,
                    1.8558770032E-05,
                    -9.9457592874E-08,
                    3.1840945719E-10,
                    -5.6072844889E-13,
                    5.6075059059E-16,
                    -3.2020720003E-19,
                    9.7151147152E-23,
                    -1.2104721275E-26 };
                // Holds a, b and c of a * exp(b * (temp - c)^2). At temp = 0 this term is about
                // 0.0176. That cancels the polynomial's -0.0176 constant, so the voltage is about
                // 0.
                coefForExp = new double[] { 1.1859760E-01, -1.183432E-04, 1.26968600E+02 };
            }
            else 	// Above 1370
            {
                // Above 1370 the voltage stays at 54.818569.
                coef = new double[] { 5.4818569E+01 };
            }

            for (int x = 0; x < coef.Length; x++)
            {
                voltage += coef[x] * Math.Pow(temp, x);
            }

            if (coefForExp != null)
            {
                // Because b is negative, the term peaks at temp = c and fades away on both sides
                // of it.
                voltage += coefForExp[0] * Math.Exp(coefForExp[1] * (temp - coefForExp[2]) * (temp - coefForExp[2]));
            }

            return voltage;
        }
    }
}
