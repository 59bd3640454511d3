/*
 * Defines a four-channel state logger with no display: it names the model, loads reading rates
 * with 0.0, and builds four numbered state channels whose lengths sum into the reading length.
 */
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// QuadState
    /// </summary>
    class QuadState : NoDisplay2000SeriesDevice
    {
        internal QuadState(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates( 0.0 );
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "QuadState";
            Description = "State";
            TotalChannels = 4;

            DefaultID = "AE014700";
        }

        protected override void DefineChannels()
        {
            StateChannel channel;
            ReadingByteLength = 0;

            // ReadingByteLength is reset, then each channel's Length is added, so the total is
            // four times one channel's Length; calibration length is set to zero because no
            // calibration layout is defined here.
            for (int i = 0; i < TotalChannels; ++i)
            {
                channel = new StateChannel( "State" );
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.HasEngineeringUnits = true;
                ReadingByteLength += channel.Length;

                MeasurementChannels.Add(channel);
            }

            CalibrationByteLength = 0;
        }
    }
}
