/*
 * Holds a VelleNix.Dataset with its scheduled end time and a stop timer, and reports whether the
 * dataset's start time has passed.
 */
using System;
using System.ServiceModel;

namespace LORRIRIA
{
    public class RealtimeDataset
    {
        private VelleNix.Dataset set;
        private DateTime scheduledEndTime;
        private System.Threading.Timer stopTimer;

        public RealtimeDataset(VelleNix.Dataset dataset, DateTime endTime)
        {
            set = dataset;
            scheduledEndTime = endTime;
        }

        public VelleNix.Dataset Dataset { get { return set; } }

        public DateTime ScheduledEndTime { get { return scheduledEndTime; } }

        /// <summary>
        /// Converts the start time to UTC before comparing, so an exact match with now counts as
        /// started.
        /// </summary>
        public bool HasStarted { get { return set.StartTime.ToUniversalTime() <= DateTime.UtcNow; } }

        /// <summary>
        /// Stays null until a caller assigns it, since the constructor never sets it.
        /// </summary>
        public System.Threading.Timer StopTimer { get { return stopTimer; } set { stopTimer = value; } }
    }
}
