/*
 * Computes the average over all values of the visible channels, pooled together.
 */
using ActiproSoftware.Windows.Controls.Grids.Data.Reporting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class AverageValueLine : MultiChannelCalculatedValueLine
    {
        public override string Name { get { return Properties.StatisticsRes.AverageName; } }
        public override string Description { get { return Properties.StatisticsRes.AverageDesc; } }

        protected override string DefaultDisplayLabel
        {
            get { return Properties.LineManagementRes.AverageDefaultLabel; }
        }

        protected override double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData)
        {
            // Channels with more points weigh more. With values 1, 2, 3 and 10, the result is 16/4
            // = 4, not the mean of the channel means, (2+10)/2 = 6. Average throws on an empty
            // sequence.
            return visibleChannelsWithData.SelectMany(a => a.View.Values.Select(b => b.Value)).Average();
        }
    }
}
