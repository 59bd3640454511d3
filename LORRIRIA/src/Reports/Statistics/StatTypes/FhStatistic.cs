/*
 * A sterilization statistic presetting Tmin 100, Tref 170 and Z 20, leaving trefSeconds as the
 * base sets it. Clone copies all four and calls OnCalculationChanged on the copy.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class FhStatistic : SterilizationStatistic
    {
        public FhStatistic()
        {
            Tmin = 100;
            Tref = 170;
            Z = 20;
        }

        protected override string NameResource => gb.A(1023795964);
        protected override string DescriptionResource => gb.A(1023799174);

        public override object Clone()
        {
            var clone = new FhStatistic();
            clone.Tmin = Tmin;
            clone.Tref = Tref;
            clone.Z = Z;
            clone.trefSeconds = trefSeconds;

            clone.OnCalculationChanged();

            return clone;
        }
    }
}
