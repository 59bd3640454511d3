/*
 * Computes the median of a dataset's values for reports. An empty set shows "--"; otherwise the
 * static Median result goes through Statistic.FormatDouble with the dataset's view state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class MedianStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.MedianName;
        protected override string DescriptionResource => StatisticsRes.MedianDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return "--";
            }

            return Statistic.FormatDouble(set.ViewState, Median(set.Values.Select(a => a.Value)), appendUnit);
        }

        public static double Median(IEnumerable<double> values)
        {
            // Integer division gives the middle index: for four values halfIndex is 2, and for
            // three it is 1.
            var halfIndex = values.Count() / 2;
            var orderedValues = values.OrderBy(a => a);

            var median = 0.0;

            // With an even count, the sorted values {1,2,4,5} average indices 2 and 1, so (4+2)/2
            // = 3. With an odd count, the sorted values {3,7,9} take index 1 and give 7.
            if (values.Count() % 2 == 0)
            {
                //Avg of two middle terms
                median = (orderedValues.ElementAt(halfIndex) + orderedValues.ElementAt(halfIndex - 1)) / 2;
            }
            else
            {
                median = orderedValues.ElementAt(halfIndex);
            }

            return median;
        }
    }
}
