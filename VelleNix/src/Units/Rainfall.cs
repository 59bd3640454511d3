using System;
using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// Base for rainfall depth units; all of them share one display colour. The gain is how many of
    /// this unit equal one metre of rain.
    /// </summary>
    public abstract class Rainfall : Unit
    {
        protected Rainfall(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Rainfall, unitBase, description, label, gain, 0, Color.FromArgb(93, 128, 172))
        {
        }
    }
}
