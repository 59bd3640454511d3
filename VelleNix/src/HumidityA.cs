/*
 * Defines the single absolute-humidity unit, water vapor concentration in mg/mL. It has gain 1,
 * offset 0, five rounding digits and the same color as the dew point and relative humidity units.
 */
using System;
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// Absolute Humidity units class
    /// </summary>
    sealed class HumidityA : Unit
    {
        #region Constructors

        /// <summary>
        /// Private Constructor
        /// </summary>
        HumidityA()
            : base(UnitType.AbsoluteHumidity, UnitBase.WaterVaporConc, "Water Vapor Conc.", "mg/mL", 1.0, 0, 5, Color.FromArgb(25, 136, 201))
        {

        }

        #endregion
        #region Static Members

        /// <summary>
        /// Filled on the first read of Instance, under the same double-checked lock used by the
        /// other unit singletons.
        /// </summary>
        static volatile HumidityA instance;
        static Object syncRoot = new Object();

        /// <summary>
        /// returns Humidity - Absolute Instance of Unit 
        /// </summary>
        internal static HumidityA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new HumidityA();
                    }
                }

                return instance;
            }
        }

        #endregion
    }
}
