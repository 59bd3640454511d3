/*
 * Converts a pH value to a pH electrode voltage with the Nernst relation. The solution temperature
 * comes from the Temperature and TemperatureUnit properties or from call arguments. Instance
 * lazily creates the one shared object under double-checked locking.
 */
using VelleNix.Properties;
using System;
using System.Drawing;

namespace VelleNix.Units
{
    public sealed class pH : Unit, ITemp
    {
        private static volatile pH _instance;
        private static object _syncRoot = new Object();

        /// <summary>
        /// The temperature defaults to 0 °C, which is used whenever a conversion supplies no
        /// temperature argument.
        /// </summary>
        private pH()
            : base(UnitType.pH, UnitBase.pH, Strings.pH, Strings.pH, 1.0, 0.0, Color.FromArgb(93, 128, 172))
        {
            Temperature = 0.0;
            TemperatureUnit = TemperatureC.Instance;
        }

        public double Temperature { get; set; }
        
        public Temperature TemperatureUnit { get; set; }

        public static pH Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new pH();
                        }
                    }
                }
                return _instance;
            }
        }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type != UnitType.pHVoltage)
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
            }

            double temp = this.Temperature;
            Unit tempUnit = this.TemperatureUnit ?? TemperatureC.Instance;

            // Optional arguments are [0] a numeric temperature and [1] a Unit for it; a
            // non-numeric first entry is ignored.
            if (arguments.Length > 0)
            {
                if (arguments[0].IsNumeric())
                {
                    temp = Convert.ToDouble(arguments[0]);
                }
                if (arguments.Length > 1)
                {
                    if (arguments[1] is Unit)
                    {
                        tempUnit = (Unit)arguments[1];
                    }
                }
            }

            temp = Unit.ConvertLinear(temp, tempUnit, TemperatureC.Instance);
            // -2303·R/F, with R = 8.31451 and F = 96485.309, gives millivolts per pH unit per
            // kelvin. The result is rounded to 0.001 mV and converted from pHMillivolts to UnitTo.
            // Example: pH 4 at 25 °C gives -0.198458 × (4 − 7) × 298.15 ≈ 177.511 mV, while pH 7
            // gives 0 mV at any temperature.
            return Unit.ConvertLinear((Math.Round(-2303 * 8.31451 / (1.0 * 96485.309) * (value - 7) * (temp + 273.15) / 1E-3) * 1E-3), pHMillivolts.Instance, UnitTo);
        }
    }
}
