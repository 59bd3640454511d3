/*
 * Decodes a single-source power status, turning battery byte data[1] into a voltage, which is
 * exposed with change notification, and then into a 0–100 percentage using a cubic curve.
 */
using System;
using VelleNix.Devices;

namespace VelleNix.Configuration
{
    internal class BoardRPowerStatusConfigParameter : PowerStatusConfigParameter
    {
        #region Data Members
        private double _BatteryVoltage = 0.0;
        #endregion

        #region Properties
        protected override bool DualPowerSource
        {
            get { return false; }
        }
        public double BatteryVoltage
        {
            get { return _BatteryVoltage; }
            protected set
            {
                if (value == _BatteryVoltage) return;

                _BatteryVoltage = value;

                OnPropertyChanged("BatteryVoltage");
            }
        }
        #endregion

        #region override Functions
        protected override int TranslateBatteryStatusToParameter(byte[] data)
        {
            // Despite its name, the variable holds volts here: data[1]/100 + 1.5. For example, 150
            // gives 3.0 V.
            double batteryPercentage = ((double)data[1] / 100) + 1.5;
            BatteryVoltage = batteryPercentage;

            // Less than 2.5V assume battery is depleted
            if (batteryPercentage < 2.5)
            {
                return 0;
            }

            // Maps volts to percent, and the result is then clamped to 0–100 and truncated. For
            // example, 3.0 V gives about 29.1, returned as 29, while 2.7 V gives about −8.8,
            // clamped to 0.
            batteryPercentage = -124.32012 * Math.Pow(batteryPercentage, 3) + 1289.04429 * Math.Pow(batteryPercentage, 2) - 4189.08314 * batteryPercentage + 4351.59674;

            if (batteryPercentage > 100)
            {
                batteryPercentage = 100;
            }
            else if (batteryPercentage < 0)
            {
                batteryPercentage = 0;
            }

            return (int)batteryPercentage;
        }
        public override string ToString()
        {
            return base.ToString() + "  BatteryVoltage=" + BatteryVoltage;
        }
        #endregion
    }
}
