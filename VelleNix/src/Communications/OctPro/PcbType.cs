namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Defines the current PCB
    /// </summary>
    internal enum PcbType : short
    {
        /// <summary>
        /// Unknown PCB
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Octo PCB
        /// </summary>
        DAQPRO = 1,
        /// <summary>
        /// XP16 PCB
        /// </summary>
        DAQXP16 = 2,
        /// <summary>
        /// Octo PCB
        /// </summary>
        DAQXP8 = 3
    }
}
