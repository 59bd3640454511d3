using MTCommon.Extensions;


namespace VelleNix
{
    /// <summary>
    /// GainTypeCxFF represents a GainTypeC gain parameter with an inverted XOR mask.
    /// </summary>
    internal class GainTypeCxFF : GainTypeC
    {
        /// <summary>
        /// Only the XOR mask differs from GainTypeC; location and endianness pass through.
        /// </summary>
        internal GainTypeCxFF(int location, Endianness endianness)
            : base(location, endianness)
        {
            //Inverse Mask
            XORMask = 0xFF;
        }
    }
}
