/*
 * Holds one shared usage-statistics object, loaded once when the class is first used. CheckAndPost
 * sends it and starts a fresh one after more than 30 days of collection.
 */
using LORRIRIA.Properties;
using System;

namespace LORRIRIA.UsageStatistics
{
    public static class StatisticsManager
    {
        static StatisticsManager()
        {
            // Constructor
            UsageStats = UsageStatistics.Load();
            // A null result from Load falls back to an empty object, so later calls never see
            // null.
            if (UsageStats == null)
            { UsageStats = new UsageStatistics(); }
        }

        #region Properties

        private static UsageStatistics _usagestats;
        public static UsageStatistics UsageStats
        {
          get { return _usagestats; }
          private set { _usagestats = value; }
        }
        #endregion

        #region Methods

        public static void CheckAndPost()
        {
            // When collection is turned off, nothing is posted or reset.
            if (Settings.Default.CollectUsageStatistics)
            {
                // Post off statistics if 30 days has passed since we started collecting them.
                if ((DateTime.Now - UsageStats.StartOfCollection).TotalDays > 30)
                {
                   UsageStats.Post();
                   // Replacing the object after posting restarts the 30-day window from now.
                   UsageStats = new UsageStatistics();
                }
            }
        }
        #endregion
    }
}
