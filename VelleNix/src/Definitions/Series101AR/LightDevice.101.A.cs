using VelleNix.Channels;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AL model.
    /// </summary>
    internal class Light101A : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379501421);
            Description = h.A(379501409);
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
            // Uses the same state channel as the State model, with no calibration bytes and no
            // alarms.
            StateChannel value = new StateChannel();
            value.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = value.Length;
            MeasurementChannels.Add(value);
            CalibrationByteLength = 0;
        }
    }
}
