/*
 * Base for pH electrode voltage units. ConvertSpecial turns a voltage back into pH by inverting
 * the Nernst relation used by the pH unit. The temperature comes from the properties or from call
 * arguments. Subclasses supply their gain, and pH is added as a conversion type and is the only
 * target accepted.
 */
using VelleNix.Properties;
using System;
using System.Drawing;

namespace VelleNix.Units
{
    public abstract class pHVoltage : Unit, ITemp
    {
        protected pHVoltage(UnitBase unitBase, string descriptionResource, string labelResource, double gain)
            : base(UnitType.pHVoltage, unitBase, descriptionResource, labelResource, gain, 0.0, Color.FromArgb(227, 155, 63))
        {
            Temperature = 0.0;
            TemperatureUnit = TemperatureC.Instance;
            ConversionTypes.Add(UnitType.pH);
        }

        public double Temperature { get; set; }
        
        public Temperature TemperatureUnit { get; set; }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type != UnitType.pH)
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
            }

            double temp = this.Temperature;
            Unit tempUnit = this.TemperatureUnit ?? TemperatureC.Instance;

            // Arguments are read the same way as in pH: [0] a numeric temperature and [1] its
            // Unit.
            if (arguments.Length > 0)
            {
                if (arguments[0].IsNumeric())
                {
                    temp = System.Convert.ToDouble(arguments[0]);
                }
                if (arguments.Length > 1)
                {
                    if (arguments[1] is Unit)
                    {
                        tempUnit = (Unit)arguments[1];
                    }
                }
            }

            double pH = 0;
            temp = Unit.ConvertLinear(temp, tempUnit, TemperatureC.Instance);
            pH = Unit.ConvertLinear(value, this, pHMillivolts.Instance);
            double k = -2303 * 8.31451 / (1.0 * 96485.309);
            // Inverse of the pH conversion: 177.511 mV at 25 °C gives 7 + 177.511 / (−0.198458 ×
            // 298.15) ≈ 7 − 3.000 = 4.000.
            pH = 7 + (pH / (k * (temp + 273.15)));
            // The result is clamped to the range −1 to 15 before being rounded to three decimals.
            if (pH > 15.0)
            {
                pH = 15.0;
            }
            if (pH < -1.0)
            {
                pH = -1.0;
            }
            pH = Math.Round(pH / 1E-3) * 1E-3;
            return pH;
        }
    }
}
