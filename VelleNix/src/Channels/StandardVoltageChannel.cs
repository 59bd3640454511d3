/*
 * Voltage channel whose constructor maps a version code to a reference range, sensor and absolute
 * limits, and a resolution, with volts as both the sensor and display unit. Each recognised
 * version sets its values and returns at once. Any version that matches no case falls through to
 * the final NotSupportedException, so adding a version means adding a case that returns. Versions
 * 0–5 and 256 and above run from or near zero. Versions 8–15 are symmetric about zero, and their
 * absolute limits are wider than their sensor limits.
 */
using System;
using VelleNix.Units;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Channels {
    internal class StandardVoltageChannel : VoltageChannel {
        /// <summary>
        /// Represents a standard voltage channel, for use with a voltage device.
        /// </summary>
        internal StandardVoltageChannel(int version, Endianness endian,
            CalCalc calCalc, string name = "Voltage") : base(version, endian, calCalc, name) {

            // Both units are assigned before the version check, so they are set even on versions
            // that end up throwing.
            SensorUnit = DisplayUnit = Volts.Instance;

            Length = 2;
            // ReferenceValue is fixed at zero for every version.
            ReferenceValue = 0;

            // Version 256 is handled in this branch. Versions 6, 7, 16–255, 258–511, numbers above
            // 513 and negative numbers match no case.
            if (version <= 256)
            {
                switch (version) {
                    case 0:
                        ReferenceRange = 15;
                        // Sensor and absolute limits share the same bounds, with a margin of 1 V
                        // on each side of 0–15 V.
                        SensorRange = AbsoluteRange = new Range(-1, 16);
                        Resolution = 5E-4;
                        return;

                    case 1:
                        ReferenceRange = 30;
                        SensorRange = AbsoluteRange = new Range(-2, 32);
                        Resolution = 1E-3;
                        return;

                    case 2:
                        ReferenceRange = 5;
                        SensorRange = AbsoluteRange = new Range(-0.5, 5.5);
                        Resolution = 2E-4;
                        return;

                    case 3:
                        ReferenceRange = 2.5;
                        SensorRange = AbsoluteRange = new Range(-0.25, 2.75);
                        Resolution = 1E-4;
                        return;

                    case 4:
                        ReferenceRange = 1.25;
                        SensorRange = AbsoluteRange = new Range(-0.125, 1.375);
                        Resolution = 5E-5;
                        return;

                    case 5:
                        ReferenceRange = 10;
                        SensorRange = AbsoluteRange = new Range(-1, 11.0);
                        Resolution = 5E-4;
                        return;

                    case 8:
                        // The reference range is 156.25 / 2000 = 0.078125 V. The absolute limits
                        // are ±0.075 V and the sensor limits are ±0.05 V.
                        ReferenceRange = 156.25 / 2000;
                        AbsoluteRange = new Range(-0.075, 0.075);
                        SensorRange = new Range(-0.05, 0.05);
                        Resolution = 2E-6;
                        return;

                    case 9:
                        // The reference range is 156.25 / 1000 = 0.15625 V, with a sensor span of
                        // ±0.1 V.
                        ReferenceRange = 156.25 / 1000;
                        AbsoluteRange = new Range(-0.15, 0.15);
                        SensorRange = new Range(-0.1, 0.1);
                        Resolution = 5E-6;
                        return;

                    case 10:
                        ReferenceRange = 156.25 / 500;
                        AbsoluteRange = new Range(-0.30, 0.30);
                        SensorRange = new Range(-0.25, 0.25);
                        Resolution = 1E-5;
                        return;

                    case 11:
                        ReferenceRange = 156.25 / 250;
                        AbsoluteRange = new Range(-0.6, 0.6);
                        SensorRange = new Range(-0.5, 0.5);
                        Resolution = 2E-5;
                        return;

                    case 12:
                        ReferenceRange = 156.25 / 125;
                        AbsoluteRange = new Range(-1.25, 1.25);
                        SensorRange = new Range(-1, 1);
                        Resolution = 5E-5;
                        return;

                    case 13:
                        ReferenceRange = 156.25 / 62.5;
                        AbsoluteRange = new Range(-2.5, 2.5);
                        SensorRange = new Range(-2, 2);
                        Resolution = 1E-4;
                        return;

                    case 14:
                        // Unlike its neighbours, the reference range here is a plain 7.5, which
                        // equals the absolute limit.
                        ReferenceRange = 7.5;
                        AbsoluteRange = new Range(-7.5, 7.5);
                        SensorRange = new Range(-5, 5);
                        Resolution = 2.5E-4;
                        return;

                    case 15:
                        // The reference range is 156.25 / 12.5 = 12.5 V, equal to the absolute
                        // limit.
                        ReferenceRange = 156.25 / 12.5;
                        AbsoluteRange = new Range(-12.5, 12.5);
                        SensorRange = new Range(-10, 10);
                        Resolution = 5E-4;
                        return;

                    case 256:
                        ReferenceRange = 2.5;
                        // The range starts exactly at zero, with no negative margin.
                        SensorRange = AbsoluteRange = new Range(0, 2.5);
                        Resolution = 1E-2;
                        return;
                }
            }
            else
            {
                // Above 256, only 257, 512 and 513 are accepted.
                switch (version)
                {
                    case 257:
                        ReferenceRange = 5;
                        SensorRange = AbsoluteRange = new Range(0, 5);
                        Resolution = 2E-2;
                        return;

                    case 512:
                        ReferenceRange = 2.5;
                        SensorRange = AbsoluteRange = new Range(0, 2.5);
                        Resolution = 1E-3;
                        return;

                    case 513:
                        ReferenceRange = 5;
                        SensorRange = AbsoluteRange = new Range(0, 5);
                        Resolution = 2E-3;
                        return;
                }
            }

            // No version set properly
            throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
        }
    }
}
