/*
 * Base for pH-voltage units that convert back to pH by inverting the slope relation used by pH.
 * Each subclass supplies its own gain. The value is first brought to millivolts, then divided by
 * the temperature slope, clamped and rounded.
 */
using System;
using System.Drawing;

namespace VelleNix.Units
{
    public abstract class pHVoltage : Unit, ITemp
    {
        protected pHVoltage(UnitBase unitBase, string descriptionResource, string labelResource, double gain)
            : base(UnitType.pHVoltage, unitBase, descriptionResource, labelResource, gain, 0d, Color.FromArgb(227, 155, 63))
        {
            Temperature = 0d;
            TemperatureUnit = TemperatureC.Instance;
            ConversionTypes.Add(UnitType.pH);
        }

        public double Temperature { get; set; }

        public Temperature TemperatureUnit { get; set; }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type != UnitType.pH)
            {
                throw new ArgumentException(string.Format(VelleNix.Properties.ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description), StringTable.Get(-1943339690));
            }

            double temperature = Temperature;
            Unit temperatureUnit = TemperatureUnit ?? TemperatureC.Instance;
            if (arguments.Length != 0)
            {
                if (Extensions.IsNumeric(arguments[0]))
                {
                    temperature = Convert.ToDouble(arguments[0]);
                }
                if (arguments.Length > 1 && arguments[1] is Unit)
                {
                    temperatureUnit = (Unit)arguments[1];
                }
            }

            temperature = ConvertLinear(temperature, temperatureUnit, TemperatureC.Instance);
            // Normalising to millivolts first lets every subclass gain share the same slope
            // formula.
            double millivolts = ConvertLinear(value, this, pHMillivolts.Instance);
            double slope = -2303d * 8.31451 / (1d * 96485.309);
            // This inverts the pH formula: 177.47 mV at 25 °C gives 7 + 177.47 / (−59.158) =
            // 4.000.
            double result = 7d + millivolts / (slope * (temperature + 273.15));
            // Results are clamped to −1…15; for example, −1000 mV at 25 °C would give about 23.9
            // and is cut to 15.
            if (result > 15d)
            {
                result = 15d;
            }
            if (result < -1d)
            {
                result = -1d;
            }
            return Math.Round(result / 0.001) * 0.001;
        }
    }
}
