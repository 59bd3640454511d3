/*
 * Accumulates a running sum, sample count, maximum and minimum of double readings for one channel,
 * all written as XML attributes. UpdateValues folds each reading into the four fields at once;
 * Value is a total, not an average, so the mean is Value divided by Number.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;

namespace LORRIRIA.UsageStatistics
{
    [Serializable]
    public class ChannelInfoUsageStatistic
    {

        private double value = 0;
        [XmlAttribute("Value")]
        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private int number = 0;
        [XmlAttribute("Number")]
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        private double maxValue = 0;
        [XmlAttribute("MaxValue")]
        public double MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        private double minValue = 0;
        [XmlAttribute("MinValue")]
        public double MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

		public void UpdateValues(double value)
		{
			// While Number is zero, the first reading seeds both extremes so the initial zeros
			// never count; e.g. readings 5 then 3 give MaxValue 5, MinValue 3, Value 8, Number 2.
			this.MaxValue = this.Number == 0 ? value : Math.Max(this.MaxValue, value);
			this.MinValue = this.Number == 0 ? value : Math.Min(this.MinValue, value);
			this.Value += value;
			// Number must rise last, because the lines above test it for the first-reading case.
			this.Number++;
		}
    }
}
