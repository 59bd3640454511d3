/*
 * Relative humidity in percent, computed from a humidity ratio and the dry-bulb temperature and
 * pressure handed in by the base class, then converted to whatever unit the channel shows. The
 * fixed default unit is relative humidity; it anchors the view base unit, the allowed unit types
 * and the point where conversion starts.
 */
using VelleNix;
using VelleNix.Units;
using System;
using System.Linq;
using System.Text;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class RHMathChannel : HumidityRatioMathChannel
    {
        /// <summary>
        /// Field initializers run in every constructor, so the deserialization constructor also
        /// gets this value.
        /// </summary>
        private readonly Unit _defaultUnit = HumidityRH.Instance;

        public RHMathChannel() : base()
        {
            this.Title = VelleNix.Properties.UnitsRes.RelativeHumidityDesc;
            // The view base unit and the shown unit both start as relative humidity, and precision
            // is derived from that unit.
            this.ViewBaseUnit = this.Unit = _defaultUnit;
            this.UpdatePrecisionResolution();
        }

        protected RHMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public override string Description
        {
            get { return LORRIRIA.Properties.MathChannelRes.RHChannelDesc; }
        }

        protected override void UpdatePrecisionResolution()
        {
            // Digits come from the current unit's RoundDigits, or 2 when no unit is set.
            var prec = new PrecisionResolution((this.Unit != null) ? this.Unit.RoundDigits : 2);
            this.Precision = prec.Precision;
            this.Resolution = prec.Resolution;
        }

        /// <summary>
        /// Accepts the default unit's own type or any type it lists as convertible; null is
        /// rejected.
        /// </summary>
        protected override bool ValidateUnit(Unit newUnit)
        {
            if (newUnit != null)
            {
                if (newUnit.Type == _defaultUnit.Type)
                {
                    return true;
                }
                else
                {
                    return _defaultUnit.ConversionTypes.Contains(newUnit.Type);
                }
            }
            return false;
        }

        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            // The view base is pinned to relative humidity whatever baseUnit is passed.
            this.ViewBaseUnit = _defaultUnit;

            // The unit changes, and true is returned, only for a valid unit that differs from the
            // current one.
            var changed = (this.ValidateUnit(viewUnit)) && (viewUnit != this.Unit);
            if (changed)
            {
                this.Unit = viewUnit;
            }
            return changed;
        }

        protected override double ConvertFromHumidityRatio(double humidityRatio, double dryBulbTemperatureCelsius, double wetBulbTemperatureCelsius, double pressurePascals)
        {
            // The calculator's result is multiplied by 100 to give the default unit's value.
            double value = (_calc.GetRelHumFromHumRatio(dryBulbTemperatureCelsius, humidityRatio, pressurePascals)) * 100;
            if (this.Unit != this._defaultUnit)
            {
                // Conversion out of relative humidity gets the dry-bulb temperature in Celsius as
                // extra input.
                value = this._defaultUnit.Convert(value, this.Unit,
                    new object[] { dryBulbTemperatureCelsius, TemperatureC.Instance });
            }
            return value;
        }
    }
}
