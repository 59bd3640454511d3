/*
 * Reports a single-source battery as both a voltage and a percentage derived from one status byte.
 */
using System;
using VelleNix;

namespace VelleNix.Configuration
{
    internal class BoardRPowerStatusConfigParameter : PowerStatusConfigParameter
    {
        internal BoardRPowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        private double _batteryVoltage;

        #region Protected Members

        protected override bool DualPowerSource
        {
            get { return false; }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Gets the battery voltage in the parameter.
        /// </summary>
        public double BatteryVoltage
        {
            get { return _batteryVoltage; }
            protected set
            {
                if (value == _batteryVoltage)
                {
                    return;
                }
                _batteryVoltage = value;
                OnPropertyChanged("BatteryVoltage");
            }
        }

        #endregion

        #region Protected Methods

        protected override int TranslateBatteryStatusToParameter(byte[] bytes)
        {
            // The second byte holds hundredths of a volt above 1.5 V, so 150 gives 3.00 V. The raw
            // voltage is published before the percentage is computed.
            double voltage = bytes[1] / 100.0 + 1.5;
            BatteryVoltage = voltage;

            // Below 2.5 V the percentage is 0 and the cubic is not evaluated.
            if (voltage < 2.5)
            {
                return 0;
            }

            // Maps voltage to percent with a cubic, then clamps to 0–100; 3.00 V gives about 29.1,
            // which is truncated to 29.
            voltage = (-124.32012 * Math.Pow(voltage, 3)) + (1289.04429 * Math.Pow(voltage, 2)) + (-4189.08314 * voltage) + 4351.59674;

            if (voltage > 100)
                voltage = 100;
            else if (voltage < 0)
                voltage = 0;

            return (int)voltage;
        }

        #endregion

        public override string ToString()
        {
            return base.ToString() + "_" + this.BatteryVoltage;
        }
    }
}
