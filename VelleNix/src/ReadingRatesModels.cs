namespace VelleNix
{
    /// <summary>
    /// Reading rates of the PRTrans1000, as its reading rate byte holds them (the codes
    /// PRTrans1000.LoadReadingRates hands to ReadingRateInfo, fastest first).
    /// </summary>
    internal enum enumReadingRatesPRTrans1000
    {
        /// <summary>1 millisecond reading rate.</summary>
        _1ms = 0,
        /// <summary>2 millisecond reading rate.</summary>
        _2ms,
        /// <summary>4 millisecond reading rate.</summary>
        _4ms,
        /// <summary>5 millisecond reading rate.</summary>
        _5ms,
        /// <summary>8 millisecond reading rate.</summary>
        _8ms,
        /// <summary>10 millisecond reading rate.</summary>
        _10ms,
        /// <summary>20 millisecond reading rate.</summary>
        _20ms,
        /// <summary>25 millisecond reading rate.</summary>
        _25ms,
        /// <summary>40 millisecond reading rate.</summary>
        _40ms,
        /// <summary>50 millisecond reading rate.</summary>
        _50ms,
        /// <summary>100 millisecond reading rate.</summary>
        _100ms,
        /// <summary>125 millisecond reading rate.</summary>
        _125ms,
        /// <summary>200 millisecond reading rate.</summary>
        _200ms,
        /// <summary>250 millisecond reading rate.</summary>
        _250ms,
        /// <summary>500 millisecond reading rate.</summary>
        _500ms,
        /// <summary>1 second reading rate.</summary>
        _1s,
    }

    /// <summary>
    /// Reading rates of the TSR101, as its reading rate byte holds them: code n is a period of
    /// 2^n / 1024 seconds (TSR101.LoadReadingRates).
    /// </summary>
    internal enum enumReadingRatesTSR101
    {
        /// <summary>1/1024 second reading rate.</summary>
        r1024Hz = 0,
        /// <summary>1/512 second reading rate.</summary>
        r512Hz,
        /// <summary>1/256 second reading rate.</summary>
        r256Hz,
        /// <summary>1/128 second reading rate.</summary>
        r128Hz,
        /// <summary>1/64 second reading rate.</summary>
        r64Hz,
        /// <summary>1/32 second reading rate.</summary>
        r32Hz,
        /// <summary>1/16 second reading rate.</summary>
        r16Hz,
        /// <summary>1/8 second reading rate.</summary>
        r8Hz,
        /// <summary>1/4 second reading rate.</summary>
        r4Hz,
        /// <summary>1/2 second reading rate.</summary>
        r2Hz,
        /// <summary>1 second reading rate.</summary>
        r1s,
    }
}
