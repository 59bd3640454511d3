using System;
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Voltage
    /// </summary>
    abstract class Voltage : Unit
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
    /// Volts units class
    /// </summary>
    sealed class Volts : Voltage
    {
        static volatile Volts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Volts()
            : base(UnitBase.Volts, "Volts", "V", 1)
        {
        }

        /// <summary>
        /// Returns Volt Instance of Unit 
        /// </summary>
        internal static Volts Instance
        {
            get
            {
                // Double-checked lazy singleton. The volatile field and the second check under the
                // lock keep it to one instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Volts();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// Millivolts units class
    /// </summary>
    sealed class Millivolts : Voltage
    {
        static volatile Millivolts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Millivolts()
            : base(UnitBase.Millivolts, "Millivolts", "mV", 1000)
        {
        }

        /// <summary>
        /// Returns Millivolts Instance of Unit 
        /// </summary>
        internal static Millivolts Instance
        {
            get
            {
                // Same lazy singleton pattern as Volts.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Millivolts();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// Microvolts units class
    /// </summary>
    sealed class Microvolts : Voltage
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
