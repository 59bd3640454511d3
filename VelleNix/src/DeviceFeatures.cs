using System.Collections.Generic;
using VelleNix.Configuration;

namespace VelleNix
{
    public abstract partial class Device
    {
        /// <summary>
        /// What a logger model can do. Each model sets these while it is built; the program reads them
        /// to decide which settings to show.
        /// </summary>
        public class DeviceFeatures
        {
            private AlarmFeatures _alarmFeatures = new AlarmFeatures();
            private TriggerFeatures _triggerFeatures = new TriggerFeatures();

            /// <summary>Alarm abilities.</summary>
            public AlarmFeatures AlarmFeatures
            {
                get { return _alarmFeatures; }
                set { _alarmFeatures = value; }
            }

            /// <summary>Trigger abilities.</summary>
            public TriggerFeatures TriggerFeatures
            {
                get { return _triggerFeatures; }
                set { _triggerFeatures = value; }
            }

            /// <summary>Real-time reading abilities.</summary>
            public Device.RealTimeFeatures RealTime { get; set; }

            /// <summary>Clock ticks per day.</summary>
            public int TicksPerDay { get; set; }

            /// <summary>Ticks the start may be delayed by per step.</summary>
            public int StartDelayTicks { get; set; }

            /// <summary>Longest start delay, in seconds.</summary>
            public int MaxStartDelayInterval { get; set; }

            /// <summary>Bytes of a reading time stamp.</summary>
            public int TimestampByteLength { get; set; }

            /// <summary>Range the logger itself may operate in.</summary>
            public Range OperatingRange { get; set; }

            /// <summary>Special sensor kind of the model.</summary>
            public Device.SpecialDeviceType DeviceType { get; set; }

            /// <summary>Kind of push button.</summary>
            public Device.DevicePushbuttonType PushbuttonType { get; set; }

            /// <summary>Kind of real-time clock.</summary>
            internal RealTimeClockType RealTimeClockType { get; set; }

            /// <summary>Thermocouple types the model accepts.</summary>
            public ICollection<ThermocoupleTypes> SupportedThermocoupleTypes { get; } = new List<ThermocoupleTypes>();

            public bool HasEngineeringUnits { get; set; }
            public bool HasChannelIndependentEngineeringUnits { get; set; }
            public bool HasDisplay { get; set; }
            public bool HasConfigurableDisplaySettings { get; set; }
            public bool HasWraparound { get; set; }
            public bool HasInternalClock { get; set; }
            public bool HasPassword { get; set; }
            public bool RequiresCalibration { get; set; }
            public bool HasStopDate { get; set; }
            public bool HasPushButtonStart { get; set; }
            public bool HasPushbuttonTimeStampedReadings { get; set; }
            public bool HasBootloader { get; set; }
            public bool HasPowerStatus { get; set; }
            public bool HasDualPowerSource { get; set; }
            public bool VoltageBatteryReadings { get; set; }
            public bool UsesTCLowMVCal { get; set; }
            public bool RequiresStopOnDownload { get; set; }
            public bool PromptStopOnDownload { get; set; }
            public bool CanStopOnReading { get; set; }
            public bool HasToggleableChannels { get; set; }
            public bool HasNameableChannels { get; set; }
            public bool HasConfigurableRange { get; set; }
            public bool HasConfigurableChannelInputTypes { get; set; }
            public bool HasConfigurableShockRecordingMode { get; set; }
            public bool HasTriggerEdge { get; set; }
            public bool TimeStampedReadings { get; set; }
            public bool IsWireless { get; set; }
            public bool DistributedSample { get; set; }
            public bool CanPerformBatteryPassivationTest { get; set; }
        }

        /// <summary>
        /// Alarm abilities of a logger model.
        /// </summary>
        public class AlarmFeatures
        {
            public bool HasAlarm { get; set; }
            public bool HasAlarmDelay { get; set; }
            public bool HasCumulativeAlarmDelay { get; set; }
            public bool HasAlarmWarning { get; set; }
        }

        /// <summary>
        /// Trigger abilities of a logger model.
        /// </summary>
        public class TriggerFeatures
        {
            public bool HasTrigger { get; set; }
            public Device.DeviceTriggerType TriggerType { get; set; }
            /// <summary>Readings kept before each trigger point.</summary>
            public int PreTriggerLength { get; set; }
            public bool TriggeredData { get; set; }
            public bool HasTriggerSampleCount { get; set; }
            public bool HasTriggerCount { get; set; }
            public bool CanTriggerFillMemory { get; set; }
            public bool TriggerWindow { get; set; }
            public bool TriggerTwoPoint { get; set; }
        }
    }
}
