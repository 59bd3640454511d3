using VelleNix.Channels;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AD model.
    /// </summary>
    internal class State101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379491092);
            Description = h.A(379501409);
        }

        /// <inheritdoc />
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        /// <summary>
        /// Initializes the real time features.
        /// </summary>
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        /// <summary>
        /// Initializes the alarm features.
        /// </summary>
        protected override void InitializeAlarmFeatures(bool hasAlarm)
        {
            Features.AlarmFeatures.HasAlarm = false;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // No calibration bytes; a reading is this one channel.
            VelleNix.Channels.Channel channel = new StateChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }
}
