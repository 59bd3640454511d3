/*
 * Turns a device's per-channel alarm settings into alarm conditions and tests readings against
 * them. GetEnabledAlarmConditions makes up to two conditions per channel, one for each enabled
 * high or low alarm. HasReachedAlarmThreshold compares a value with a condition's Reading in the
 * direction given by its Threshold.
 */
using System.Collections.Generic;
using VelleNix;
using VelleNix.Channels;
using LORRIRIA.Alarming;

namespace LORRIRIA
{
    public static class RealTimeExtensions
    {
        /// <summary>
        /// Builds the whole list at once. A channel with both alarms enabled yields two conditions
        /// with the same ConditionIndex, the high one first.
        /// </summary>
        public static IEnumerable<AlarmCondition> GetEnabledAlarmConditions(this Device device)
        {
            var conditions = new List<AlarmCondition>();

            // The loop index becomes ConditionIndex, so each condition points to its channel by
            // position in device.Channels.
            for (var i = 0; i < device.Channels.Count; i++)
            {
                var channel = device.Channels[i];

                if (channel.AlarmSettings == null)
                    continue;

                if (channel.AlarmSettings.Status.IsHighAlarmEnabled)
                {
                    // The cast drops any fraction of the delay, so 2.9 s becomes an Amount of 2.
                    // The unit is the display unit or the sensor unit, depending on the channel's
                    // config parameter.
                    var condition = new AlarmCondition
                    {
                        ConditionDevice = new ConditionDevice(device),
                        ConditionIndex = i,
                        Interval = AlarmRuleThresholdInterval.Seconds,
                        Amount = (int) channel.AlarmSettings.Delay.TotalSeconds,
                        Threshold = AlarmRuleThreshold.Above,
                        Unit = channel.AlarmSettingsConfigParameter.UsesDisplayUnit
                            ? channel.DisplayUnit
                            : channel.SensorUnit,
                        Reading = channel.AlarmSettings.AlarmSetpoint.High
                    };
                    conditions.Add(condition);
                }

                if (channel.AlarmSettings.Status.IsLowAlarmEnabled)
                {
                    var condition = new AlarmCondition
                    {
                        ConditionDevice = new ConditionDevice(device),
                        ConditionIndex = i,
                        Interval = AlarmRuleThresholdInterval.Seconds,
                        Amount = (int) channel.AlarmSettings.Delay.TotalSeconds,
                        Threshold = AlarmRuleThreshold.Below,
                        Unit = channel.AlarmSettingsConfigParameter.UsesDisplayUnit
                            ? channel.DisplayUnit
                            : channel.SensorUnit,
                        Reading = channel.AlarmSettings.AlarmSetpoint.Low
                    };
                    conditions.Add(condition);
                }
            }

            return conditions;
        }

        /// <summary>
        /// Both limits are inclusive: with a Reading of 30, a value of 30 reaches an Above
        /// condition and a Below condition. Any other Threshold value leaves the result false.
        /// </summary>
        public static bool HasReachedAlarmThreshold(this double value, AlarmCondition condition)
        {
            var reached = false;
            switch (condition.Threshold)
            {
                case AlarmRuleThreshold.Above:
                    reached = value >= condition.Reading;
                    break;
                case AlarmRuleThreshold.Below:
                    reached = value <= condition.Reading;
                    break;
            }

            return reached;
        }
    }
}
