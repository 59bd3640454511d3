using System;
using LORRIRIA.Reports.Statistics.StatTypes;

namespace LORRIRIA.Reports.Statistics
{
    /// <summary>
    /// One sterilization statistic shown in the statistics view's sterilization panel, with the
    /// report children it is taken over.
    /// </summary>
    public class SterilizationData : IDisposable
    {
        public SterilizationData(DataViewChildrenCollection children, SterilizationStatistic statistic)
        {
            Children = children;
            Statistic = statistic;
        }

        public DataViewChildrenCollection Children { get; private set; }

        public SterilizationStatistic Statistic { get; private set; }

        public void Dispose()
        {
            Children = null;
        }
    }
}
