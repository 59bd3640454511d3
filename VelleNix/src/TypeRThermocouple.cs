/*
 * Supplies the type R thermocouple singletons: a lazily created info object and a converter
 * between temperature and thermocouple voltage. TempToVoltage uses three polynomial ranges between
 * -50 and 1760, and VoltageToTemp uses four of its own. Both sum coef[x] * input^x. Outside those
 * spans each direction returns a constant, and those constants mirror each other: -50 pairs with
 * -0.22646519 and 1760 with 21.002641.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for a type R thermocouple
    /// </summary>
    internal sealed class TypeRThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeRThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeRThermocoupleInfo Instance
        {
            // The lock with a second null check keeps concurrent first calls from creating two
            // instances.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeRThermocoupleInfo();

                return _instance;
            }
        }
    }

    /// <summary>
    /// Class to convert values from Type R Thermocouple temperature ranges to voltages and vice versa
    /// </summary>
    internal sealed class TypeRThermocoupleValueConverter : ThermocoupleValueConverter
    {
        // Internal member variables
        private static readonly TypeRThermocoupleValueConverter _instance = new TypeRThermocoupleValueConverter();

        /// <summary>
        /// Created by the static initializer, so every caller shares one converter.
        /// </summary>
        public static TypeRThermocoupleValueConverter Instance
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
            double voltage = 0.0;

            // Below -50 the voltage is fixed at -0.22646519, the lower limit of VoltageToTemp,
            // which maps it back to -50.
            if (temp < -50.0) 	// Below -50 		
            {
                coef = new double[1] { -2.2646519E-01 };
            }
            else if (IsWithinRange(temp, -50.0, 1064.180)) 	// -50 to 1064.18
            {
                // This range has no constant term, so 0 maps to 0. VoltageToTemp's first range
                // likewise returns 0 for a voltage of 0.
                coef = new double[] { 0,
                    5.28961729765E-03,
                    1.39166589782E-05,
                    -2.38855693017E-08,
                    3.56916001063E-11,
                    -4.62347666298E-14,
                    5.00777441034E-17,
                    -3.73105886191E-20,
                    1.57716482367E-23,
                    -2.81038625251E-27 };
            }
            else if (IsWithinRange(temp, 1064.180, 1664.500)) // 1064.18 - 1664.5
            {
                // Ranges are tested from low to high, so a boundary temperature such as 1064.18
                // goes to the first branch that IsWithinRange accepts.
                coef = new double[] { 2.95157925316,
                    -2.52061251332E-03,
                    1.59564501865E-05,
                    -7.64085947576E-09,
                    2.05305291024E-12,
                    -2.93359668173E-16 };
            }
            else if (IsWithinRange(temp, 1664.500, 1760.0))  // 1664.500 - 1760
            {
                coef = new double[] { 1.52232118209E+02,
                    -2.68819888545E-01,
                    1.71280280471E-04,
                    -3.45895706453E-08,
                    -9.34633971046E-15 };
            }
            else 	// Above 1760
            {
                // Above 1760 the voltage stays at 21.002641, VoltageToTemp's upper limit.
                coef = new double[] { 2.1002641E+01 };
            }

            for (int x = 0; x < coef.Length; x++)
            {
                voltage += coef[x] * Math.Pow(temp, x);
            }

            return voltage;
        }

        internal override double VoltageToTemp(double voltage)
        {
            double[] coef = null;
            double temp = 0.0;

            // The inverse pieces split at 1.923, 13.228 and 19.739, independently of the
            // temperature ranges above.
            if (voltage < -0.22646519) // Below -0.22646519
            {
                coef = new double[] { -50.0 };
            }
            else if (IsWithinRange(voltage, -0.22646519, 1.923)) // -0.22646519 to 1.923
            {
                coef = new double[] { 0.0000000000E+00,
                    1.8891380E+02,
                    -9.383529E+01,
                    1.3068619E+02,
                    -2.270358E+02,
                    3.5145659E+02,
                    -3.89539E+02,
                    2.8239471E+02,
                    -1.2607281E+02,
                    3.1353611E+01,
                    -3.3187769E+00 };
            }
            else if (IsWithinRange(voltage, 1.923, 13.228)) // 1.923 - 13.228
            {
                coef = new double[] { 1.3345845050E+01,
                    1.4726445730E+02,
                    -1.8440248440E+01,
                    4.0311297260E+00,
                    -6.2494283600E-01,
                    6.4684120460E-02,
                    -4.4587504260E-03,
                    1.9947101490E-04,
                    -5.3134017900E-06,
                    6.4819762170E-08 };
            }
            else if (IsWithinRange(voltage, 13.228, 19.739)) // 13.228 - 19.739
            {
                coef = new double[] { -8.199599416E+01,
                    1.553962042E+02,
                    -8.342197663E+00,
                    4.279433549E-01,
                    -1.191577910E-02,
                    1.492290091E-04 };
            }
            else if (IsWithinRange(voltage, 19.739, 21.002641)) // 19.739 to 21.002641
            {
                coef = new double[] { 3.406177836E+04,
                    -7.023729171E+03,
                    5.582903813E+02,
                    -1.952394635E+01,
                    2.560740231E-01 };
            }
            else // Above 21.002641
            {
                // Voltages past 21.002641 return 1760.
                coef = new double[] { 1.7600000E03 };
            }

            // Sums coef[x] * voltage^x, so a one-element array makes the result that constant.
            for (int x = 0; x < coef.Length; x++)
            {
                temp += coef[x] * Math.Pow(voltage, x);
            }
            return temp;
        }
    }
}
