namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Stored as a short. Zero means the board type was not recognised.
    /// </summary>
    internal enum PcbType : short
    {
        Unknown = 0,

        /// <summary>
        /// DAQPROSN0001
        /// </summary>
        DAQPRO = 1,

        /// <summary>
        /// Oct 16 Channel
        /// DAQXP16SN0001
        /// </summary>
        DAQXP16 = 2,

        /// <summary>
        /// Oct 8 Channel
        /// DAQXP8SN0001
        /// </summary>
        DAQXP8 = 3
    }
}
