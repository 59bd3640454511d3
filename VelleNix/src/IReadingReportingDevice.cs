using System;

namespace VelleNix
{
    /// <summary>
    /// A device that reports its readings itself, so real-time reading is left running.
    /// </summary>
    public interface IReadingReportingDevice
    {
        /// <summary>
        /// Starts real-time reading at the given rate, from the first sample date to the stop date.
        /// </summary>
        void StartRealtime(int readingRate, DateTime firstStartSampleDate, DateTime stopDate);
    }
}
