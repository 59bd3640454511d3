namespace VelleNix.Channels
{
    /// <summary>
    /// The RTD channel of the compact Temp101A from revision minor 2 on, whose firmware carries the
    /// fix: it always scales with the reference pair RTDCompactTemp101ABugfixChannel uses when its
    /// fix is applied.
    /// </summary>
    internal class RTDCompactFixedChannel : RTDTemp2000Type3RTDChannel
    {
        internal RTDCompactFixedChannel(bool absolute)
            : base(new CalCalcTwoPoint(), 64, 80.4646, absolute, 18, 400)
        {
        }
    }
}
