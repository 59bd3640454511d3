/*
 * Defines a sterilization statistic whose constructor presets Tmin 65, Tref 80, Z 10 and
 * trefSeconds 600 for the inherited calculation. Clone copies those four parameters to a fresh
 * instance and then calls OnCalculationChanged on it.
 */
using System;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class A0Statistic : SterilizationStatistic
    {
        public A0Statistic()
        {
            Tmin = 65;
            Tref = 80;
            Z = 10;
            trefSeconds = 600;
        }

        protected override string NameResource => gb.A(1023794262);
        protected override string DescriptionResource => gb.A(1023799174);

        public override object Clone()
        {
            var clone = new A0Statistic();
            clone.Tmin = Tmin;
            clone.Tref = Tref;
            clone.Z = Z;
            clone.trefSeconds = trefSeconds;

            clone.OnCalculationChanged();

            return clone;
        }
    }
}
