using VelleNix.Communications.OctPro;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represent the RTD Type setting for USB devices
    /// </summary>
    internal enum RTDTypes
    {
        /// <summary>
        /// Disabled
        /// </summary>
        None = 0x0,

        /// <summary>
        /// 2 wire
        /// </summary>
        TypeOhms = 0x1,

        /// <summary>
        /// 4 wire
        /// </summary>
        StandardEuropean = 0x2,

        /// <summary>
        /// 4 wire 0.385
        /// </summary>
        Temp2000 = 0x3
    }
}
