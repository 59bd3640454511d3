using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Logger for recording volt110 readings
    /// </summary>
    internal class Volt110 : Volt101
    {
        #region Constructors
        /// <summary>
        /// Constructor for a Volt110 device
        /// </summary>
        /// <param name="modelInformation">The device model information</param>
        internal Volt110(ModelInformation modelInformation) : base(modelInformation)
        {
            // Runs after the base constructor, so this minimum packet size replaces any value set
            // there.
            MinPacketSize = 1024;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the names and descriptions for Volt110
        /// </summary>
        protected override void InitializeName()
        {
            // The base call supplies the Description; Name is then replaced, and DefaultID stays
            // "Volt101", so both models share the same default ID.
            base.InitializeName();
            Name = "Volt110";
            DefaultID = "Volt101";
        }

        /// <summary>
        /// Sets the device-specific icon for Volt110
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._110;
        }

        /// <summary>
        /// Creates a valid calibration for Volt110
        /// </summary>
        protected override void DefineCalibration(int startIndex)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(startIndex, ConfigParameters);
            // Same layout as Volt101, with the offset two positions after the gain, but using the
            // type C parameter classes.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC((startIndex + 2), Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(startIndex, Endianness.BigEndian));
        }

        /// <summary>
        /// Initializes the default channel engineering unit
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // A millivolt label with gain 100 replaces the microvolt default inherited from
            // Volt101.
            MeasurementChannels[0].EngineeringUnit = new Units.EngineeringUnit(false)
            {
                Description = "Millivolts",
                Label = "mVdc",
                Gain = 100,
                Offset = 0
            };
        }
        #endregion
    }
}
