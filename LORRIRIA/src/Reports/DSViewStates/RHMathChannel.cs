/*
 * Computes a relative-humidity math channel from a humidity ratio. The constructor fixes RH as the
 * default unit, and unit changes are accepted only for RH or its conversion types.
 * ConvertFromHumidityRatio scales the calculator result by 100 and converts it when another unit
 * is shown.
 */
using VelleNix.Units;
using LORRIRIA.Properties;
using System;
using System.Runtime.Serialization;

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
            Unit = HumidityRH.Instance;
            UpdatePrecisionResolution();
        }
        protected RHMathChannel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public override string Description => MathChannelRes.RHChannelDesc;
        protected override void UpdatePrecisionResolution()
        {
            // Digits come from the current unit's RoundDigits, and 2 is used when Unit is null.
            InitializePrecResHelper prec = new InitializePrecResHelper(Unit?.RoundDigits ?? 2);
            Precision = prec.Precision();
            Resolution = prec.Resolution();
        }
        protected override bool ValidateUnit(Unit newUnit)
        {
            // A null unit is rejected; otherwise the unit must share RH's type or be one of RH's
            // conversion types.
            return newUnit != null && (newUnit.Type == _defaultUnit.Type || _defaultUnit.ConversionTypes.Contains(newUnit.Type));
        }
        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            // ViewBaseUnit is reset to RH on every call and baseUnit is ignored; the method
            // returns true only for a valid unit that differs from the current one.
            ViewBaseUnit = _defaultUnit;
            bool hasChanged = ValidateUnit(viewUnit) && viewUnit != Unit;
            if (hasChanged)
                Unit = viewUnit;
            return hasChanged;
        }
        protected override double ConvertFromHumidityRatio(double humidityRatio, double dryBulbTemperatureCelsius, double wetBulbTemperatureCelsius, double pressurePascals)
        {
            // The calculator result is multiplied by 100, so 0.45 becomes 45 in the RH unit.
            double value = _calc.GetRelHumFromHumRatio(dryBulbTemperatureCelsius, humidityRatio, pressurePascals) * 100;
            if (Unit != _defaultUnit)
                value = _defaultUnit.Convert(value, Unit, dryBulbTemperatureCelsius, TemperatureC.Instance);
            return value;
        }
    }
}
