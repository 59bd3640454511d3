/*
 * Converts a resistance thermometer reading in ohms to a temperature. ConvertSpecial turns ohms
 * into Celsius with ToTemp at a 0.01 resolution, then converts that Celsius value linearly to the
 * requested temperature unit. ToTemp solves the Callendar-Van Dusen relation for a 100 Ω element:
 * in closed form at or above 100 Ω, and by Newton's method below it.
 */
using System;

namespace VelleNix
{
    internal sealed class TempOhms : Unit
    {
        private TempOhms() : base(Unit.UnitType.TemperatureResistance, Unit.UnitBase.TemperatureOhms, "Ohms", "Ω", 1.0, 0, System.Drawing.Color.FromArgb(168, 62, 81))
        {
            // Registers temperature as a type this unit may convert to.
            this.ConversionTypes.Add(Unit.UnitType.Temperature);
        }

        private static volatile TempOhms instance;
        private static object syncRoot = new System.Object();

        internal static TempOhms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TempOhms();
                    }
                }

                return instance;
            }
        }

        // convert special since device has limit
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            if (UnitTo.Type != Unit.UnitType.Temperature)
                throw new ArgumentException(VelleNix.Resources.Translations.CannotConvert + " " + VelleNix.Resources.Translations.OhmsTemperature + " to " + UnitTo.Description, "UnitTo");

            // http://en.wikipedia.org/wiki/Resistance_thermometer 
            double celsius = ToTemp(value, 0.01);

            return Unit.ConvertLinear(celsius, TemperatureC.Instance, UnitTo);
        }

        /// <summary>
        /// Resistance temperature detector using Callendar-Van Dusen equation
        /// http://en.wikipedia.org/wiki/Resistance_thermometer
        /// </summary>
        /// <param name="RTDResistance">Resistance (ohms)</param>
        /// <param name="resolution">Resolution to round temperature value</param>
        /// <returns>Temperature (C)</returns>
        internal static double ToTemp(double RTDResistance, double resolution)
        {
            double R0 = 100.0; //base resistance, commonly 100.0
            double b = 0.00390830439945;
            double c = -0.000000577543995;
            double d, r;
            double fx, dfx, x1, x2;
            double[] aX = new double[20];
            double celsius = 0;

            // Below 100 Ω the temperature is below 0 °C, where the relation gains a cubic term and
            // has no closed form; at exactly 100 Ω the quadratic branch gives 0 °C.
            if (RTDResistance < R0)
            {
                // use Newton's method
                x2 = (RTDResistance / R0) - 1;
                x1 = b + (R0 * c);
                // Linear first guess from R/R0 - 1 over the 0 °C slope b + 100c; for example, 80 Ω
                // gives -0.2 / 0.0038508 ≈ -51.9 °C.
                aX[0] = x2 / x1;

                d = -0.000000000004183;

                double temp;
                // At most 11 Newton steps, so aX[i + 1] never passes index 11 of the 20 slots; the
                // loop stops early once a step changes the estimate by under 0.0001 °C, and
                // celsius keeps the last estimate either way.
                for (int i = 0; i < 11; ++i)
                {
                    temp = b * aX[i];
                    x1 = c * Math.Pow(aX[i], 2);
                    x2 = d * Math.Pow(aX[i], 3);
                    fx = 1 + temp + x1 + (x2 * (aX[i] - R0)) - (RTDResistance / R0);

                    temp = 2 * c * aX[i];
                    x1 = (3 * 100) * d * Math.Pow(aX[i], 2);
                    x2 = 4 * d * Math.Pow(aX[i], 3);
                    dfx = b + temp - x1 + x2;

                    aX[i + 1] = aX[i] - fx / dfx;
                    celsius = aX[i + 1];

                    r = Math.Abs(aX[i] - aX[i + 1]);
                    if (r < 0.0001)
                    {
                        break;
                    }
                }
            }
            else
            {
                //using quadratic formula (Callender-Van dusen equation) for temperature above 0C
                r = (Math.Pow(b, 2) - 4 * c * (1 - (RTDResistance / R0)));
                // Above about 761 Ω the discriminant turns negative; clamping it to 0 makes every
                // such input return -b / (2c), about 3384 °C, instead of NaN.
                if (r < 0) r = 0;
                fx = Math.Sqrt(r) - b;
                dfx = 2 * c;
                celsius = fx / dfx;
            }

            // A positive resolution rounds to its nearest multiple, so 23.456 at 0.01 gives 23.46;
            // otherwise three decimals are kept. Math.Round here rounds exact halves to even.
            if (resolution > 0)
                celsius = Math.Round(celsius / resolution, 0) * resolution;
            else
                celsius = Math.Round(celsius, 3);

            return celsius;
        }
    }
}
