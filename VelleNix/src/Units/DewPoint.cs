using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// A collection of measurement units that relate to Dew Point
    /// </summary>
    public abstract class DewPoint : Unit
    {
        #region Constructors

        /// <summary>
        /// Dew Point Constructor
        /// </summary>
        /// <param name="unitBase">Base type for this unit</param>
        /// <param name="description">Description of the unit</param>
        /// <param name="label">Label of the unit</param>
        protected DewPoint(UnitBase unitBase, string description, string label)
            : this(unitBase, description, label, 1.0, 0.0)
        {
        }

        /// <summary>
        /// Dew Point Constructor
        /// </summary>
        /// <param name="unitBase">Base type for this unit</param>
        /// <param name="description">Description of the unit</param>
        /// <param name="label">Label of the unit</param>
        /// <param name="gain">Scale factor between this unit and the base unit</param>
        /// <param name="offset">Offset factor between this unit and the base unit</param>
        protected DewPoint(UnitBase unitBase, string description, string label, double gain, double offset)
            : base(UnitType.DewPoint, unitBase, description, label, gain, offset, Color.FromArgb(25, 136, 201))
        {
        }
        #endregion
    }
}
