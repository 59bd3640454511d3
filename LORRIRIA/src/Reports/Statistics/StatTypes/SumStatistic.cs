/*
 * Sums the clipped dataset's values as a localized report statistic and returns the total as text,
 * optionally followed by a unit label. Unsuitable units or an empty dataset produce a short status
 * string instead of a number.
 */
using VelleNix.Units;
using LORRIRIA.Helper_Classes;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class SumStatistic : Statistic
    {
        #region Resource Strings
        protected override string NameResource
        {
            get
            {
                return @"Reports_Sum_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return @"Reports_Sum_Description";
            }
        }
        #endregion

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Only datasets whose view base unit is a temperature type or has a pulses base are
            // summed. Anything else yields "Incompatible".
            if (!(set.ViewState.ViewBaseUnit.Type == UnitType.Temperature
                || set.ViewState.ViewBaseUnit.Base == UnitBase.Pulses))
            {
                return @"Incompatible";
            }

            if (set.Values.Count == 0)
            {
                return @"No Data";
            }

            var vals = set.Values.Select(a => a.Value);
            Unit quantityUnit;
            // Each sample in a rate unit is converted to the rate's reference quantity unit before
            // summing, so the appended label names the quantity rather than the rate.
            if (set.ViewState.Unit is RateUnit)
            {
                quantityUnit = (set.ViewState.Unit as RateUnit).RateReferenceUnit;
                vals = vals.Select(a => set.ViewState.Unit.Convert(a, quantityUnit));
            }
            else
            {
                quantityUnit = set.ViewState.Unit;
            }
            // For example, non-rate values 2, 3 and 5 give "10".
            var output = vals.Sum().ToString();
            if (appendUnit)
            {
                output += $" {quantityUnit.Label}";
            }

            return output;
        }
    }
}
