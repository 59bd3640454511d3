using System;
using System.Linq;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a battery power status configuration parameter
    /// </summary>
    internal class ShockR3PowerStatusConfigParameter : BoardRPowerStatusConfigParameter
    {
        internal ShockR3PowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        #region Fields

        /// <summary>
        /// True for SHOCK-R3, false for BOARD-R3
        /// </summary>
        protected override bool DualPowerSource => true;

        #endregion

        #region Methods

        /// <summary>
        /// Translates provided bytes to set the configuration parameters values
        /// </summary>
        /// <param name="b">Bytes containing parameter values</param>
        protected override void TranslateToParameter(byte[] b)
        {
            // The base translation runs first so ErrorCode is reset afterwards; this type always
            // ends with ErrorCode 0, whatever the base left there.
            base.TranslateToParameter(b);
            ErrorCode = 0;
        }

        /// <summary>
        /// Parses the battery chemistry from the provided value
        /// </summary>
        /// <param name="b">Bytes representing the battery power status</param>
        /// <remarks>
        /// b[0] = chemistry type
        /// b[1-2] = battery status and voltage
        /// </remarks>
        /// <returns>Battery chemistry type</returns>
        protected override BatteryChemistryType GetBatteryChemistry(byte[] b) => (BatteryChemistryType)(b[0] & 3);

        /// <summary>
        /// Parses out the battery status information and returns a percentage
        /// </summary>
        /// <param name="b">Bytes representing battery status</param>
        /// <returns>Battery status percentage</returns>
        protected override int TranslateBatteryStatusToParameter(byte[] b)
        {
            // Bytes 1-2 are a signed 16-bit value in the platform's byte order, divided by 1000;
            // raw 3800 gives 3.8.
            double voltage = BitConverter.ToInt16(b, 1) / 1000.0;
            BatteryVoltage = voltage;

            // Straight line through (3.526, 10%) and (4.044, 90%): slope = 80 / 0.518 ≈ 154.44, b1
            // ≈ 90 - 624.56 = -534.56.
            var y2 = 90.0;
            var x2 = 4.044;
            var x1 = 3.526;
            var y1 = 10.0;
            double slope = (y2 - y1) / (x2 - x1);
            var b1 = y2 - (slope * x2);

            int percentage;
            // Exactly zero reports 0 rather than the 5% floor below.
            if (voltage == 0)
            {
                percentage = 0;
            }
            else if (voltage <= x1)
            {
                // At or below the lower point the result is 5, not the 10 the line gives there.
                percentage = 5;
            }
            else if (voltage >= x2)
            {
                percentage = 100;
            }
            else
            {
                // The int cast truncates; 3.8 gives 586.87 - 534.56 = 52.3, reported as 52.
                percentage = (int)(slope * voltage + b1);
            }

            if (percentage > 100)
            {
                percentage = 100;
            }
            else if (percentage < 0)
            {
                percentage = 0;
            }
            return percentage;
        }

        #endregion
    }
}
