/*
 * Converts between DateTime and int seconds since 1970-01-01, clamping results into 0 to
 * int.MaxValue.
 */
using System;

namespace PRIRONOR.Cloud.Common
{
    public static class Time_t
    {
        public static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static int MinValue { get { return 0; } }
        public static int MaxValue { get { return int.MaxValue; } }

        public static int UtcNow()
        {
            return FromDateTime(DateTime.UtcNow);
        }

        public static int FromDateTime(DateTime dt)
        {
            // The DateTime Kind is ignored, so callers must pass UTC for a true epoch count, and
            // fractions are truncated; 1970-01-01 00:01:30.9 gives 90, and any date before 1970
            // gives 0.
            double seconds = (dt-EPOCH).TotalSeconds;
            if (seconds < 0) seconds = 0;
            if (seconds > MaxValue) seconds = MaxValue;
            return (int)seconds;
        }

        public static DateTime ToDateTime(this int tt)
        {
            // The result has DateTimeKind.Unspecified.
            return new DateTime(EPOCH.Ticks).AddSeconds(tt);
        }

        public static DateTime ToDateTime(this long tt)
        {
            return new DateTime(EPOCH.Ticks).AddSeconds(tt);
        }

        public static long ToJSUtcMilliseconds(this int tt)
        {
            return tt.ToDateTime().ToJSUtcMilliseconds();
        }

        public static long ToJSMilliseconds(this int tt)
        {
            return tt.ToDateTime().ToJSMilliseconds();
        }
    }
}
