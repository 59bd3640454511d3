namespace VelleNix
{
    /// <summary>
    /// Names and subtype bits of the HiTemp140 family as the HID loggers report them.
    /// </summary>
    internal static class HidCommunication
    {
        /// <summary>
        /// Model names.
        /// </summary>
        internal static class Names
        {
            internal const string HiTemp140 = "HiTemp140";
            internal const string HiTemp140_Plus = "HiTemp140_Plus";
            internal const string HiTemp140_FP = "HiTemp140_FP";
            internal const string HiTemp140X2_FP = "HiTemp140X2-FP";
            internal const string HiTemp140X2_FP_PT = "HiTemp140X2-FP-PT";
            internal const string HiTemp140X2_TD_FP = "HiTemp140X2-TD-FP";
            internal const string HiTemp140X2_TD_PT = "HiTemp140X2-TD-PT";
        }

        /// <summary>
        /// Subtype bit numbers (as HT140 reads them: bit 6 caps the probe at 260, bit 7 adds the
        /// thermocouple channel).
        /// </summary>
        internal enum Subtype : byte
        {
            HighTemp260 = 6,
            TCPresent = 7,
        }
    }
}
