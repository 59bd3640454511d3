/*
 * Describes how one OctPro channel mode turns raw device bytes into a reading: the sensor and
 * display units, the sensor range, the display clamping range and the resolution. The static
 * GetInfo factory maps a ChannelMode and a high-resolution flag to a concrete subclass built with
 * that mode's constants. Each subclass implements ConvertToSensorReading, and the base class only
 * stores the constructor values and exposes them through read-only properties. Modes that GetInfo
 * does not list return null, so callers must handle a missing description.
 */
namespace VelleNix.Channels
{
    #region NameSpaces

    using VelleNix.Communications.OctPro;
    using VelleNix.Units;

    using MTCommon;

    #endregion

    /// <summary>
    /// Fields are assigned only in the constructor, so the properties of an instance never change
    /// after construction.
    /// </summary>
    internal abstract class OctProChannelModeInfo : IOctProChannelModeInfo
    {
        private Unit sensorUnit;
        private Unit displayUnit;
        private Range sensorRange;
        private Range displayRange;
        private double resolution;
        /// <summary>
        /// Each subclass decodes the raw byte payload for its mode into a value in SensorUnit.
        /// </summary>
        public abstract double ConvertToSensorReading(byte[] data);

        protected OctProChannelModeInfo(Unit sensorUnit, Unit displayUnit, Range sensorRange, Range displayRange,
            double resolution)
        {
            this.sensorUnit = sensorUnit;
            this.displayUnit = displayUnit;
            this.sensorRange = sensorRange;
            this.displayRange = displayRange;
            this.resolution = resolution;
        }

        /// <summary>
        /// Related modes share one description. For example, all nine thermocouple types get the
        /// same ThermocoupleChannelModeInfo, and only the flag changes the result. The flag is also
        /// passed into every subclass constructor except the pulse one.
        /// </summary>
        internal static IOctProChannelModeInfo GetInfo(ChannelMode mode, bool enableHighResolution)
        {
            switch (mode)
            {
                case ChannelMode.Current20mA:
                    // The second argument changes with the flag: 50 in high resolution and 10
                    // otherwise.
                    return new MilliampsChannelModeInfo(enableHighResolution, enableHighResolution ? 50 : 10);
                case ChannelMode.Voltage100mV:
                case ChannelMode.Voltage50mV:
                    return new MillivoltsChannelModeInfo(enableHighResolution);
                case ChannelMode.TCTypeJ:
                case ChannelMode.TCTypeK:
                case ChannelMode.TCTypeT:
                case ChannelMode.TCTypeE:
                case ChannelMode.TCTypeR:
                case ChannelMode.TCTypeS:
                case ChannelMode.TCTypeN:
                case ChannelMode.TCTypeB:
                case ChannelMode.TCTypeC:
                    return new ThermocoupleChannelModeInfo(enableHighResolution);
                case ChannelMode.Voltage1V:
                    // The 1 V mode passes 1 whatever the flag is, while the 5 V and 10 V modes
                    // below switch their second argument on the flag. All three use the same
                    // ranges.
                    return new VoltsChannelModeInfo(enableHighResolution, 1, new Range(-0.5, 12.5), new Range(-1, 12.5));
                case ChannelMode.Voltage5V:
                case ChannelMode.Voltage10V:
                    return new VoltsChannelModeInfo(enableHighResolution, enableHighResolution ? 17.12903f : 5,
                        new Range(-0.5, 12.5), new Range(-1, 12.5));
                case ChannelMode.Voltage20V:
                case ChannelMode.Voltage35V:
                    return new VoltsChannelModeInfo(enableHighResolution, enableHighResolution ? 17.12903f : 5,
                        new Range(-10, 50), new Range(-10, 50));
                case ChannelMode.NTC210K:
                    // The fourth argument is the gain that OhmsChannelModeInfo multiplies into
                    // each reading. For the NTC modes it is 110000 in high resolution and 103900
                    // otherwise.
                    return new OhmsChannelModeInfo(new Range(238d, 102900d), new Range(237d, 102900d), .001,
                        enableHighResolution ? 110000d : 103900d, enableHighResolution);
                case ChannelMode.NTC12252:
                    return new OhmsChannelModeInfo(new Range(41.9d, 29380d), new Range(41d, 29500d), .001,
                        enableHighResolution ? 110000d : 103900d, enableHighResolution);
                case ChannelMode.NTC4:
                    return new OhmsChannelModeInfo(new Range(42d, 102890d), new Range(-1d, 135200d), .001,
                        enableHighResolution ? 110000d : 103900d, enableHighResolution);
                case ChannelMode.PT1002:
                case ChannelMode.PT1003:
                case ChannelMode.PT1004:
                    return new OhmsChannelModeInfo(new Range(18.5, 390.5), new Range(18, 400), .001,
                        enableHighResolution ? 1010d : 1000d, enableHighResolution);
                // These six modes share the PT100 ranges but use a fixed gain of 11000, whatever
                // the flag is.
                case ChannelMode.PT5002:
                case ChannelMode.PT5003:
                case ChannelMode.PT5004:
                case ChannelMode.PT10002:
                case ChannelMode.PT10003:
                case ChannelMode.PT10004:
                    return new OhmsChannelModeInfo(new Range(18.5, 390.5), new Range(18, 400), .001, 11000d,
                        enableHighResolution);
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
                    return new StrainGaugeChannelModeInfo(enableHighResolution);
                case ChannelMode.Pulse:
                    return new PulsesChannelModeInfo();
                case ChannelMode.Frequency:
                    // High resolution reports in a rate unit built from Pulse over a time of 1 and
                    // allows ten times the range: 0 to 250000 instead of 0 to 25000.
                    return enableHighResolution
                        ? new FrequencyChannelModeInfo(RateUnit.GetRateUnitFromTime(Pulse.Instance, 1), new Range(0, 250000), new Range(0, 250000))
                        : new FrequencyChannelModeInfo(Pulse.Instance, new Range(0, 25000), new Range(0, 25000));
                // Unlisted modes get null rather than an exception.
                default:
                    return null;
            }
        }

        public Unit SensorUnit => this.sensorUnit;

        public Unit DisplayUnit => this.displayUnit;

        public Range SensorRange => this.sensorRange;

        /// <summary>
        /// Backed by the display range passed to the constructor.
        /// </summary>
        public Range DisplayClampingRange => this.displayRange;

        public double Resolution => this.resolution;
    }
}
