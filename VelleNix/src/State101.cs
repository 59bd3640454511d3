using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Represents the instance of a sealed 101
    /// </summary>
    internal class State101 : Device_Standard64
    {
        internal State101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the supported reading rates
        /// </summary>
        protected override void IntializeSupportedReadingRates() => LoadReadingRates(0);

        /// <summary>
        /// Initializes the device name, description, and default ID
        /// </summary>
        protected override void InitializeName()
        {
            Name = ProductNames._101;
            Description = DescriptionResource101;
            DefaultID = ProductIDs.State101;
        }

        /// <summary>
        /// Initializes the Icon
        /// </summary>
        protected override void InitializeIcon() => Icon = Resources._101;

        /// <summary>
        /// Defines the device reading channel
        /// </summary>
        protected override void DefineChannels()
        {
            Channel stateChannel = new StateChannel();

            // Always on here, unlike State101A, which follows Features.HasEngineeringUnits.
            stateChannel.HasEngineeringUnits = true;

            // The single state channel makes up the whole reading.
            ReadingByteLength = stateChannel.Length;
            MeasurementChannels.Add(stateChannel);

            /* Device has no calibration */
            CalibrationByteLength = 0;
        }

        /// <summary>
        /// Initializes the default engineering units
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            // Enabled by default together with the percentage unit assigned below.
            EngineeringUnitStatus.Enabled = true;

            MeasurementChannels[0].EngineeringUnit = new Units.EngineeringUnit(false)
            {
                Description = "Current Usage", // Don't localize
                Label = "%", // Don't localize
                Gain = 120,
                Offset = 0,
            };
        }
    }
}
