using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Logger for measuring voltage
    /// </summary>
    internal class Volt101 : Device_Standard64
    {
        internal Volt101(ModelInformation modelInformation)
            : base(modelInformation)
        {
            // Its channel takes engineering units, kept at 40 as a Bridge110 keeps them.
            Features.HasEngineeringUnits = true;
        }

        #region Methods

        /// <summary>
        /// Initializes the description and default device ids for Volt101
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Volt101";
            Description = "Volt DAQ Logger";
            DefaultID = "Volt101";
        }

        /// <summary>
        /// Generates the display name
        /// </summary>
        /// <returns>Device name</returns>
        protected override string GenerateFullName()
        {
            const string DEVICE_NAME_FORMAT = "{0}-{1}{2}";
            double sensorMax = MeasurementChannels[0].SensorRange.Maximum;

            // Ranges below 1 are shown in millivolts: a 0.5 maximum becomes "Volt101-500" plus the
            // millivolt label, and a 10 maximum becomes "Volt101-10" plus the volt label.
            if (sensorMax < 1.0)
            {
                return string.Format(DEVICE_NAME_FORMAT, Name, (sensorMax * 1000), VelleNix.Units.Millivolts.Instance.Label);
            }
            else
            {
                return string.Format(DEVICE_NAME_FORMAT, Name, sensorMax, VelleNix.Units.Volts.Instance.Label);
            }

        }

        /// <summary>
        /// Sets the device-specific icon for Volt101
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._101;
        }

        /// <summary>
        /// Initializes the device's channel(s)
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low four bits of the subtype are passed to the channel.
            Channels.Channel ch1 = new Channels.StandardVoltageChannel((int)(ModelInformation.Subtype & 0x0F), Endianness.BigEndian, new CalCalcTwoPoint(), "Vdc");
            ch1.HasEngineeringUnits = true;

            // This is the only channel, so one reading is exactly this channel's length.
            ReadingByteLength = ch1.Length;
            MeasurementChannels.Add(ch1);
        }

        /// <summary>
        /// Creates a valid calibration for Volt101
        /// </summary>
        protected override void DefineCalibration(int startIndex)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(startIndex, ConfigParameters);
            // The offset parameter starts two positions after the gain at startIndex, and both are
            // big-endian.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA((startIndex + 2), Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(startIndex, Endianness.BigEndian));
        }

        /// <summary>
        /// Loads Volt101's supported reading rates
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        /// <summary>
        /// Initializes the default calibration
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            // The calibration created in DefineCalibration must already exist, so that must run
            // before these defaults.
            CalibrationInfo calInfo = MeasurementChannels[0].Calibration;
            calInfo[0] = -0.0005;
            calInfo[1] = 0.9995;
        }

        /// <summary>
        /// Initializes the default channel engineering unit
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // Microvolt label with gain 10 and no offset; Volt110 replaces this with its own
            // default.
            MeasurementChannels[0].EngineeringUnit = new Units.EngineeringUnit(false)
            {
                Description = "Microvolt",
                Label = "µVdc",
                Gain = 10,
                Offset = 0
            };
        }
        #endregion
    }
}
