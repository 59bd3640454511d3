using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Cloud.Common
{
    public static class RelayRebootInterval
    {
        public enum RebootIntervals
        {
            Hourly,
            FourTimesADay,
            TwiceADay,
            Daily,
            BiWeekly,
            Weekly,
            BiMonthly,
        }

        /// <summary>
        /// Name to number of each interval, sent with RelayInfo so a client can offer the choices.
        /// </summary>
        public static Dictionary<string, int> RelayRebootIntervalsConversion
        {
            get { return Enum.GetValues(typeof(RebootIntervals)).Cast<RebootIntervals>().ToDictionary(ri => ri.ToString(), ri => (int)ri); }
        }
    }
}
