/*
 * Supplies the type J thermocouple singletons: a lazily created info object and a converter
 * between temperature and thermocouple voltage. Each direction picks a coefficient array by range
 * and sums coef[x] * input^x. Below -210 and above 760 the voltage is fixed at -8.0953796 and
 * 42.918641. VoltageToTemp clamps to the same two limits and returns -210 and 760 beyond them.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Class for a type J thermocouple
    /// </summary>
    internal sealed class TypeJThermocoupleInfo : ThermocoupleInfo
    {
        // Internal member variables
        private static volatile TypeJThermocoupleInfo _instance = null;
        private static readonly object LockObject = new object();

        // Internal properties
        internal static TypeJThermocoupleInfo Instance
        {
            // A second null check inside the lock prevents a duplicate instance when two threads
            // pass the first check together.
            get
            {
                if (_instance == null)
                    lock (LockObject)
                        if (_instance == null)
                            _instance = new TypeJThermocoupleInfo();

                return _instance;
            }
        }
    }

    /// <summary>
    /// Class to convert values from Type J Thermocouple temperature ranges to voltages and vice versa
    /// </summary>
    internal sealed class TypeJThermocoupleValueConverter : ThermocoupleValueConverter
    {
        // Internal member variables
        private static readonly TypeJThermocoupleValueConverter _instance = new TypeJThermocoupleValueConverter();

        /// <summary>
        /// Created once by the static initializer and shared.
        /// </summary>
        public static TypeJThermocoupleValueConverter Instance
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

            // Temperatures below -210 return -8.0953796, the lower limit that VoltageToTemp maps
            // back to -210.
            if (temp < -210.0)
            {
                coef = new double[1] { -8.0953796E+00 };
            }
            else if (IsWithinRange(temp, -210.0, 760.0)) 	// -210 to 760
            {
                // For temp = 100 the terms sum to about 5.269. The constant term is 0, so temp = 0
                // gives 0.
                coef = new double[] { 0,
                    5.0381187815E-02,
                    3.0475836930E-05,
                    -8.5681065720E-08,
                    1.3228195295E-10,
                    -1.7052958337E-13,
                    2.0948090697E-16,
                    -1.2538395336E-19,
                    1.5631725697E-23 };
            }
            else 	// Above 760
            {
                // Held at 42.918641 above 760, matching VoltageToTemp's upper limit.
                coef = new double[] { 4.2918641000E+01 };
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

            if (voltage < -8.0953796E+00)
            {
                coef = new double[] { -210.000 };
            }
            else if (IsWithinRange(voltage, -8.0953796E+00, 0))
            {
                // Used for negative voltages down to -8.0953796. Its zero constant term agrees
                // with the next range at 0.
                coef = new double[] { 0.0000000000E+00,
                    1.9528268E+01,
                    -1.2286185E+00,
                    -1.0752178E+00,
                    -5.9086933E-01,
                    -1.7256713E-01,
                    -2.8131513E-02,
                    -2.396337E-03,
                    -8.3823321E-05 };
            }
            else if (IsWithinRange(voltage, 0, 42.918641))
            {
                // VoltageToTemp(5.269) sums to about 100, undoing the TempToVoltage example.
                coef = new double[] { 0.0000000000E+00,
                    1.978425E+01,
                    -2.001204E-01,
                    1.036969E-02,
                    -2.549687E-04,
                    3.585153E-06,
                    -5.344285E-08,
                    5.09989E-10 };
            }
            else // Above 42.918641 mV
            {
                // Beyond 42.918641 the result is held at 760.
                coef = new double[] { 7.6000000000E+02 };
            }

            for (int x = 0; x < coef.Length; x++)
            {
                temp += coef[x] * Math.Pow(voltage, x);
            }
            return temp;
        }
    }

}
