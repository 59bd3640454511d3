/*
 * A sterilization statistic presetting Tmin 100, Tref 250 and Z 46.4, leaving trefSeconds as the
 * base sets it. Clone copies all four and calls OnCalculationChanged on the copy.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class FdStatistic : SterilizationStatistic
    {
        public FdStatistic()
        {
            Tmin = 100;
            Tref = 250;
            Z = 46.4;
        }

        protected override string NameResource => gb.A(1023795099);
        protected override string DescriptionResource => gb.A(1023798222);

        public override object Clone()
        {
            var clone = new FdStatistic();
            clone.Tmin = Tmin;
            clone.Tref = Tref;
            clone.Z = Z;
            clone.trefSeconds = trefSeconds;

            clone.OnCalculationChanged();

            return clone;
        }
    }
}
