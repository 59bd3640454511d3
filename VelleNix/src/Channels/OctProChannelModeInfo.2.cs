using System;
using System.Linq;
using VelleNix.Communications.OctPro;
using VelleNix.Units;
using SyleLio;

namespace VelleNix.Channels
{
    /// <summary>
    /// Base for the per-mode conversion rules of an OctPro channel, holding the units, ranges and
    /// resolution that each mode fixes at construction and never changes afterwards.
    /// </summary>
    internal abstract class OctProChannelModeInfo : IOctProChannelModeInfo
    {
        /// <summary>
        /// Convert the bytes from the live reading packet into the actual sensor reading, e.g. milli-volts
        /// </summary>
        /// <param name="bytes">Bytes from the live reading packet</param>
        /// <returns>sensor reading in appropriate units</returns>
        public abstract double ConvertToSensorReading(byte[] bytes);

        /// <summary>
        /// Unit that the sensor value will be represented in. This is needed to convert the sensor value to the reported value.
        /// </summary>
        public VelleNix.Units.Unit SensorUnit { get; }

        /// <summary>
        /// Unit that the sensor value will be displayed in.
        /// </summary>
        public VelleNix.Units.Unit DisplayUnit { get; }

        /// <summary>
        /// Range of plausable sensor readings, e.g. -10 to 50 milli-volts. This is the range that will be used to simplify (i.e. round) the sensor reading after it is converted to the value. This value does not take into account any linear slope/intercept that is defined in the reset information.
        /// </summary>
        public Range SensorRange { get; }

        /// <summary>
        /// Range of plausable display readings, e.g. -10 to 50 mV. This is the range that will be used to for clamping the displayed value. That is, it is the actual range of readings that we trust, but may show some error outside the range. This is not the sensor value but the displayed value, so it DOES need to include the linear slope/intercept (which is in the reset information).
        /// </summary>
        public Range DisplayClampingRange { get; }

        /// <summary>
        /// Resolution that the sensor can report to.
        /// </summary>
        public double Resolution { get; }

        /// <summary>
        /// Parameter names match the property names, so each assignment needs the this qualifier to
        /// reach the property rather than the parameter.
        /// </summary>
        protected OctProChannelModeInfo(
            Units.Unit SensorUnit,
            Units.Unit DisplayUnit,
            Range SensorRange,
            Range DisplayClampingRange,
            double Resolution)
        {
            this.SensorUnit = SensorUnit;
            this.DisplayUnit = DisplayUnit;
            this.SensorRange = SensorRange;
            this.DisplayClampingRange = DisplayClampingRange;
            this.Resolution = Resolution;
        }

        /// <summary>
        /// Maps a channel mode to its conversion info; modes sharing a case share identical ranges
        /// and conversion constants. extendedFeature changes the scaling for most modes, so the
        /// same mode can give different readings on different hardware.
        /// </summary>
        internal static IOctProChannelModeInfo GetInfo(ChannelMode mode, bool extendedFeature)
        {
            switch (mode)
            {

                case ChannelMode.Voltage100mV:
                case ChannelMode.Voltage50mV:
                    return new MillivoltsChannelModeInfo(extendedFeature);

                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeT:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeC:
                    return new ThermocoupleChannelModeInfo(extendedFeature);

                case ChannelMode.Voltage1V:
                    return new VoltsChannelModeInfo(extendedFeature, 1F, new Range(-0.5, 12.5), new Range(-1, 12.5));

                case ChannelMode.Voltage5V:
                case ChannelMode.Voltage10V:
                    // With extendedFeature the divider factor becomes 17.12903 instead of 5, so
                    // the same raw bytes give a larger voltage.
                    return new VoltsChannelModeInfo(extendedFeature, extendedFeature ? 17.12903F : 5F, new Range(-0.5, 12.5), new Range(-1, 12.5));

                case ChannelMode.Voltage20V:
                case ChannelMode.Voltage35V:
                    // The 20V and 35V modes keep the 5V scaling factors but widen both ranges to
                    // -10 to 50.
                    return new VoltsChannelModeInfo(extendedFeature, extendedFeature ? 17.12903F : 5F, new Range(-10, 50.0), new Range(-10, 50.0));

                case ChannelMode.NTC12252:
                    // The last numeric argument is the conversion resistance: 110000 with
                    // extendedFeature, otherwise 103900.
                    return new OhmsChannelModeInfo(new Range(41.9, 29380), new Range(41.0, 29500), 0.001, extendedFeature ? 110000 : 103900, extendedFeature);

                case ChannelMode.NTC210K:
                    return new OhmsChannelModeInfo(new Range(238, 102900), new Range(237, 102900), 0.001, extendedFeature ? 110000 : 103900, extendedFeature);

                case ChannelMode.NTC4:
                    // The clamping range starts at -1, below the sensor range, unlike the other
                    // NTC modes.
                    return new OhmsChannelModeInfo(new Range(42, 102890), new Range(-1, 135200), 0.001, extendedFeature ? 110000 : 103900, extendedFeature);

                case ChannelMode.Current20mA:
                    return new MilliampsChannelModeInfo(extendedFeature, extendedFeature ? 50 : 10);

                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                    return new OhmsChannelModeInfo(new Range(18.5, 390.5), new Range(18, 400), 0.001, extendedFeature ? 1010 : 1000, extendedFeature);

                case ChannelMode.PT5002:
                case ChannelMode.PT5003:
                case ChannelMode.PT5004:
                case ChannelMode.PT10002:
                case ChannelMode.PT10003:
                case ChannelMode.PT10004:
                    // These modes use 11000 as the conversion resistance whether or not
                    // extendedFeature is set, but keep the PT100 ranges.
                    return new OhmsChannelModeInfo(new Range(18.5, 390.5), new Range(18.0, 400.0), 0.001, 11000.0, extendedFeature);

                case ChannelMode.Strain120Ohm3V6:
                case ChannelMode.Strain120Ohm5V:
                case ChannelMode.Strain350Ohm2V5:
                case ChannelMode.Strain350Ohm3V6:
                case ChannelMode.Strain350Ohm5V:
                case ChannelMode.Strain350Ohm10V:
                case ChannelMode.Strain1000Ohm2V5:
                case ChannelMode.Strain1000Ohm3V6:
                case ChannelMode.Strain1000Ohm5V:
                case ChannelMode.Strain1000Ohm10V:
                    return new StrainGaugeChannelModeInfo(extendedFeature);

                case ChannelMode.Pulse:
                    return new PulsesChannelModeInfo();

                case ChannelMode.Frequency:
                    // Extended hardware reports a per-second rate unit and allows ten times the
                    // range, 250000 instead of 25000.
                    if (extendedFeature)
                        return new FrequencyChannelModeInfo(RateUnit.GetRateUnitFromTime(Pulse.Instance, 1.0), new Range(0, 250000), new Range(0, 250000));
                    else
                        return new FrequencyChannelModeInfo(Pulse.Instance, new Range(0, 25000), new Range(0, 25000));

                // Unlisted modes give null, so callers must check before use.
                default:
                    return null;

            }
        }
    }
}
