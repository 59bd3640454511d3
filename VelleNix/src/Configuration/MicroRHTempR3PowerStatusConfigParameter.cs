/*
 * Turns the battery byte of the board's power status into a stored voltage and a clamped charge
 * percentage.
 */
using System;

namespace VelleNix.Configuration {
    internal class MicroRHTempR3PowerStatusConfigParameter : BoardRPowerStatusConfigParameter {
        internal MicroRHTempR3PowerStatusConfigParameter(int location)
            : base(location)
        {
        }

        protected override int TranslateBatteryStatusToParameter(byte[] raw) {
            const double batteryType = .33;

            // raw[1] counts hundredths of a volt above 1.5 V. For example, 80 gives 2.30 V, which
            // is what BatteryVoltage records.
            double batteryVoltage = 1.5 + (0x00FF & raw[1]) / 100.0;
            BatteryVoltage = batteryVoltage;
            // The 0.33 offset applies only to the percentage estimate: 2.30 V becomes 2.63 V,
            // which passes the 2.5 V cutoff.
            batteryVoltage += batteryType;
            if (batteryVoltage < 2.5) {
                return 0;
            }

            // A cubic fit of the adjusted voltage. At 2.63 V it yields about -11, which is clamped
            // to 0; the result is truncated to an int.
            double pct = -124.32012 * Math.Pow(batteryVoltage, 3) +
                         1289.04429 * Math.Pow(batteryVoltage, 2) +
                         -4189.08314 * batteryVoltage +
                         4351.59674;

            if (pct > 100){
                pct = 100;
            }
            else if (pct < 0){
                pct = 0;
            }

            return (int) pct;
        }
    }
}
