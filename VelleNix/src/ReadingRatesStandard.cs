namespace VelleNix
{
    /// <summary>
    /// Reading rates of the standard (100-series) devices, as the reading rate byte holds them.
    /// </summary>
    internal enum enumReadingRatesStandard
    {
        /// <summary>Unknown reading rate.</summary>
        rUnknown = -1,
        /// <summary>5 second reading rate.</summary>
        r5s = 0,
        /// <summary>10 second reading rate.</summary>
        r10s,
        /// <summary>15 second reading rate.</summary>
        r15s,
        /// <summary>30 second reading rate.</summary>
        r30s,
        /// <summary>1 minute reading rate.</summary>
        r1m,
        /// <summary>2 minute reading rate.</summary>
        r2m,
        /// <summary>3 minute reading rate.</summary>
        r3m,
        /// <summary>4 minute reading rate.</summary>
        r4m,
        /// <summary>5 minute reading rate.</summary>
        r5m,
        /// <summary>6 minute reading rate.</summary>
        r6m,
        /// <summary>7 minute reading rate.</summary>
        r7m,
        /// <summary>8 minute reading rate.</summary>
        r8m,
        /// <summary>9 minute reading rate.</summary>
        r9m,
        /// <summary>10 minute reading rate.</summary>
        r10m,
        /// <summary>15 minute reading rate.</summary>
        r15m,
        /// <summary>30 minute reading rate.</summary>
        r30m
    }
}
