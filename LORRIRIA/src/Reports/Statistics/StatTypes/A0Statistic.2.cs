/*
 * Supplies the A0 statistic's name and description resource keys and a Clone that copies the four
 * sterilization settings kept by SterilizationStatistic into a new instance.
 */
using LORRIRIA.Reports.DSViewStates;
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class A0Statistic : SterilizationStatistic
    {
        protected override string NameResource
        {
            get
            {
                return "A0Statistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "A0Statistic_Desc";
            }
        }

        public override object Clone()
        {
            A0Statistic newStat = new A0Statistic();

            newStat.Tmin = this.Tmin;
            newStat.Tref = this.Tref;
            newStat.Z = this.Z;
            newStat.trefSeconds = this.trefSeconds;
            // Runs after every setting is copied so that the copy's dependent state reflects all
            // four values.
            newStat.OnCalculationChanged();

            return newStat;
        }
    }
}
