/*
 * Converts thermocouple temperatures in degrees Celsius to millivolts and back, and holds fixed
 * range data for several thermocouple types. Each Info class passes its type, lower and upper
 * temperature, a 0.0005 mV resolution and the Celsius unit to ThermocoupleInfo, and creates its
 * one instance under a lock on first access. Each ValueConverter is a single instance created when
 * its class is initialized, and overrides TempToVoltage and VoltageToTemp. Both directions test
 * the input against bands in order, pick that band's coefficient array Cn, and return the sum of
 * Cn[i] times the input to the power i. Inputs beyond the outer bands get a one-element array, so
 * the result is a fixed value, and the type K converter adds an exponential term in one band and
 * hands one voltage band to SolveTempToVoltage.
 */
namespace VelleNix
{
    using System;

    internal sealed class TypeBThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.B; resolution in millivolts.
        /// </summary>
        private TypeBThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.B, 60, 2040, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Volatile so a thread that reads a non-null reference outside the lock also sees a fully
        /// built object; syncObj is the lock object that guards creation.
        /// </summary>
        private static volatile TypeBThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeBThermocoupleInfo Instance
        {
            get
            {
                // The first null test skips the lock once the instance exists; the second test
                // inside the lock stops two threads that both saw null from each building an
                // instance.
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeBThermocoupleInfo();
                        }
                    }
                }

                // Every caller gets the same object after the first call, since instance is only
                // assigned inside the locked check.
                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeBThermocoupleValueConverter : ThermocoupleValueConverter
    {
        /// <summary>
        /// Built once when the class is initialized; the class declares no instance fields, so this
        /// one object is shared by all callers.
        /// </summary>
        private static readonly TypeBThermocoupleValueConverter _Instance = new TypeBThermocoupleValueConverter();

        public static TypeBThermocoupleValueConverter Instance => _Instance;

        /// <summary>
        /// Returns 0.0 below -40 because that band's only coefficient is 0.0, and returns 13.820279
        /// above 1820, the same constant that bounds the top band in VoltageToTemp.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] Cn = null;
            double result = 0.0;

            // The chain stops at the first match, so a temperature that passes two range checks at
            // a shared bound such as 630.615 uses the earlier band.
            if (temp < -40.0)
            {
                Cn = new double[] { 0.0 };
            }
            else if (IsWithinRange(temp, -40, 630.615))
            {
                Cn = new double[] { 0.0, -0.24650818346e-3, 0.59040421171e-5, -0.13257931636e-8, 0.15668291901e-11, -0.1694452924e-14, 0.62990347094e-18 };
            }
            else if (IsWithinRange(temp, 630.615, 1820))
            {
                // Unlike the lower band this one has a nonzero constant term (-3.8938168621), so
                // each band must keep its own full coefficient set.
                Cn = new double[] { -3.8938168621, 2.857174747e-2, -8.4885104785e-5, 1.5785280164e-7, -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 0.98975640821e-20, -0.93791330289e-24 };
            }
            else
            {
                Cn = new double[] { 13.820279 };
            }

            // Math.Pow(temp, 0) is 1, so Cn[0] is the constant term, and a one-element array
            // returns that constant for any temp.
            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(temp, i);
            }

            return result;
        }

        /// <summary>
        /// Voltages below 0.002278245 return 50 and voltages above 13.820279 return 1820; four
        /// polynomial bands cover the range between.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            double[] Cn = null;
            double result = 0.0;

            if (voltage < 0.002278245)
            {
                Cn = new double[] { 5.0E+1 };
            }
            else if (IsWithinRange(voltage, 0.002278245, 0.033))
            {
                Cn = new double[] { .42053564e2, .4576671903e4, -.485472386e6, .47024544e8, -.2448653e10, .620779e11, -.604266e12 };
            }
            else if (IsWithinRange(voltage, 0.033, 0.291))
            {
                Cn = new double[] { .558424234e2, .1635553650e4, -.111589205e5, .692181305e5, -.2685259720e6, .568190851e6, -.498603071e6 };
            }
            else if (IsWithinRange(voltage, 0.291, 2.431))
            {
                Cn = new double[] { .98423321e2, .6997150000e3, -.847653040e3, .1005264400e4, -.833459520e3, .455085420e3, -.155230370e3, .29886750e2, -.2474286e1 };
            }
            else if (IsWithinRange(voltage, 2.431, 13.820279))
            {
                Cn = new double[] { .213150710e3, .285105040e3, -.52742887e2, .99160804e1, -.129653030e1, .11195870, -.60625199e-2, .18661696e-3, -.24878585e-5 };
            }
            else
            {
                Cn = new double[] { 1.820E+3 };
            }

            // Same power-sum evaluation as TempToVoltage, with voltage as the variable.
            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }

    internal sealed class TypeEThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.E; resolution in millivolts.
        /// </summary>
        private TypeEThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.E, -200, 900, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as TypeBThermocoupleInfo, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeEThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeEThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeEThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeEThermocoupleValueConverter : ThermocoupleValueConverter
    {
        private static readonly TypeEThermocoupleValueConverter _Instance = new TypeEThermocoupleValueConverter();

        public static TypeEThermocoupleValueConverter Instance => _Instance;

        /// <summary>
        /// Returns -9.834951 below -270 and 74.868658 above 980; the same two constants are the
        /// outer bounds that VoltageToTemp tests.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] Cn = null;
            double result = 0.0;

            if (temp < -270.0)
            {
                Cn = new double[] { -9.834951 };
            }
            else if (IsWithinRange(temp, -270, 0))
            {
                // Both this band and the next have Cn[0] = 0, so TempToVoltage(0) returns 0
                // whichever band handles the shared bound.
                Cn = new double[] { 0.00, 0.58665508708e-1, 0.45410977124e-4, -0.77998048686e-6, -0.25800160843e-7, -0.59452583057e-9, -0.93214058667e-11, -0.10287605534e-12, -0.80370123621e-15, -0.43979497391e-17, -0.16414776355e-19, -0.39673619516e-22, -0.55827328721e-25, -0.34657842013e-28 };
            }
            else if (IsWithinRange(temp, 0, 980))
            {
                Cn = new double[] { 0.00, 0.5866550871e-1, 0.450322755820e-4, 0.289084072120e-7, -0.330568966520e-9, 0.650244032700e-12, -0.191974955040e-15, -0.125366004970e-17, 0.214892175690e-20, -0.14388041782e-23, 0.35960899481e-27 };
            }
            else
            {
                Cn = new double[] { 74.868658 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(temp, i);
            }

            return result;
        }

        /// <summary>
        /// Negative voltages use four narrow cubic bands near the low end and an eighth-order band
        /// up to 0; positive voltages use one ninth-order band.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            double[] Cn = null;
            double result = 0.0;

            if (voltage < -9.834951)
            {
                Cn = new double[] { -2.700E+02 };
            }
            else if (IsWithinRange(voltage, -9.834951, -9.8211726))
            {
                // Cn[1] is 0.0, so this cubic has no linear term; near -9.8 the large constants
                // and the squared and cubed terms have opposite signs and mostly cancel, so every
                // digit of these coefficients matters.
                Cn = new double[] { -.34294603520096530e6, 0.0, .10679463193429340e5, .72564897933548810e3 };
            }
            else if (IsWithinRange(voltage, -9.8211726, -9.74575889))
            {
                Cn = new double[] { .73272407590134e7, .2253931571581850e7, .2311152436575399e6, .78998545952646290e4 };
            }
            else if (IsWithinRange(voltage, -9.74575889, -9.43829239))
            {
                Cn = new double[] { .1520217300910345e6, .4823140385509099e5, .50995996774632280e4, .17996219772080480e3 };
            }
            else if (IsWithinRange(voltage, -9.43829239, -8.82458105))
            {
                Cn = new double[] { .7595998854382570e4, .26074344162703780e4, .2951874637148975e3, .11312112355326630e2 };
            }
            else if (IsWithinRange(voltage, -8.82458105, 0))
            {
                // At 0 both this band and the next return 0, since each has Cn[0] = 0 and
                // Math.Pow(0, i) is 0 for i of 1 or more.
                Cn = new double[] { 0.00, .169772880e2, -.4351497, -.15859697, -.92502871e-1, -.26084314e-1, -.41360199e-2, -.3403403e-3, -.1156489e-4 };
            }
            else if (IsWithinRange(voltage, 0, 74.868658))
            {
                Cn = new double[] { 0.00, .170570350e2, -.23301759, .65435585e-2, -.73562749e-4, -.17896001e-5, .84036165e-7, -.13735879e-8, .10629823e-10, -.32447087e-13 };
            }
            else
            {
                // Voltages above 74.868658, the clamp value of TempToVoltage, return 980.
                Cn = new double[] { 9.800E+02 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }

    internal sealed class TypeJThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.J; resolution in millivolts.
        /// </summary>
        private TypeJThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.J, -210, 1200, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as the other Info classes, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeJThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeJThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeJThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeJThermocoupleValueConverter : ThermocoupleValueConverter
    {
        private static readonly TypeJThermocoupleValueConverter _Instance = new TypeJThermocoupleValueConverter();

        public static TypeJThermocoupleValueConverter Instance => _Instance;

        /// <summary>
        /// A single eighth-order band covers -210 to 760; TempToVoltage(0) is 0 since Cn[0] is 0.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] Cn = null;
            double result = 0.0;

            // Below -210 returns -8.0953796 and above 760 returns 42.918641; VoltageToTemp uses
            // these two voltages as its outer bounds.
            if (temp < -210.0)
            {
                Cn = new double[] { -8.0953796 };
            }
            else if (IsWithinRange(temp, -210, 760))
            {
                Cn = new double[] { 0.00, .503811878150e-1, 0.304758369300e-4, -.856810657200e-7, 0.132281952950e-9, -.170529583370e-12, .209480906970e-15, -.125383953360e-18, 0.156317256970e-22 };
            }
            else
            {
                Cn = new double[] { 42.918641 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(temp, i);
            }

            return result;
        }

        /// <summary>
        /// Voltages below -8.0953796 return -210 and voltages above 42.918641 return 760, the same
        /// temperature limits as the single TempToVoltage band.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            double[] Cn = null;
            double result = 0.0;

            if (voltage < -8.0953796)
            {
                Cn = new double[] { -210 };
            }
            else if (IsWithinRange(voltage, -8.0953796, 0))
            {
                Cn = new double[] { 0.00, .1952826800e2, -.1228618500e1, -.10752178e1, -.59086933e0, -.17256713e0, -.28131513e-1, -.2396337e-2, -.83823321e-4 };
            }
            else if (IsWithinRange(voltage, 0, 42.918641))
            {
                // Seventh-order band for positive voltages; at 0 both this band and the negative
                // one give 0, because each constant term is 0.
                Cn = new double[] { 0.00, .1978425e2, -.2001204, .1036969e-1, -.2549687e-3, .3585153e-5, -.5344285e-7, .509989e-9 };
            }
            else
            {
                Cn = new double[] { 7.600E+02 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }

    internal sealed class TypeKThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.K; resolution in millivolts.
        /// </summary>
        private TypeKThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.K, -270, 1370, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as the other Info classes, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeKThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeKThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeKThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeKThermocoupleValueConverter : ThermocoupleValueConverter
    {
        private static readonly TypeKThermocoupleValueConverter _Instance = new TypeKThermocoupleValueConverter();

        public static TypeKThermocoupleValueConverter Instance => _Instance;

        /// <summary>
        /// Negative temperatures use a tenth-order polynomial alone; from 0 to 1370 a polynomial
        /// plus an exponential correction built from alph is used.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] Cn = null;
            // Left null outside the 0 to 1370 band, which is what limits the correction after the
            // loop to that band.
            double[] alph = null;
            double result = 0.0;

            if (temp < -270.0)
            {
                Cn = new double[] { -6.457738 };
            }
            else if (IsWithinRange(temp, -270, 0))
            {
                Cn = new double[] { 0.00, 0.394501280250e-1, 0.236223735980e-4, -0.328589067840e-6, -0.499048287770e-8, -0.675090591730e-10, -0.574103274280e-12, -0.310888728940e-14, -0.104516093650e-16, -0.198892668780e-19, -0.163226974860e-22 };
            }
            else if (IsWithinRange(temp, 0, 1370))
            {
                // Cn[0] is -0.017600413686, so at 0 this band alone is not 0; the alph term adds
                // 0.1185976 * exp(-0.00011834321 * 126.9686^2) = 0.1185976 * exp(-1.9078), about
                // 0.017604, bringing the sum back to about 0.
                Cn = new double[] { -.17600413686e-1, 0.389212049750e-1, 0.185587700320e-4, -.994575928740e-7, 0.318409457190e-9, -.560728448890e-12, .560750590590e-15, -.320207200030e-18, 0.971511471520e-22, -.121047212750e-25 };
                alph = new double[] { 0.118597600000e0, -.118343210000e-3, 0.126968600000e3 };
            }
            else
            {
                Cn = new double[] { 54.818569 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(temp, i);
            }

            // Adds a0 * exp(a1 * (temp - a2)^2); a1 is negative, so the term peaks at 0.1185976
            // when temp is 126.9686 and shrinks on either side.
            if (alph != null)
            {
                result += alph[0] * Math.Exp(alph[1] * (temp - alph[2]) * (temp - alph[2]));
            }

            return result;
        }

        /// <summary>
        /// ITS-90 inverse polynomials from -200 to 1370. Between -6.457738 and -5.891 mV
        /// (-270 to -200) no inverse polynomial exists, so TempToVoltage is solved there.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            // Voltages below -6.457738 return -270 and voltages above 54.818569 return 1370, the
            // outer values of TempToVoltage.
            double[] Cn = null;
            double result = 0.0;

            if (voltage < -6.457738)
            {
                Cn = new double[] { -2.700E+02 };
            }
            else if (IsWithinRange(voltage, -6.457738, -5.891))
            {
                // Returns straight away without the polynomial loop; SolveTempToVoltage is given
                // this voltage and the -270 to -200 temperature bounds.
                return SolveTempToVoltage(voltage, -270, -200);
            }
            else if (IsWithinRange(voltage, -5.891, 0))
            {
                Cn = new double[] { 0.00, 2.5173462E+01, -1.1662878E+00, -1.0833638E+00, -8.9773540E-01, -3.7342377E-01, -8.6632643E-02, -1.0450598E-02, -5.1920577E-04 };
            }
            else if (IsWithinRange(voltage, 0, 20.644))
            {
                Cn = new double[] { 0.00, 2.508355E+01, 7.860106E-02, -2.503131E-01, 8.315270E-02, -1.228034E-02, 9.804036E-04, -4.413030E-05, 1.057734E-06, -1.052755E-08 };
            }
            else if (IsWithinRange(voltage, 20.644, 54.818569))
            {
                // The top band has a nonzero constant term (-131.8058), unlike the two bands below
                // it.
                Cn = new double[] { -1.318058E+02, 4.830222E+01, -1.646031E+00, 5.464731E-02, -9.650715E-04, 8.802193E-06, -3.110810E-08 };
            }
            else
            {
                Cn = new double[] { 1.370E+03 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }

    internal sealed class TypeNThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.N; resolution in millivolts.
        /// </summary>
        private TypeNThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.N, -270, 1300, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as the other Info classes, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeNThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeNThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeNThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeRThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.R; resolution in millivolts.
        /// </summary>
        private TypeRThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.R, -50, 1800, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as the other Info classes, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeRThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeRThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeRThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

    internal sealed class TypeRThermocoupleValueConverter : ThermocoupleValueConverter
    {
        private static readonly TypeRThermocoupleValueConverter _Instance = new TypeRThermocoupleValueConverter();

        public static TypeRThermocoupleValueConverter Instance => _Instance;

        /// <summary>
        /// Three polynomial bands split at 1064.18 and 1664.5 cover -50 to 1760; below -50 returns
        /// -0.22646519 and above 1760 returns 21.002641.
        /// </summary>
        internal override double TempToVoltage(double temp)
        {
            double[] Cn = null;
            double result = 0.0;

            if (temp < -50.0)
            {
                Cn = new double[] { -0.226465190 };
            }
            else if (IsWithinRange(temp, -50, 1064.18))
            {
                // Ninth-order band with Cn[0] = 0, so TempToVoltage(0) is 0.
                Cn = new double[] { 0.00, 0.528961729765e-2, .139166589782e-4, -0.238855693017e-7, 0.356916001063e-10, -.462347666298e-13, .500777441034e-16, -.373105886191e-19, 0.157716482367e-22, -0.281038625251e-26 };
            }
            else if (IsWithinRange(temp, 1064.18, 1664.5))
            {
                Cn = new double[] { 0.295157925316e1, -.252061251332e-2, .159564501865e-4, -.764085947576e-8, 0.205305291024e-11, -.293359668173e-15 };
            }
            else if (IsWithinRange(temp, 1664.5, 1760))
            {
                Cn = new double[] { 0.152232118209e3, -.268819888545, .171280280471e-3, -.345895706453e-7, -.934633971046e-14 };
            }
            else
            {
                Cn = new double[] { 21.002641 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(temp, i);
            }

            return result;
        }

        /// <summary>
        /// Voltages below -0.22646519 return -50 and voltages above 21.002641 return 1760, matching
        /// the outer values of TempToVoltage; four bands cover the range between.
        /// </summary>
        internal override double VoltageToTemp(double voltage)
        {
            double[] Cn = null;
            double result = 0.0;

            if (voltage < -0.226465190)
            {
                Cn = new double[] { -50 };
            }
            else if (IsWithinRange(voltage, -0.226465190, 1.923))
            {
                // The lowest band is tenth order with Cn[0] = 0, so VoltageToTemp(0) is 0.
                Cn = new double[] { 0.00, 0.1889138e3, -.9383529e2, .13068619e3, -.2270358e3, 0.35145659e3, -0.389539e3, .28239471e3, -0.12607281e3, 0.31353611e2, -0.33187769e1 };
            }
            else if (IsWithinRange(voltage, 1.923, 13.228))
            {
                Cn = new double[] { 1.334584505e1, 1.472644573e2, -1.844024844e1, 0.4031129726e1, -.624942836, .6468412046e-1, -.4458750426e-2, .1994710149e-3, -.531340179e-5, .6481976217e-7 };
            }
            else if (IsWithinRange(voltage, 13.228, 19.739))
            {
                Cn = new double[] { -8.199599416e1, .1553962042e3, -0.8342197663e1, .4279433549, -.119157791e-1, .1492290091e-3 };
            }
            else if (IsWithinRange(voltage, 19.739, 21.002641))
            {
                Cn = new double[] { .3406177836e5, -.7023729171e4, 0.5582903813e3, -0.19523946350e2, .2560740231 };
            }
            else
            {
                Cn = new double[] { 1.760E+3 };
            }

            for (int i = 0; i < Cn.Length; i++)
            {
                result += Cn[i] * Math.Pow(voltage, i);
            }

            return result;
        }
    }

    /// <summary>
    /// Same limits and resolution as TypeRThermocoupleInfo; only the type passed to the base
    /// constructor differs.
    /// </summary>
    internal sealed class TypeSThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.S; resolution in millivolts.
        /// </summary>
        private TypeSThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.S, -50, 1800, 0.0005, Units.TemperatureC.Instance)
        {
        }

        #region Fields

        /// <summary>
        /// Same lazy creation pattern as the other Info classes, with its own instance and lock
        /// object.
        /// </summary>
        private static volatile TypeSThermocoupleInfo instance;
        private static object syncObj = new Object();

        #endregion

        #region Properties

        internal static TypeSThermocoupleInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObj)
                    {
                        if (instance == null)
                        {
                            instance = new TypeSThermocoupleInfo();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion
    }

}
