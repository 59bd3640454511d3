/*
 * Keeps one shared UsageStatistics instance, loaded on first use. CheckAndPost posts it and starts
 * a fresh one after 30 days of collection.
 */
using System;

namespace LORRIRIA.UsageStatistics
{
	public static class StatisticsManager
	{
		static StatisticsManager()
		{
			// Load may return null, so a new empty instance is used instead.
			UsageStats = UsageStatistics.Load();
			if (UsageStats == null)
				UsageStats = new UsageStatistics();
		}

		public static UsageStatistics UsageStats { get; private set; }

		public static void CheckAndPost()
		{
			if (Properties.Settings.Default.CollectUsageStatistics)
			{
				// This runs only when more than 30 whole days have elapsed in local time; the Post
				// call comes before the fresh replacement.
				if ((DateTime.Now - UsageStats.StartOfCollection).TotalDays > 30)
				{
					UsageStats.Post();
					UsageStats = new UsageStatistics();
				}
			}
		}
	}
}
