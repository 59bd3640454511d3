/*
 * Produces a line value equal to the mean of all data points in the visible channels, with name,
 * description and default label taken from resources.
 */
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class AverageValueLine : MultiChannelCalculatedValueLine
    {
        public AverageValueLine()
        {
        }

        private AverageValueLine(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override string Name
        {
            get
            {
                return StatisticsRes.AverageName;
            }
        }

        public override string Description
        {
            get
            {
                return StatisticsRes.AverageDesc;
            }
        }

        protected override string DefaultDisplayLabel
        {
            get { return LineManagementRes.AverageDefaultLabel; }
        }

        /// <summary>
        /// Values from all channels are pooled before averaging, so a channel with more points
        /// weighs more: values 1 and 3 plus 8 give 4, not the mean of means 5; with no values,
        /// Average throws.
        /// </summary>
        protected override double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData)
        {
            return visibleChannelsWithData
				.SelectMany(a => a.View.Values.Select(box => box.Value))
				.Average();
        }
    }
}
