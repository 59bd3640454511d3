using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Represents the instance of a sealed 101
    /// </summary>
    internal class State101A : Device_BoardR
    {
        internal State101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        /// <summary>
        /// Initializes the device name and description
        /// </summary>
        protected override void InitializeName()
        {
            Name = ProductNames._101;
            Description = DescriptionResource101;
        }
        /// <summary>
        /// Initializes the supported reading rates
        /// </summary>
        protected override void IntializeSupportedReadingRates() => LoadReadingRates(0.25);

        /// <summary>
        /// Initializes the real time feature
        /// </summary>
        protected override void InitializeRealtimeFeatures() => Features.RealTime = new RealTimeFeatures(900, 1, true);

        /// <summary>
        /// Defines the device reading channel
        /// </summary>
        protected override void DefineChannels()
        {
            Channel stateChannel = new StateChannel();

            // Follows Features.HasEngineeringUnits instead of being forced on as in State101.
            stateChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // The one state channel makes up the whole reading, and no calibration bytes follow.
            ReadingByteLength = stateChannel.Length;

            MeasurementChannels.Add(stateChannel);

            /* Device has no calibration */
            CalibrationByteLength = 0;
        }
    }
}
