/*
 * Turns a device's per-channel alarm settings into alarm conditions, and tests a reading against
 * one of those conditions. GetEnabledAlarmConditions fills each condition with the channel
 * position, delay, unit and setpoint. HasReachedAlarmThreshold later compares a value with a
 * condition's Reading, using its Above or Below threshold.
 */
using VelleNix;
using VelleNix.Channels;
using LORRIRIA.Alarming;
using System.Collections.Generic;


namespace LORRIRIA
{
    public static class RealTimeExtensions
    {
        /// <summary>
        /// Return a list of Alarm Conditions for a given device
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static IEnumerable<AlarmCondition> GetEnabledAlarmConditions(this VelleNix.Device device)
        {
            List<AlarmCondition> conditions = new List<AlarmCondition>();
            // An indexed loop is used so that each condition's ConditionIndex records the
            // channel's position in device.Channels. A channel with both alarms enabled yields two
            // conditions, high first. A device with no channels yields an empty list.
            for (int i = 0; i < device.Channels.Count; i++)
            {
                Channel channel = device.Channels[i];

                //If the channel does not have alarm settings, skips current channel
                if (channel.AlarmSettings == null)
                    continue;

                // Amount is the alarm delay in whole seconds, truncated by the int cast, so a 90.7
                // second delay becomes 90. Unit is the display unit when the alarm config says it
                // uses it, and the sensor unit otherwise.
                if (channel.AlarmSettings.Status.IsHighAlarmEnabled)
                {
                    //create and add a high alarm condition
                    AlarmCondition highConditionalAlarm = new AlarmCondition
                    {
                        ConditionDevice = new ConditionDevice(device),
                        ConditionIndex = i,
                        Interval = AlarmRuleThresholdInterval.Seconds,
                        Amount = (int)channel.AlarmSettings.Delay.TotalSeconds,
                        Threshold = AlarmRuleThreshold.Above,
                        Unit = channel.AlarmSettingsConfigParameter.UsesDisplayUnit ? channel.DisplayUnit : channel.SensorUnit,
                        Reading = channel.AlarmSettings.AlarmSetpoint.High,
                    };

                    conditions.Add(highConditionalAlarm);
                }

                // Built exactly like the high condition except for the Below threshold and the low
                // setpoint as Reading.
                if (channel.AlarmSettings.Status.IsLowAlarmEnabled)
                {
                    //create and add a low alarm condition
                    AlarmCondition lowConditionalAlarm = new AlarmCondition
                    {
                        ConditionDevice = new ConditionDevice(device),
                        ConditionIndex = i,
                        Interval = AlarmRuleThresholdInterval.Seconds,
                        Amount = (int)channel.AlarmSettings.Delay.TotalSeconds,
                        Threshold = AlarmRuleThreshold.Below,
                        Unit = channel.AlarmSettingsConfigParameter.UsesDisplayUnit ? channel.DisplayUnit : channel.SensorUnit,
                        Reading = channel.AlarmSettings.AlarmSetpoint.Low,
                    };

                    conditions.Add(lowConditionalAlarm);
                }
            }

            return conditions;
        }

        /// <summary>
        /// Checks if the reading has reached the alarm condition
        /// </summary>
        /// <param name="value"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static bool HasReachedAlarmThreshold(this double value, AlarmCondition condition)
        {
            bool hasReached = false;
            switch (condition.Threshold)
            {
                case AlarmRuleThreshold.Above:
                    // The check is inclusive: with Reading 30, a value of exactly 30 counts as
                    // reached for an Above condition.
                    hasReached = (value >= condition.Reading);
                    break;
                case AlarmRuleThreshold.Below:
                    // Also inclusive: with Reading 5, a value of 5 reaches a Below condition.
                    hasReached = (value <= condition.Reading);
                    break;
                // Any other threshold value leaves hasReached false, so the reading is reported as
                // not reaching the alarm.
                default:
                    break;
            }

            return hasReached;
        }
    }
}
