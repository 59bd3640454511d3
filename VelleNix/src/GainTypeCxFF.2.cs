using MTCommon.Extensions;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Class representing a the parameters that can be set on a device.
    /// </summary>
    internal class GainTypeCxFF
        : GainTypeC
    {
        #region Constructors

        internal GainTypeCxFF(int location, Endianness endianness)
            : base(location, endianness)
        {
            // Set after the base constructor runs, so it replaces whatever mask GainTypeC set.
            XORMask = 0xFF;
        }

        #endregion
    }
}
