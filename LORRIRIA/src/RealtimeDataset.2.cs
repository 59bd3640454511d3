/*
 * Pairs a VelleNix dataset with the time it is scheduled to end, and holds a timer slot that other
 * code assigns and reads. HasStarted compares the dataset's start time with the current time, both
 * in UTC.
 */
using VelleNix;
using System;

namespace LORRIRIA
{
    public class RealtimeDataset
    {
        private VelleNix.Dataset set;

        private DateTime scheduledEndTime;

        public RealtimeDataset(VelleNix.Dataset dataset, DateTime endTime)
        {
            this.set = dataset;
            this.scheduledEndTime = endTime;
        }

        public VelleNix.Dataset Dataset
        {
            get
            {
                return this.set;
            }
        }

        public DateTime ScheduledEndTime
        {
            get
            {
                return this.scheduledEndTime;
            }
        }

        public bool HasStarted
        {
            get
            {
                // A start time equal to the current instant already counts as started.
                return (this.set.StartTime.ToUniversalTime() <= DateTime.UtcNow);
            }
        }

        /// <summary>
        /// This class never creates, starts or disposes the timer; it only stores what is assigned.
        /// </summary>
        private System.Threading.Timer stopTimer;

        public System.Threading.Timer StopTimer
        {
            get
            {
                return this.stopTimer;
            }
            set
            {
                this.stopTimer = value;
            }
        }
    }
}
