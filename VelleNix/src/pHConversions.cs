/*
 * Converts a pH electrode voltage into pH with Nernst temperature compensation. The abstract
 * pHVoltage base holds a temperature and its unit and overrides ConvertSpecial, and pHVolts and
 * pHMillivolts are its singletons with gains 1.0 and 1000. Temperature and TemperatureUnit must be
 * set before converting, since the Celsius value is derived from them. Because each unit is one
 * shared instance, those settings are seen by every caller.
 */
using System;

namespace VelleNix
{
    internal abstract class pHVoltage : Unit, ITemp
    {
        public double Temperature { get; set; }
        public Temperature TemperatureUnit { get; set; }

        protected pHVoltage(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.pHVoltage, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(227, 155, 63)) { }

        // convert special since device has limit
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            // Only pH is an allowed target; any other target raises an ArgumentException naming
            // it.
            if (UnitTo.Type != Unit.UnitType.pH)
                throw new ArgumentException(VelleNix.Resources.Translations.CannotConvert + " " + VelleNix.Resources.Translations.pHVolts + " to " + UnitTo.Description, "UnitTo");

            double ph = 0;

            // temp arg needs celsius
            double tempC = Unit.ConvertLinear(this.Temperature, this.TemperatureUnit, TemperatureC.Instance);

            // needs millivolts
            ph = Unit.ConvertLinear(value, this, pHMillivolts.Instance);

            // APHA4500 section H          
            //  Sensor compensated pH value ( Nernst equation to calculate pH with temperature compensation)
            //  slope coefficient of pH glass electrode

            double GasConst = 8.31451;
            double Faraday = 96485.309; // coulombs/mol            
            double n = 1; // Faraday equivalent
            // -2303 × 8.31451 / 96485.309 ≈ -0.19846 mV per kelvin; the 2303 combines a rounded ln
            // 10 with the volt-to-millivolt factor 1000.
            double slope = ((-(2303) * (GasConst)) / (n * Faraday));
            // Here ph still holds millivolts. It is divided by the slope at the absolute
            // temperature: at 25 °C that is -0.19846 × 298.15 ≈ -59.17 mV per pH, so 0 mV gives pH
            // 7 and +59.17 mV gives pH 6.
            ph = 7 + ph / (slope * (tempC + 273.15));

            // Results are held to the range -1 to 15 before rounding.
            if (ph > 15) ph = 15;
            if (ph < -1) ph = -1;

            //round to nearest 1/1000th
            ph = Math.Round(ph / .001) * .001;

            return ph;
        }
    }

    internal sealed class pHVolts : pHVoltage
    {
        private pHVolts() : base(Unit.UnitBase.pHVolts, "Volts", "V", 1.0) { }

        private static volatile pHVolts instance;
        private static object syncRoot = new System.Object();

        internal static pHVolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new pHVolts();
                    }
                }

                return instance;
            }
        }
    }

    internal sealed class pHMillivolts : pHVoltage
    {
        private pHMillivolts() : base(Unit.UnitBase.pHMillivolts, "Millivolts", "mV", 1000.0) { }

        private static volatile pHMillivolts instance;
        private static object syncRoot = new System.Object();

        internal static pHMillivolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new pHMillivolts();
                    }
                }

                return instance;
            }
        }
    }
}
