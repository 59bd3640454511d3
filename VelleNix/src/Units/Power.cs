using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Base for power units; every power unit passes an offset of zero, so conversion is a pure
    /// scale by gain.
    /// </summary>
    public abstract class Power : Unit
    {
        /// <summary>
        /// The gain is how many of this unit equal one watt, so Milliwatts uses 1000 and Kilowatts
        /// uses 0.001.
        /// </summary>
        protected Power(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Power, unitBase, description, label, gain, 0)
        {
        }
    }
}
