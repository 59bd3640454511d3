/*
 * Specializes the sterilization statistic with its own default parameters, name, description and
 * unit label. It hides additional data and can copy itself.
 */
using System;
using System.Windows;
using LORRIRIA.Properties;
using static LORRIRIA.Reports.Statistics.StatTypes.PasteurizationStatistic;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class PasteurizationStatistic: SterilizationStatistic
    {
        public PasteurizationStatistic() : base()
        {
            // These are set after base() runs, so they replace any base defaults on each new
            // instance.
            Tmin = 50.0;
            Tref = 60.0;
            Z = 7.0;
        }

        public override bool CanDisplayAdditionalData => false;

        protected override string NameResource => StatisticsRes.PerformanceMetricName;

        protected override string DescriptionResource => StatisticsRes.PerformanceMetricDescription;

        protected override string UnitLabel => StatisticsRes.PasteurizationLabel;

        public override object Clone()
        {
            var ret = new PasteurizationStatistic();

            ret.Tmin = this.Tmin;
            ret.Tref = this.Tref;
            ret.Z = this.Z;
            ret.trefSeconds = this.trefSeconds;

            // Called once, after all four fields are copied, so whatever it recomputes sees the
            // complete set of values.
            ret.OnCalculationChanged();

            return ret;
        }
    }
}
