/*
 * Keeps running per-channel aggregates (sum, count, maximum, minimum) and named vote counts as
 * records whose properties serialize as XML attributes. A static holder exposes one
 * UsageStatistics instance. It loads that instance the first time the class is used and falls back
 * to a new one when loading yields null. When collection is enabled and the current period is over
 * 30 days old, it posts the statistics and replaces them.
 */
using System;
using System.Linq;

namespace LORRIRIA.UsageStatistics
{
    [Serializable]
    public class ChannelInfoUsageStatistic
    {       
        private double v;
        private int n;
        private double maxValue;
        private double minValue;

        /// <summary>
        /// Starting the maximum at the lowest double and the minimum at the highest means the first
        /// UpdateValues call sets both to that first sample.
        /// </summary>
        public ChannelInfoUsageStatistic()
        {
            MaxValue = double.MinValue;
            MinValue = double.MaxValue;
        }

        [System.Xml.Serialization.XmlAttribute("Value")]
        public double Value
        {
            get
            {
                return this.v;
            }
            set
            {
                this.v = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("Number")]
        public int Number
        {
            get
            {
                return this.n;
            }
            set
            {
                this.n = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("MaxValue")]
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                this.maxValue = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("MinValue")]
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                this.minValue = value;
            }
        }

        /// <summary>
        /// Value holds the running sum and Number the sample count, so the mean is Value / Number.
        /// For example, samples 2 and 6 give Value 8, Number 2, MaxValue 6 and MinValue 2.
        /// </summary>
        public void UpdateValues(double value)
        {
            MaxValue = Math.Max(MaxValue, value);
            MinValue = Math.Min(MinValue, value);
            Value += value;
            Number++;
        }
    }

    public class ItemVote
    {
        private string name;
        private int count;

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute("Count")]
        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }
    }

    /// <summary>
    /// The static class that provide an access point to the usage statistics through the UsageStats property.
    /// </summary>
    public static class StatisticsManager
    {
        /// <summary>
        /// Backing field for UsageStats, which CheckAndPost replaces with a new instance.
        /// </summary>
        private static UsageStatistics usageStats;

        /// <summary>
        /// If Load returns null, a new empty instance is used, so UsageStats is not null after this
        /// runs.
        /// </summary>
        static StatisticsManager()
        {
            UsageStats = UsageStatistics.Load();

            if (UsageStats == null)
            {
                UsageStats = new UsageStatistics();
            }
        }

        /// <summary>
        /// Gets the usage statistics.
        /// </summary>
        public static UsageStatistics UsageStats
        {
            get { return StatisticsManager.usageStats; }
            private set { StatisticsManager.usageStats = value; }
        }

        /// <summary>
        /// Checks to see if it is time to send the usage stats based on date and collection time and if so sends it and creates a new one
        /// </summary>
        public static void CheckAndPost()
        {
            // While collection is off, nothing is posted or reset, so the current period keeps
            // aging.
            if (LORRIRIA.Properties.Settings.Default.CollectUsageStatistics)
            {
                // The period must exceed 30 days, so 30.5 elapsed days posts and exactly 30 does
                // not. If Post throws, the replacement is skipped and the current statistics are
                // kept.
                if ((DateTime.Now - UsageStats.StartOfCollection).TotalDays > 30)
                {
                    UsageStats.Post();
                    UsageStats = new UsageStatistics();
                }
            }
        }
    }
}
