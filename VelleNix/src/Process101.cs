/*
 * Defines a single-channel current device on the Device_Standard64 base, overriding only its
 * identity, icon, channel, calibration layout, reading rates and defaults. Its defaults set a
 * two-point calibration and switch on an engineering unit for the channel.
 */
namespace VelleNix
{
    using VelleNix.Channels;
    using VelleNix.Configuration;
    using VelleNix.Properties;
    using VelleNix.Units;
    using MTCommon;

    /// <summary>
    /// Class describing functionality for the Process 101.
    /// </summary>
    internal class Process101 : Device_Standard64
    {
        internal Process101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initialize name and description.
        /// </summary>
        protected override void InitializeName()
        {
            Name = FilterExtensions.FilterDeviceTypeString("1PROCESS_101");
            Description = FilterExtensions.FilterDeviceDescriptionString("Process 101");
            DefaultID = FilterExtensions.FilterDefaultSerialNoString("00KG");
        }

        /// <summary>
        /// Generate the Full Name.
        /// </summary>
        /// <returns>Generated name.</returns>
        protected override string GenerateFullName()
        {
            // The unit label always comes from Milliamperes rather than from the channel's own
            // sensor unit.
            return string.Format(
                Resources.FullNameFormatting,
                Name,
                MeasurementChannels[0].SensorRange.Maximum,
                Milliamperes.Instance.Label);
        }

        /// <summary>
        /// Initialize icon to display.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        /// <summary>
        /// Define measurement channel(s).
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low four bits of the subtype (0 to 15) choose the channel, which is read
            // big-endian with two-point calibration math.
            Channel channel = new CurrentChannel(ModelInformation.Subtype & 0x0F, Endianness.BigEndian, new CalCalcTwoPoint(), "Amps");
            channel.HasEngineeringUnits = true;
            // The reading size follows the channel's byte length.
            ReadingByteLength = channel.Length;

            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Define device's calibration.
        /// </summary>
        /// <param name="calInfoStart">Calibration start location.</param>
        protected override void DefineCalibration(int calInfoStart)
        {
            // Calibration Info
            MeasurementChannels[0].Calibration = new CalibrationInfo(calInfoStart, ConfigParameters);
            // The gain is read at the start of the calibration block and the offset 2 bytes later,
            // though the offset is added first.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA(calInfoStart + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(calInfoStart, Endianness.BigEndian));
        }

        /// <summary>
        /// Initialize Supported Reading Rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Passes 0 as the achievable rate to the inherited LoadReadingRates, which builds the
            // rate table.
            LoadReadingRates(0);
        }

        /// <summary>
        /// Initialize Default Calibration.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo calibration = MeasurementChannels[0].Calibration;
            // Default calibration entries are set by position, index 0 then index 1, in the order
            // the parameters were added.
            calibration[0] = -0.0005;
            calibration[1] = 0.9995;
        }

        /// <summary>
        /// Initialize Default Engineering Units.
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            // Engineering units are switched on whenever defaults are applied, and the channel
            // gets a new unit object each time.
            EngineeringUnitStatus.Enabled = true;

            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false)
            {
                Description = "Snake Eyes",
                Label = "Snake Eyes",
                Gain = 0.875,
                Offset = -3.5,
            };
        }
    }
}
