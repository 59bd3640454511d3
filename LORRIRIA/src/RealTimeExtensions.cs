/*
 * Turns a device's per-channel alarm settings into AlarmCondition objects and checks a reading
 * against one of them. GetEnabledAlarmConditions walks the channels in order and emits up to two
 * conditions per channel, high before low. HasReachedAlarmThreshold then compares a value with a
 * condition's Reading, treating both bounds as inclusive.
 */
using VelleNix;
using LORRIRIA.Alarming;
using ObdaLio.Helpers;
using System.Collections.Generic;

namespace LORRIRIA
{
    public static class RealTimeExtensions
    {
        public static IEnumerable<AlarmCondition> GetEnabledAlarmConditions(this VelleNix.Device device)
        {
            var alarmConditions = new List<AlarmCondition>();

            // The loop index becomes ConditionIndex, so each condition points back to the channel
            // by its position in device.Channels.
            for (int i = 0; i < device.Channels.Count; i++)
            {
                var ch = device.Channels[i];
                // A channel with no AlarmSettings adds nothing. A channel with settings but
                // neither flag enabled also adds nothing.
                if (ch.AlarmSettings != null)
                {
                    if (ch.AlarmSettings.Status.IsHighAlarmEnabled)
                    {
                        // Amount is the delay cut to whole seconds, so a 90.7 s delay becomes 90.
                        // Unit is the display unit only when the config parameter says to use it,
                        // and the sensor unit otherwise.
                        var alarmCondition = new AlarmCondition
                        {
                            ConditionDevice = new ConditionDevice(device),
                            ConditionIndex = i,
                            Interval = AlarmRuleThresholdInterval.Seconds,
                            Amount = (int)ch.AlarmSettings.Delay.TotalSeconds,
                            Threshold = AlarmRuleThreshold.Above,
                            Unit = ch.AlarmSettingsConfigParameter.UsesDisplayUnit ? ch.DisplayUnit : ch.SensorUnit,
                            Reading = ch.AlarmSettings.AlarmSetpoint.High
                        };
                        alarmConditions.Add(alarmCondition);
                    }

                    // This check is independent of the high check, so a channel with both alarms
                    // enabled yields two conditions with the same ConditionIndex.
                    if (ch.AlarmSettings.Status.IsLowAlarmEnabled)
                    {
                        var alarmCondition = new AlarmCondition
                        {
                            ConditionDevice = new ConditionDevice(device),
                            ConditionIndex = i,
                            Interval = AlarmRuleThresholdInterval.Seconds,
                            Amount = (int)ch.AlarmSettings.Delay.TotalSeconds,
                            Threshold = AlarmRuleThreshold.Below,
                            Unit = ch.AlarmSettingsConfigParameter.UsesDisplayUnit ? ch.DisplayUnit : ch.SensorUnit,
                            Reading = ch.AlarmSettings.AlarmSetpoint.Low
                        };
                        alarmConditions.Add(alarmCondition);
                    }
                }
            }

            return alarmConditions;
        }

        public static bool HasReachedAlarmThreshold(this double value, AlarmCondition condition)
        {
            bool result = false;
            // Any Threshold other than Above or Below leaves the result false.
            switch (condition.Threshold)
            {
                case AlarmRuleThreshold.Above:
                    // The comparison is inclusive: with Reading 30, a value of exactly 30 already
                    // counts as reached.
                    result = value >= condition.Reading;
                    break;
                case AlarmRuleThreshold.Below:
                    result = value <= condition.Reading;
                    break;
            }

            return result;
        }
    }
}
