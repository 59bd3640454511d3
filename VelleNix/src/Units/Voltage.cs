using System;
using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// A collection of measurement units that relate to Voltage
    /// </summary>
    public abstract class Voltage : Unit
    {
        #region Constructors

        /// <summary>
        /// Voltage Constructor
        /// </summary>
        /// <param name="unitBase">Base type for this unit</param>
        /// <param name="description">Description of the unit</param>
        /// <param name="label">Label of the unit</param>
        /// <param name="gain">Scale factor between this unit and the base unit</param>
        protected Voltage(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Voltage, unitBase, description, label, gain, 0, Color.FromArgb(227, 155, 63))
        {
        }
        #endregion
    }

    /// <summary>
    /// Microvolts units class
    /// </summary>
    public sealed class Microvolts : Voltage
    {
        static volatile Microvolts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Microvolts()
            : base(UnitBase.Microvolts, "Microvolts", "µV", 1000000)
        {
        }

        /// <summary>
        /// Returns Microvolts Instance of Unit 
        /// </summary>
        internal static Microvolts Instance
        {
            get
            {
                // Same lazy singleton pattern as Volts.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microvolts();
                    }
                }

                return instance;
            }
        }
    }
}
