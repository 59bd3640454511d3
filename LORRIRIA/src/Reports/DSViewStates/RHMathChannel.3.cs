/*
 * Exposes relative humidity as a math channel derived from the humidity ratio.
 * ConvertFromHumidityRatio gets relative humidity from the calculator, multiplies it by 100, and
 * converts it when the display unit differs from the default. UpdateUnit keeps the view base unit
 * at the default and accepts only units that ValidateUnit allows; precision and resolution follow
 * the unit's rounding digits.
 */
using System;
using System.Runtime.Serialization;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class RHMathChannel : HumidityRatioMathChannel
    {
        private readonly Unit _defaultUnit = HumidityRH.Instance;

        public RHMathChannel()
        {
            Title = VelleNix.Properties.UnitsRes.RelativeHumidityDesc;
            ViewBaseUnit = _defaultUnit;
            Unit = _defaultUnit;
            // Runs after Unit is set, so the rounding digits come from the default unit and the
            // fallback of 2 is not used.
            UpdatePrecisionResolution();
        }

        protected RHMathChannel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override string Description
        {
            get { return MathChannelRes.RHChannelDesc; }
        }

        protected override void UpdatePrecisionResolution()
        {
            var precisionResolution = new ViewStateBase.PrecisionResolution(Unit?.RoundDigits ?? 2);
            Precision = precisionResolution.exk();
            Resolution = precisionResolution.dgr();
        }

        protected override bool ValidateUnit(Unit newUnit)
            => newUnit != null
                && (newUnit.Type == _defaultUnit.Type || _defaultUnit.ConversionTypes.Contains(newUnit.Type));

        /// <summary>
        /// The baseUnit argument is ignored. Returns true only when viewUnit is valid and differs
        /// from the current Unit, so a rejected or unchanged unit leaves Unit as it was.
        /// </summary>
        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            ViewBaseUnit = _defaultUnit;
            bool result = ValidateUnit(viewUnit) && viewUnit != Unit;

            if (result)
                Unit = viewUnit;

            return result;
        }

        protected override double ConvertFromHumidityRatio(double humidityRatio, double dryBulbTemperatureCelsius, double wetBulbTemperatureCelsius, double pressurePascals)
        {
            double value = _calc.GetRelHumFromHumRatio(dryBulbTemperatureCelsius, humidityRatio, pressurePascals) * 100;
            if (Unit != _defaultUnit)
                value = _defaultUnit.Convert(value, Unit, dryBulbTemperatureCelsius, TemperatureC.Instance);
            return value;
        }
    }
}
