/*
 * Computes a mean kinetic temperature from one channel's readings as a graph line value. The
 * activation energy and gas constant can be changed; each change triggers a recalculation, and
 * both are kept through binary serialization alongside the base line's state. The line can be
 * shown only when the channel's unit is a temperature.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix.Units;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class MeanKineticTemperatureValueLine : SingleChannelCalculatedValueLine
    {
        private double _ActivationEnergy = 83144.72;
        private double _GasConstant = 8.314472;

        public override string Name { get { return StatisticsRes.MeanKineticTemperatureName; } }
        public override string Description { get { return StatisticsRes.MeanKineticTemperatureDesc; } }

        protected override string DefaultDisplayLabel { get { return LineManagementRes.MeanKineticTemperatureDefaultLabel; } }

        public double ActivationEnergy
        {
            get { return _ActivationEnergy; }
            set
            {
                // An equal value returns early, so no change notification or recalculation fires.
                if (value == _ActivationEnergy) return;
                _ActivationEnergy = value;
                OnPropertyChanged(StringResolver.GetString(1311437157));
                OnCalculationChanged();
            }
        }

        public double GasConstant
        {
            get { return _GasConstant; }
            set
            {
                if (value == _GasConstant) return;
                _GasConstant = value;
                OnPropertyChanged(StringResolver.GetString(1311436580));
                OnCalculationChanged();
            }
        }

        public MeanKineticTemperatureValueLine() { }

        private MeanKineticTemperatureValueLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // These keys are the same resolved keys that GetObjectData writes. Assigning through
            // the properties also raises their change events.
            ActivationEnergy = info.GetDouble(StringResolver.GetString(1311437157));
            GasConstant = info.GetDouble(StringResolver.GetString(1311436580));
        }

        protected override double GetCalculatedValue()
        {
            var view = Channel.View;
            // A channel whose unit is not a temperature yields NaN instead of a value.
            if (view.Unit.Type != UnitType.Temperature) return double.NaN;

            var mkt = 0.0;
            foreach (var val in view.Values.Select(a => a.Value))
            {
                // Each reading is converted to kelvin, because the exponential term needs absolute
                // temperature.
                var t = view.Unit.Convert(val, TemperatureK.Instance);
                mkt += Math.Exp(-ActivationEnergy / (GasConstant * t));
            }

            // The result is -(Ea/R) / ln(mean of exp(-Ea/(R*T))). With the defaults, Ea/R is
            // 10000. If every reading is 300 K, each term is exp(-33.33), the mean equals that
            // term, its log is -33.33, and the result is 300 K. With no readings the sum stays 0,
            // so the result is 0 K.
            if (mkt <= 0) mkt = 0;
            else mkt = -(ActivationEnergy / GasConstant) / Math.Log(mkt / view.Values.Count, Math.E);

            // The kelvin result is converted back into the channel's own unit.
            mkt = TemperatureK.Instance.Convert(mkt, view.Unit);
            return mkt;
        }

        protected override void UpdateCanBeVisible()
        {
            base.UpdateCanBeVisible();
            if (Channel == null) return;
            // Visibility also requires a temperature unit, matching the NaN guard in
            // GetCalculatedValue.
            CanBeVisible &= Channel.View.Unit.Type == UnitType.Temperature;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(StringResolver.GetString(1311437157), ActivationEnergy);
            info.AddValue(StringResolver.GetString(1311436580), GasConstant);
        }
    }
}
