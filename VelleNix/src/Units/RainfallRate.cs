using System;
using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// Base for rainfall rate units. Here the reference is millimetres per second, not metres, so
    /// the gains are not on the same scale as the Rainfall depth gains.
    /// </summary>
    public abstract class RainfallRate : Unit
    {
        protected RainfallRate(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.RainfallRate, unitBase, description, label, gain, 0, Color.FromArgb(93, 128, 172))
        {
        }
    }
}
