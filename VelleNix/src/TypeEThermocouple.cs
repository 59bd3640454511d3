/*
 * Supplies the type E thermocouple singletons: a lazily created info object and a converter
 * between temperature and thermocouple voltage. Both directions select coefficients by range and
 * sum coef[x] * input^x. The clamp values mirror each other: below -270 the voltage is fixed at
 * -9.834951 and above 980 at 74.868658. VoltageToTemp turns voltages beyond those same limits back
 * into -270 and 980.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for a type E thermocouple
    /// </summary>
    internal sealed class TypeEThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeEThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeEThermocoupleInfo Instance
        {
            // The inner null check, under the lock, keeps two racing threads from each building an
            // instance. The outer check avoids locking after the first call.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeEThermocoupleInfo();

                return _instance;
            }
        }
    }

    /// <summary>
    /// Class to convert values from Type E Thermocouple temperature ranges to voltages and vice versa
    /// </summary>
    internal sealed class TypeEThermocoupleValueConverter : ThermocoupleValueConverter
    {
        // Internal member variables
        private static readonly TypeEThermocoupleValueConverter _instance = new TypeEThermocoupleValueConverter();

        /// <summary>
        /// Created eagerly by the static initializer, so reads need no lock.
        /// </summary>
        public static TypeEThermocoupleValueConverter Instance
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

            // The single coefficient is a constant, so every input colder than -270 returns
            // -9.834951.
            if (temp < -270.0)
            {
                coef = new double[1] { -9.834951E+00 };
            }
            else if (IsWithinRange(temp, -270.0, 0.0)) // -270 to 0
            {
                // Both polynomials meeting at 0 have a zero constant term, so temp = 0 yields 0
                // whichever branch takes it.
                coef = new double[] { 0,
                    5.8665508708E-02,
                    4.5410977124E-05,
                    -7.7998048686E-07,
                    -2.5800160843E-08,
                    -5.9452583057E-10,
                    -9.3214058667E-12,
                    -1.0287605534E-13,
                    -8.0370123621E-16,
                    -4.3979497391E-18,
                    -1.6414776355E-20,
                    -3.9673619516E-23,
                    -5.5827328721E-26,
                    -3.4657842013E-29 };
            }
            else if (IsWithinRange(temp, 0.0, 980.0))  // 0 to 980
            {
                coef = new double[] { 0,
                    5.8665508710E-02,
                    4.5032275582E-05,
                    2.8908407212E-08,
                    -3.3056896652E-10,
                    6.5024403270E-13,
                    -1.9197495504E-16,
                    -1.2536600497E-18,
                    2.1489217569E-21,
                    -1.4388041782E-24,
                    3.5960899481E-28 };
            }
            else 	// Above 980
            {
                coef = new double[] { 7.4868658E+01 };
            }

            // Each power is computed separately with Math.Pow, and x = 0 contributes coef[0]
            // alone.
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

            if (voltage < -9.834951E+00)
            {
                coef = new double[] { -270.000 };
            }
            else if (IsWithinRange(voltage, -9.834951E+00, -9.8211726E+00))
            {
                // This is the first of four cubic pieces covering -9.834951 to -8.82458105. Each
                // piece has four coefficients, and this one has no linear term.
                coef = new double[] { -3.42946035200965E+05,
                    0.0000000000E+00,
                    1.06794631934293E+04,
                    7.25648979335488E+02 };
            }
            else if (IsWithinRange(voltage, -9.8211726E+00, -9.74575889E+00))
            {
                coef = new double[] { 7.3272407590134E+06,
                    2.25393157158185E+06,
                    2.3111524365754E+05,
                    7.89985459526463E+03 };
            }
            else if (IsWithinRange(voltage, -9.74575889E+00, -9.43829239E+00))
            {
                coef = new double[] { 1.52021730091034E+05,
                    4.8231403855091E+04,
                    5.09959967746323E+03,
                    1.79962197720805E+02 };
            }
            else if (IsWithinRange(voltage, -9.43829239E+00, -8.82458105E+00))
            {
                coef = new double[] { 7.59599885438257E+03,
                    2.60743441627038E+03,
                    2.95187463714898E+02,
                    1.13121123553266E+01 };
            }
            else if (IsWithinRange(voltage, -8.82458105E+00, 0.0000000000E+00))
            {
                // As in TempToVoltage, the polynomials on either side of 0 have zero constant
                // terms, so a voltage of 0 gives a temperature of 0.
                coef = new double[] { 0.0000000000E+00,
                    1.6977288000E+01,
                    -4.3514970000E-01,
                    -1.5859697000E-01,
                    -9.2502871000E-02,
                    -2.6084314000E-02,
                    -4.1360199000E-03,
                    -3.4034030000E-04,
                    -1.1564890000E-05 };
            }
            else if (IsWithinRange(voltage, 0.0000000000E+00, 7.4868658000E+01))
            {
                // Covers 0 up to 74.868658, the voltage TempToVoltage returns above 980.
                coef = new double[] { 0.0000000000E+00,
                    1.7057035000E+01,
                    -2.3301759000E-01,
                    6.5435585000E-03,
                    -7.3562749000E-05,
                    -1.7896001000E-06,
                    8.4036165000E-08,
                    -1.3735879000E-09,
                    1.0629823000E-11,
                    -3.2447087000E-14 };
            }
            else // Above 7.4868658000e+01 mV
            {
                // Voltages above 74.868658 are held at 980.
                coef = new double[] { 9.8000000000E+02 };
            }

            for (int x = 0; x < coef.Length; x++)
            {
                temp += coef[x] * Math.Pow(voltage, x);
            }
            return temp;
        }
    }
}
