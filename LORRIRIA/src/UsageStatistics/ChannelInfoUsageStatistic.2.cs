/*
 * Keeps running statistics for one numeric series, stored as XML attributes: each UpdateValues
 * call updates the extremes, adds to the sum and counts the sample.
 */
using System;
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
	[Serializable]
	public class ChannelInfoUsageStatistic
	{
		[XmlAttribute("Value")]
		public double Value { get; set; }

		[XmlAttribute("Number")]
		public int Number { get; set; }

		[XmlAttribute("MaxValue")]
		public double MaxValue { get; set; }

		[XmlAttribute("MinValue")]
		public double MinValue { get; set; }

		public ChannelInfoUsageStatistic()
		{
			// Extremes start inverted so the first sample replaces both; samples 3 then 5 give
			// MaxValue 5, MinValue 3, Value 8, Number 2.
			MaxValue = Double.MinValue;
			MinValue = Double.MaxValue;
		}

		public void UpdateValues(double value)
		{
			MaxValue = Math.Max(MaxValue, value);
			MinValue = Math.Min(MinValue, value);

			Value += value;
			Number++;
		}
		
	}
}
