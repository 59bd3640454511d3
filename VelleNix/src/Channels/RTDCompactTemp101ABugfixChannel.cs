namespace VelleNix.Channels
{
    /// <summary>
    /// Represents an RTD channel with the legacy bugfix for the CompactTemp 1000_1A
    /// </summary>
    /// <seealso cref="VelleNix.Channels.RTDTemp2000Type3RTDChannel" />
    internal class RTDCompactTemp101ABugfixChannel : RTDTemp2000Type3RTDChannel
    {
        /// <summary>
        /// Starts without the fix (ReferenceRange 65, ReferenceValue 80), as ApplyFix false sets them.
        /// </summary>
        internal RTDCompactTemp101ABugfixChannel(bool absolute)
            : base(new CalCalcTwoPoint(), 65, 80, absolute, 18, 400)
        {
        }

        private bool applyFix;

        /// <summary>
        /// Gets or sets whether to apply the bugfix for devices with the rev H RTD.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the value is to be adjusted; otherwise, <c>false</c>.
        /// </value>
        internal bool ApplyFix
        {
            // The flag itself does not affect decoding. Only the reference pair set by the setter
            // does.
            get => applyFix;

            set
            {
                applyFix = value;
                // Both reference fields are set together. For 2-byte raw 32768, the result is 0.5
                // * 64 + 80.4646 = 112.4646 with the fix and 0.5 * 65 + 80 = 112.5 without it.
                if (applyFix)
                {
                    ReferenceRange = 64;
                    ReferenceValue = 80.4646;
                }
                else
                {
                    ReferenceRange = 65;
                    ReferenceValue = 80;
                }
            }
        }
    }
}
