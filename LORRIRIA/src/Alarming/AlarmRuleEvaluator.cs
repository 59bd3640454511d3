using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using VelleNix.Units;
using LORRIRIA.Reports;

namespace LORRIRIA.Alarming
{
    /// <summary>
    /// Decides, from the real-time readings, which conditions of an alarm rule are met and whether
    /// the rule raises now.
    /// </summary>
    public static class AlarmRuleEvaluator
    {
        /// <summary>
        /// Evaluates the rule against the datasets at <paramref name="now"/> (local time) and keeps
        /// its trigger state: a met rule raises when it has not triggered yet, or, with a custom
        /// frequency, again once CustomAlarmActionTime CustomAlarmActionInterval have passed since
        /// its last trigger; a rule no longer met clears. Returns true when the rule raises now.
        /// </summary>
        /// <param name="metConditions">One pair per met condition, in rule order, with its device results.</param>
        /// <param name="isNoReadingsIgnored">Devices whose no-readings checks are skipped; null skips none.</param>
        public static bool Evaluate(AlarmRule rule, IEnumerable<Dataset> datasets, DateTime now,
            out List<AlarmConditionParametersPair> metConditions, Func<Device, bool> isNoReadingsIgnored = null)
        {
            metConditions = GetMetConditions(rule, datasets.ToList(), now, isNoReadingsIgnored);
            // All conditions must be met, or any one of them.
            bool met = metConditions.Count > 0 && (!rule.AllConditions || metConditions.Count == rule.AlarmConditions.Count);
            if (!met)
            {
                rule.HasTriggered = false;
                return false;
            }

            if (rule.HasTriggered && (rule.ActionFrequency != AlarmActionFrequency.Custom
                || (now - rule.LastTrigger).TotalSeconds < ToSeconds(rule.CustomAlarmActionTime, rule.CustomAlarmActionInterval)))
            {
                return false;
            }

            rule.HasTriggered = true;
            rule.LastTrigger = now;
            return true;
        }

        /// <summary>
        /// Each condition is checked against every dataset whose device it names (a blank serial
        /// names every device of its model), and is met when at least one of them meets it.
        /// </summary>
        public static List<AlarmConditionParametersPair> GetMetConditions(AlarmRule rule, IList<Dataset> datasets, DateTime now,
            Func<Device, bool> isNoReadingsIgnored = null)
        {
            List<AlarmConditionParametersPair> metConditions = new List<AlarmConditionParametersPair>();
            foreach (AlarmCondition condition in rule.AlarmConditions)
            {
                if (condition.ConditionDevice == null)
                    continue;

                AlarmConditionParametersPair pair = new AlarmConditionParametersPair(condition);
                foreach (Dataset dataset in datasets.Where(a => condition.ConditionDevice.Equals(a.Device)))
                {
                    MetAlarmCondition result;
                    if (condition.IsNoReadingsCheck)
                        result = isNoReadingsIgnored != null && isNoReadingsIgnored(dataset.Device) ? null : CheckNoReadings(condition, dataset, now);
                    else
                        result = CheckReadings(condition, dataset);

                    if (result != null)
                        pair.DeviceResults.Add(result);
                }

                if (pair.DeviceResults.Count > 0)
                    metConditions.Add(pair);
            }
            return metConditions;
        }

        /// <summary>
        /// A no-readings check is met when the dataset's last reading (or, with none, the dataset's
        /// creation) is at least Amount Interval before <paramref name="now"/>.
        /// </summary>
        private static MetAlarmCondition CheckNoReadings(AlarmCondition condition, Dataset dataset, DateTime now)
        {
            DateTime last = dataset.Count > 0 ? dataset.EndTime : dataset.DownloadTime;
            if ((now.ToUniversalTime() - last.ToUniversalTime()).TotalSeconds < condition.GetTimeThresholdInSeconds())
                return null;
            return new NoReadingsMetAlarmCondition(dataset, dataset.Count - 1);
        }

        /// <summary>
        /// Readings are compared in the condition's unit. ChangesBy is met when the last reading
        /// differs from the one before by at least Reading (either way). Above and Below are met
        /// when the readings up to the last one have stayed at or beyond Reading for Amount readings, or
        /// for Amount of time from the first such reading to the last.
        /// </summary>
        private static MetAlarmCondition CheckReadings(AlarmCondition condition, Dataset dataset)
        {
            int last = dataset.Count - 1;
            int channel = condition.ConditionIndex;
            if (last < 0 || channel < 0 || channel >= dataset.Device.Channels.Count)
                return null;

            Unit unit = condition.Unit ?? dataset.Device.Channels[channel].DisplayUnit;
            if (condition.Threshold == AlarmRuleThreshold.ChangesBy)
            {
                if (last < 1)
                    return null;
                double change = Value(dataset, last, channel, unit) - Value(dataset, last - 1, channel, unit);
                return Math.Abs(change) >= condition.Reading ? new ChangesByMetAlarmCondition(dataset, last, channel, unit) : null;
            }

            // Walks back from the last reading while the readings reach the threshold (HasReachedAlarmThreshold), and
            // stops at the first reading from which the state has held long enough.
            double seconds = condition.GetTimeThresholdInSeconds();
            for (int first = last; first >= 0 && IsBeyond(condition, Value(dataset, first, channel, unit)); first--)
            {
                bool held = condition.Interval == AlarmRuleThresholdInterval.Readings
                    ? last - first + 1 >= condition.Amount
                    : (dataset.Readings[last].TimeStamp - dataset.Readings[first].TimeStamp).TotalSeconds >= seconds;
                if (held)
                    return new ThresholdMetAlarmCondition(dataset, last, channel, unit, first);
            }
            return null;
        }

        private static bool IsBeyond(AlarmCondition condition, double value)
        {
            return value.HasReachedAlarmThreshold(condition);
        }

        private static double Value(Dataset dataset, int index, int channel, Unit unit)
        {
            return DatasetConversionHelper.ConvertSingleReading(index, dataset, channel, unit);
        }

        /// <summary>
        /// As AlarmCondition.GetTimeThresholdInSeconds: any other interval counts as seconds.
        /// </summary>
        private static double ToSeconds(int amount, AlarmRuleThresholdInterval interval)
        {
            switch (interval)
            {
                case AlarmRuleThresholdInterval.Minutes:
                    return amount * 60;
                case AlarmRuleThresholdInterval.Hours:
                    return amount * 60 * 60;
                default:
                    return amount;
            }
        }
    }
}
