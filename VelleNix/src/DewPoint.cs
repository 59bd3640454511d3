using System.Drawing;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Dew Point
    /// </summary>
    abstract class DewPoint : Unit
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
    /// <summary>
    /// DewPointDegreesK units class
    /// </summary>
    sealed class DewPointDegreesK : DewPoint
    {
        static volatile DewPointDegreesK instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        DewPointDegreesK()
            : base(UnitBase.DewPointK, "Dew Point - Kelvin", "K", 1, 0)
        {
        }

        /// <summary>
        /// Returns DewPointDegreesK Instance of Unit 
        /// </summary>
        internal static DewPointDegreesK Instance
        {
            get
            {
                // The Kelvin unit has gain 1 and offset 0, which makes it the reference that the
                // other dew point offsets are measured from.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DewPointDegreesK();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// Temperature Dew Point units class
    /// </summary>
    sealed class DewPointDegreesC : DewPoint
    {
        static volatile DewPointDegreesC instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        DewPointDegreesC()
            : base(UnitBase.DewPointDegreesC, "Dew Point - Celsius", "ºC", 1, -273.15)
        {
        }

        /// <summary>
        /// Returns DewPointDegreesC Instance of Unit 
        /// </summary>
        internal static DewPointDegreesC Instance
        {
            get
            {
                // Lazy creation under the lock keeps every dew point conversion working against
                // one shared instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DewPointDegreesC();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// DewPointDegreesR units class
    /// </summary>
    sealed class DewPointDegreesR : DewPoint
    {
        static volatile DewPointDegreesR instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        DewPointDegreesR()
            : base(UnitBase.DewPointDegreesR, "Dew Point - Rankine", "R", 1.8, 0)
        {
        }

        /// <summary>
        /// Returns DewPointDegreesR Instance of Unit 
        /// </summary>
        internal static DewPointDegreesR Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DewPointDegreesR();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// DewPointDegreesF units class
    /// </summary>
    sealed class DewPointDegreesF : DewPoint
    {
        static volatile DewPointDegreesF instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        DewPointDegreesF()
            : base(UnitBase.DewPointDegreesF, "Dew Point - Fahrenheit", "ºF", 1.8, -459.67)
        {
        }
        /// <summary>
        /// Returns DewPointDegreesF Instance of Unit 
        /// </summary>
        internal static DewPointDegreesF Instance
        {
            get
            {
                // Double-checked lazy singleton, the same pattern as the other units.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DewPointDegreesF();
                    }
                }

                return instance;
            }
        }
    }
}
