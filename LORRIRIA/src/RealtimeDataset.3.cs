/*
 * Pairs a Dataset with a scheduled end time, reports whether the dataset's start time has passed,
 * and stores a Timer that callers assign.
 */
using VelleNix;
using System;
using System.Threading;

namespace LORRIRIA
{
    public class RealtimeDataset
    {
        private Dataset set;
        private DateTime scheduledEndTime;
        private Timer dau;
        public RealtimeDataset(Dataset dataset, DateTime endTime)
        {
            set = dataset;
            scheduledEndTime = endTime;
        }
        public Dataset Dataset
        {
            get { return set; }
        }
        public DateTime ScheduledEndTime
        {
            get { return scheduledEndTime; }
        }
        public bool HasStarted
        {
            get
            {
                // The start time is converted to UTC first so the comparison with UtcNow does not
                // depend on the machine's time zone.
                return set.StartTime.ToUniversalTime() <= DateTime.UtcNow;
            }
        }
        public Timer StopTimer
        {
            set { dau = value; }
            get { return dau; }
        }
    }
}
