/*
 * Converts pH readings into pH-voltage units using the temperature-dependent electrode slope. The
 * single pH instance holds a Temperature and TemperatureUnit shared by every caller.
 * ConvertSpecial lets per-call arguments override them, computes millivolts and hands the result
 * to the target voltage unit.
 */
using System;
using System.Drawing;

namespace VelleNix.Units
{
    public sealed class pH : Unit, ITemp
    {
        private static volatile pH instance;
        private static readonly object syncRoot = new object();

        private pH()
            : base(UnitType.pH, UnitBase.pH, StringTable.Get(-1943390203), StringTable.Get(-1943390203), 1d, 0d, Color.FromArgb(93, 128, 172))
        {
            // With a default of 0 °C, an unset temperature uses 273.15 K, which gives a slope near
            // -54.2 mV per pH.
            Temperature = 0d;
            TemperatureUnit = TemperatureC.Instance;
        }

        public double Temperature { get; set; }

        public Temperature TemperatureUnit { get; set; }

        public static pH Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new pH();
                        }
                    }
                }
                return instance;
            }
        }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type != UnitType.pHVoltage)
            {
                throw new ArgumentException(string.Format(VelleNix.Properties.ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description), StringTable.Get(-1943339699));
            }

            double temperature = Temperature;
            Unit temperatureUnit = TemperatureUnit ?? TemperatureC.Instance;
            // A numeric first argument replaces the temperature, and a Unit second argument
            // replaces its unit; values of other kinds are ignored.
            if (arguments.Length != 0)
            {
                if (Extensions.IsNumeric(arguments[0]))
                {
                    temperature = System.Convert.ToDouble(arguments[0]);
                }
                if (arguments.Length > 1 && arguments[1] is Unit)
                {
                    temperatureUnit = (Unit)arguments[1];
                }
            }

            temperature = ConvertLinear(temperature, temperatureUnit, TemperatureC.Instance);
            // The constant -2303·R/F is about -0.19842 mV per kelvin per pH. For pH 4 at 25 °C,
            // (4−7)·(−0.19842)·298.15 ≈ 177.47 mV, rounded to the nearest 0.001.
            double millivolts = Math.Round(-2303d * 8.31451 / (1d * 96485.309) * (value - 7d) * (temperature + 273.15) / 0.001) * 0.001;
            return ConvertLinear(millivolts, pHMillivolts.Instance, UnitTo);
        }
    }
}
