/*
 * Sums the raw values of a rate or quantity dataset over the clipped range and returns the sum as
 * text. Rate values are first converted to their reference quantity unit, and the unit label can
 * be appended.
 */
using System;

using System.Linq;

using VelleNix.Units;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class SumStatistic : Statistic
    {
        protected override string NameResource => "SUM";

        protected override string DescriptionResource => "Summary of all the rate values within the range (i.e., area under the curve)";

        public override object GetResult(ClippedDatasetVM set,bool appendUnit)
        {
            //Verify that the unit is a rate unit
            if (set.ViewState.ViewBaseUnit.Base != UnitBase.Rate && set.ViewState.ViewBaseUnit.Base != UnitBase.Quantity) return "N/A";
            if (set.Values.Count == 0) return "N/A";

            // Values are added as they stand, with no weighting by the time between samples.
            var selected = set.Values.Select(a=>a.Value);

            Unit quantityUnit;

            // For rate units, both each value and the appended label use RateReferenceUnit;
            // quantity units are used unchanged.
            if (set.ViewState.Unit is RateUnit)
            {
                quantityUnit = (set.ViewState.Unit as RateUnit).RateReferenceUnit;

                selected = selected.Select(a => set.ViewState.Unit.Convert(a,quantityUnit));
            }
            else
            {
                quantityUnit = set.ViewState.Unit;
            }

            var sumValue = selected.Sum().ToString();


            if (appendUnit)
            {
                sumValue += " " + quantityUnit.Label;
            }
            
            return sumValue;
        }
    }
}
