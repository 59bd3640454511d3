/*
 * A sterilization statistic presetting Tmin 100, Tref 121.11111111111 and Z 10; trefSeconds keeps
 * whatever the base sets. Clone copies all four and calls OnCalculationChanged on the copy.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class F0Statistic : SterilizationStatistic
    {
        public F0Statistic()
        {
            Tmin = 100;
            Tref = 121.11111111111;
            Z = 10;
        }

        protected override string NameResource => gb.A(1023795106);
        protected override string DescriptionResource => gb.A(1023799174);

        public override object Clone()
        {
            var clone = new F0Statistic();
            clone.Tmin = Tmin;
            clone.Tref = Tref;
            clone.Z = Z;
            clone.trefSeconds = trefSeconds;

            clone.OnCalculationChanged();

            return clone;
        }
    }
}
