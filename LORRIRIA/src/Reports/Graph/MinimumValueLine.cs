/*
 * Gives a line at the smallest value found across the readings of every channel it is passed, with
 * all channels' readings merged into one sequence.
 */
using System;
using System.Linq;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class MinimumValueLine : MultiChannelCalculatedValueLine
    {
        public MinimumValueLine()
        {
        }

        private MinimumValueLine(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override string Name { get { return StatisticsRes.MinimumName; } }
        public override string Description { get { return StatisticsRes.MinimumDesc; } }

        protected override string DefaultDisplayLabel { get { return LineManagementRes.MinimumDefaultLabel; } }

        protected override double GetCalculatedValueInternal(System.Collections.Generic.IEnumerable<DataGraphProvider> visibleChannelsWithData)
        {
            // Min over doubles throws InvalidOperationException when the merged sequence holds no
            // values.
            return visibleChannelsWithData.SelectMany(a => a.View.Values.Select(b => b.Value)).Min();
        }
    }
}
