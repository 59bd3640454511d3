/*
 * Supplies a calculated value line whose value is the largest data value across the chart's
 * visible channels that have data. Its name, description and default label come from resource
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

#pragma warning disable 1591

namespace LORRIRIA.Reports.Graph
{
	[Serializable]
	public sealed class MaximumValueLine : MultiChannelCalculatedValueLine
	{
		public MaximumValueLine()
		{
		}

		private MaximumValueLine(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		public override string Name
		{
			get { return StatisticsRes.MaximumName; }
		}

		public override string Description
		{
			get { return StatisticsRes.MaximumDesc; }
		}

		protected override string DefaultDisplayLabel
		{
			get { return LineManagementRes.MaximumDefaultLabel; }
		}

		protected override double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData)
		{
			// This flattens every value of every passed channel into one sequence. When it is
			// called from GetCalculatedValue, Max never gets an empty sequence, because that
			// method drops empty channels first.
			return visibleChannelsWithData.SelectMany(a => a.View.Values.Select(e => e.Value)).Max();
		}
	}
}
