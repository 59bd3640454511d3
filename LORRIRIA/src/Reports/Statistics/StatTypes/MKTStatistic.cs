/*
 * Computes the mean kinetic temperature of the clip. Each reading is converted to kelvin, exp(-ΔH
 * / (R·T)) is averaged, and the result -(ΔH / R) / ln(average) is converted back to the view's
 * unit. ActivationEnergy and GasConstant supply ΔH and R and can both be changed.
 */
using System;
using System.Linq;
using VelleNix.Units;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class MKTStatistic : Statistic
    {
        private double _ActivationEnergy = 83144.72;
        private double _GasConstant = 8.314472;

        public MKTStatistic()
        {
        }

        public double ActivationEnergy
        {
            get => _ActivationEnergy;
            set
            {
                if (value == _ActivationEnergy)
                    return;

                _ActivationEnergy = value;
                OnPropertyChanged(gb.A(1023797462));
                OnCalculationChanged();
            }
        }

        public double GasConstant
        {
            get => _GasConstant;
            set
            {
                if (value == _GasConstant)
                    return;

                _GasConstant = value;
                OnPropertyChanged(gb.A(1023797911));
                OnCalculationChanged();
            }
        }

        protected override string NameResource => gb.A(1023798698);
        protected override string DescriptionResource => gb.A(1023797845);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Only temperature units can go through the kelvin conversion; any other unit returns
            // a resource string.
            if (set.ViewState.Unit.Type != UnitType.Temperature)
                return gb.A(1023682735);
            if (set.Values.Count == 0)
                return gb.A(1023688830);
            double valInK;
            var denom = 0.0;
            foreach (var itVal in set.Values)
            {
                valInK = set.ViewState.Unit.Convert(itVal.Value, TemperatureK.Instance);
                denom += Math.Exp(-ActivationEnergy / (GasConstant * valInK));
            }
            // A sum that is not positive is left at 0 and still passes through the
            // kelvin-to-view-unit conversion below.
            if (denom <= 0)
            {
                denom = 0;
            }
            else
            {
                // With the defaults, ΔH / R = 10000. For constant readings of 300 K the average is
                // exp(-33.33), its log is -33.33, and 10000 / 33.33 gives back 300 K.
                denom = -(ActivationEnergy / GasConstant) / Math.Log(denom / set.Values.Count, Math.E);
            }

            denom = TemperatureK.Instance.Convert(denom, set.ViewState.Unit);
            return FormatDouble(set.ViewState, denom, appendUnit);
        }
        public override object Clone()
        {
            var clone = new MKTStatistic();
            clone.ActivationEnergy = ActivationEnergy;
            clone.GasConstant = GasConstant;
            // The setters skip values equal to the defaults, so this explicit call is what raises
            // a calculation change on the clone.
            clone.OnCalculationChanged();

            return clone;
        }
    }
}
