/*
 * Supplies the type B thermocouple singletons: an info object created lazily under a lock, and a
 * converter between temperature and thermocouple voltage. Each conversion picks a coefficient
 * array for the range its input falls in and sums coef[x] * input^x. Inputs beyond the outermost
 * ranges get a one-element array, which makes the result a constant.
 */
using VelleNix.Channels;
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for a type B thermocouple
    /// </summary>
    internal sealed class TypeBThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeBThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeBThermocoupleInfo Instance
        {
            // The outer null test skips the lock once the instance exists. The inner test, inside
            // the lock, stops two threads that both saw null from each creating one. The volatile
            // field makes the published reference visible to other threads.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeBThermocoupleInfo();

                return _instance;
            }
        }
    }

    /// <summary>
    /// Class to convert values from Type B Thermocouple temperature ranges to voltages and vice versa
    /// </summary>
    internal sealed class TypeBThermocoupleValueConverter : ThermocoupleValueConverter
    {
        // Internal member variables
        private static readonly TypeBThermocoupleValueConverter _instance = new TypeBThermocoupleValueConverter();

        /// <summary>
        /// The static readonly field is created by the type initializer, so no lock is needed here.
        /// </summary>
        public static TypeBThermocoupleValueConverter Instance
        {
            get
            {
                return _instance;
            }
        }

        // Internal methods for temperature-voltage conversion
        internal override double TempToVoltage(double temp)
        {
            // Ranges are tested in ascending order, so a temperature on a shared boundary such as
            // 630.615 goes to the first branch that IsWithinRange accepts.
            double[] coef = null;
            double voltage = 0.0;

            if (temp < -40.0) 		// Below -40
            {
                // The one-element array holds 0, so every temperature below -40 gives a voltage of
                // 0.
                coef = new double[1];
            }
            else if (IsWithinRange(temp, -40, 630.615)) 	// -40 to 630.615
            {
                coef = new double[] { 0,
                    -2.4650818346E-04,
                    5.9040421171E-06,
                    -1.3257931636E-09,
                    1.5668291901E-12,
                    -1.6944529240E-15,
                    6.2990347094E-19 };
            }
            else if (IsWithinRange(temp, 630.615, 1820))  // 630.615 - 1820
            {
                coef = new double[] { -3.8938168621e0,
                    2.857174747e-2,
                    -8.4885104785e-05,
                    1.5785280164e-07,
                    -1.6835344864e-10,
                    1.1109794013e-13,
                    -4.4515431033e-17,
                    9.8975640821e-21,
                    -9.3791330289e-25 };
            }
            else 	// Above 1820
            {
                // Above 1820 the voltage is held at 13.820279. VoltageToTemp uses that same value
                // as its upper limit and returns 1820 there.
                coef = new double[] { 1.3820279e01 };
            }

            // At x = 0 the term is the constant coef[0], since Math.Pow(temp, 0) is 1.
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

            // Below the first range the temperature is held at 50 rather than extrapolated.
            if (voltage < 2.278245E-03) // Below 2.278245 uV
            {
                coef = new double[] { 50.0 };
            }
            else if (IsWithinRange(voltage, 0.002278245, 0.033)) // 2.278245 uV to 33 uV
            {
                coef = new double[] { 4.2053564E+01,
                    4.576671903E+03,
                    -4.85472386E+05,
                    4.7024544E+07,
                    -2.448653e+09,
                    6.20779E+10,
                    -6.042660E+11 };
            }
            else if (IsWithinRange(voltage, 0.033, 0.291)) // 33 uV to 291 uV
            {
                // The inverse splits the voltage into four polynomial pieces, at 0.033, 0.291 and
                // 2.431, independently of the two temperature ranges.
                coef = new double[] { 5.58424234E+01,
                    1.63555365E+03,
                    -11158.9205E0,
                    6.92181305E+04,
                    -2.68525972E+05,
                    5.68190851e+05,
                    -4.98603071e+05 };
            }
            else if (IsWithinRange(voltage, 0.291, 2.431)) // 291 uV to 2431 uV
            {
                coef = new double[] { 9.84233210E+01,
                    6.99715000E+02,
                    -8.47653040E+02,
                    1.00526440E+03,
                    -8.33459520E+02,
                    4.55085420E+02,
                    -1.55230370E+02,
                    2.98867500E+01,
                    -2.47428600E+00 };
            }
            else if (IsWithinRange(voltage, 2.431, 13.820279)) // 2431 uV to 13.82 mV
            {
                coef = new double[] { 2.1315071E+02,
                    2.85105040E+02,
                    -5.27428870E+01,
                    9.91608040E+00,
                    -1.29653030E+00,
                    1.11958700E-01,
                    -6.0625199E-03,
                    1.8661696E-04,
                    -2.4878585E-06 };
            }
            else // Above 13.82 mV
            {
                // Voltages past 13.820279 return the fixed 1820 that TempToVoltage maps to that
                // voltage.
                coef = new double[] { 1.820000E03 };
            }

            for (int x = 0; x < coef.Length; x++)
            {
                temp += coef[x] * Math.Pow(voltage, x);
            }
            return temp;
        }
    }

}
