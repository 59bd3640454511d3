using System;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// RHUnits class - calculates values for Percent Relative Humidity
    /// </summary>
    sealed class HumidityRH : RelativeHumidity
    {
        static volatile HumidityRH instance;
        static Object syncRoot = new Object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        HumidityRH()
            : base(UnitBase.PercentRH, "Relative Humidity", "% RH", 1.0)
        {
        }

        /// <summary>
        /// Returns RHUnits Instance of Unit 
        /// </summary>
        internal static HumidityRH Instance
        {
            get
            {
                // Double-checked lock. The first check avoids taking the lock once the instance
                // exists. The second check stops two threads that both passed the first check from
                // each building one. The field is volatile so a fully built instance is seen.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new HumidityRH();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// Water Activity units class
    /// </summary>
    sealed class WaterActivity : RelativeHumidity
    {
        static volatile WaterActivity instance;
        static Object syncRoot = new Object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        WaterActivity()
            : base(UnitBase.WaterActivity, "Water Activity", "aw", 0.01)
        {
        }

        /// <summary>
        /// Returns Water Activity Instance of Unit 
        /// </summary>
        internal static WaterActivity Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterActivity();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Called on the base unit to convert to a specific unit from this unit to a different measurement type unit
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="UnitTo">The unit to convert the value to</param>
        /// <returns>A double value that has been converted from the base unit to the specified unit</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            // Gain 0.01 against percent RH means 0.5 aw is 50 %RH. The base formulas expect
            // percent, so the value is converted first.
            value = Unit.ConvertLinear(value, this, HumidityRH.Instance);
            return base.ConvertSpecial(value, UnitTo);
        }
    }
}
