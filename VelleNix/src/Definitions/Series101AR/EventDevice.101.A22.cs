using VelleNix.Channels;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101A22Event model.
    /// </summary>
    internal class Event101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379501385);
            Description = h.A(379501405);
        }

        /// <inheritdoc />
        protected override void IntializeSupportedReadingRates()
        {
            // The lowest offered reading rate is 0.25.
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
            // Reading length is set, not added to, so this channel is the only one in each
            // reading. Calibration length is 0.
            EventChannel value = new EventChannel();
            value.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = value.Length;
            MeasurementChannels.Add(value);
            CalibrationByteLength = 0;
        }
    }
}
