/*
 * A pH potential channel with fixed settings: little-endian data, a two-point calibrator, and the
 * constant base arguments shown. It differs from its parent only in its resolution.
 */
namespace VelleNix.Channels
{
    /// <summary>
    /// Class pHTemp2000PotentialChannel.
    /// Implements the <see cref="VelleNix.Channels.PotentialChannel" />
    /// </summary>
    /// <seealso cref="VelleNix.Channels.PotentialChannel" />
    internal class pHTemp2000PotentialChannel : PotentialChannel
    {
        internal pHTemp2000PotentialChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), 1250, 0, "pH")
        {
        }

        #region Methods
        protected override void InitializeProperties()
        {
            // The base call runs first, so the resolution below replaces any value the base sets.
            base.InitializeProperties();
            this.Resolution = 1e-2;
        }
        #endregion //Methods
    }
}
