using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LORRIRIA.Alarming;
using VelleNix;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// When a real-time alarm rule raises from its loggers' readings: a threshold held for its
    /// interval, a jump between consecutive readings, all conditions against any, a logger gone
    /// silent, and when a raised rule clears or raises again.
    /// </summary>
    public class AlarmRuleTests
    {
        /// <summary>
        /// Every reading time and every evaluation time in these tests is counted from this one
        /// local start.
        /// </summary>
        static readonly DateTime Start = new DateTime(2035, 1, 1, 8, 0, 0, DateTimeKind.Local);

        static Dataset Logger(string serial)
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.Temp101A);
            device.SerialNumber = serial;
            return new Dataset(device, new Device.ReadingRateInfo(10), true);
        }

        // Readings every 10 s, carrying on from the dataset's last one.
        static void Add(Dataset dataset, params double[] values)
        {
            // The first call starts at Start and later calls carry on 10 s after the last reading,
            // so calls chain into one evenly spaced series: Add(d, 25) then Add(d, 31, 32) gives
            // 08:00:00, 08:00:10 and 08:00:20.
            DateTime next = dataset.Count > 0 ? dataset.EndTime.AddSeconds(10) : Start;
            dataset.AddReadings(values.Select((v, i) => new Device.ReadingValue(new[] { new Device.ReadingData(v) }, next.AddSeconds(10 * i))).ToList());
        }

        // The device and channel are set through their fields: the setters look up the channel's
        // units, which reads the user's engineering units (Preferences, WPF).
        static AlarmCondition Condition(string serial, AlarmRuleThreshold threshold, double reading, int amount = 0,
            AlarmRuleThresholdInterval interval = AlarmRuleThresholdInterval.Seconds, bool noReadings = false)
        {
            var condition = new AlarmCondition { Threshold = threshold, Reading = reading, Amount = amount, Interval = interval };
            var device = new ConditionDevice(Device.DeviceModel.Temp101A, serial);
            Set(condition, "_conditionDevice", device);
            // An index one past the last channel is how these tests select the no-readings check;
            // index 0 watches the first channel.
            Set(condition, "_conditionIndex", noReadings ? device.Device.Channels.Count : 0);
            condition.Unit = device.Device.Channels[0].SensorUnit;
            return condition;
        }

        /// <summary>
        /// GetField returns null for a field that is not there, so renaming either private field
        /// fails here with a NullReferenceException.
        /// </summary>
        static void Set(AlarmCondition condition, string field, object value) =>
            typeof(AlarmCondition).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(condition, value);

        static AlarmRule Rule(bool allConditions, params AlarmCondition[] conditions)
        {
            var rule = new AlarmRule { AllConditions = allConditions };
            // Cleared first so the rule holds only the given conditions, whatever a new AlarmRule
            // starts with.
            rule.AlarmConditions.Clear();
            foreach (var condition in conditions)
                rule.AlarmConditions.Add(condition);
            return rule;
        }

        static bool Raises(AlarmRule rule, Dataset[] datasets, out List<AlarmConditionParametersPair> met, DateTime? now = null) =>
            AlarmRuleEvaluator.Evaluate(rule, datasets, now ?? datasets.Max(a => a.EndTime), out met);

        static bool Raises(AlarmRule rule, params Dataset[] datasets) => Raises(rule, datasets, out _);

        [Fact]
        public void AThresholdRaisesOnceHeldForItsIntervalAndClearsWhenAReadingFallsBack()
        {
            var freezer = Logger("A1001");
            var rule = Rule(true, Condition("A1001", AlarmRuleThreshold.Above, 30, 20, AlarmRuleThresholdInterval.Seconds));

            Add(freezer, 25);
            Assert.False(Raises(rule, freezer));
            // above from 08:00:10: held 0 s, then 10 s
            Add(freezer, 31);
            Assert.False(Raises(rule, freezer));
            Add(freezer, 32);
            Assert.False(Raises(rule, freezer));
            // held 20 s
            Add(freezer, 33);
            Assert.True(Raises(rule, new[] { freezer }, out var met));
            var result = Assert.IsType<ThresholdMetAlarmCondition>(Assert.Single(Assert.Single(met).DeviceResults));
            // FirstTime is where the run above began (the 31 at 08:00:10), not the reading that
            // completed the 20 s.
            Assert.Equal(Start.AddSeconds(10), result.FirstTime);
            Assert.Equal(31, result.FirstReading, 6);
            Assert.Equal(33, result.LastReading, 6);
            Assert.True(rule.HasTriggered);

            // still above: raised once only
            Add(freezer, 34);
            Assert.False(Raises(rule, freezer));
            Assert.True(rule.HasTriggered);

            // back below clears it, and the next run must hold its 20 s again
            Add(freezer, 29);
            Assert.False(Raises(rule, freezer));
            Assert.False(rule.HasTriggered);
            Add(freezer, 35, 35);
            Assert.False(Raises(rule, freezer));
            // The two 35s at 08:01:00 and 08:01:10 hold only 10 s; this third one, at 08:01:20,
            // makes 20 s.
            Add(freezer, 35);
            Assert.True(Raises(rule, freezer));

            // a count of readings, below the threshold
            var fridge = Logger("A1002");
            var below = Rule(true, Condition("A1002", AlarmRuleThreshold.Below, 2, 3, AlarmRuleThresholdInterval.Readings));
            Add(fridge, 1, 1);
            Assert.False(Raises(below, fridge));
            // A Readings interval counts readings rather than seconds: two at 1 fall short of 3,
            // the third meets it.
            Add(fridge, 1);
            Assert.True(Raises(below, fridge));
        }

        [Fact]
        public void AReadingAtTheThresholdReachesIt()
        {
            var freezer = Logger("A1001");
            Add(freezer, 30);
            // The threshold itself counts for both directions: a reading of exactly 30 meets Above
            // 30 and Below 30.
            Assert.True(Raises(Rule(true, Condition("A1001", AlarmRuleThreshold.Above, 30)), freezer));
            Assert.True(Raises(Rule(true, Condition("A1001", AlarmRuleThreshold.Below, 30)), freezer));
        }

        [Fact]
        public void ACustomFrequencyRaisesAgainAfterItsTimeWhileMet()
        {
            var freezer = Logger("A1001");
            var rule = Rule(true, Condition("A1001", AlarmRuleThreshold.Above, 30));
            rule.ActionFrequency = AlarmActionFrequency.Custom;
            rule.CustomAlarmActionTime = 1;
            rule.CustomAlarmActionInterval = AlarmRuleThresholdInterval.Minutes;

            Add(freezer, 31);
            Assert.True(Raises(rule, new[] { freezer }, out _, Start));
            Add(freezer, 31, 31, 31, 31, 31);
            // Still met 50 s after the first raise, but under the one-minute custom frequency it
            // stays quiet.
            Assert.False(Raises(rule, new[] { freezer }, out _, Start.AddSeconds(50)));
            // At 60 s it raises again, and LastTrigger moves to the now passed in.
            Assert.True(Raises(rule, new[] { freezer }, out _, Start.AddSeconds(60)));
            Assert.Equal(Start.AddSeconds(60), rule.LastTrigger);
        }

        [Fact]
        public void AChangesByConditionRaisesOnAJumpBetweenConsecutiveReadings()
        {
            var freezer = Logger("A1001");
            var rule = Rule(true, Condition("A1001", AlarmRuleThreshold.ChangesBy, 5));

            Add(freezer, 20);
            Assert.False(Raises(rule, freezer));
            Add(freezer, 23);
            Assert.False(Raises(rule, freezer));
            // Only consecutive readings are compared: 20 to 23 is 3, and 23 to 28 is exactly 5,
            // which is enough.
            Add(freezer, 28);
            Assert.True(Raises(rule, new[] { freezer }, out var met));
            var result = Assert.IsType<ChangesByMetAlarmCondition>(Assert.Single(Assert.Single(met).DeviceResults));
            Assert.Equal(23, result.ReadingBefore, 6);
            Assert.Equal(28, result.ReadingAfter, 6);

            // a small step clears it; a fall by as much raises again
            Add(freezer, 27);
            Assert.False(Raises(rule, freezer));
            // 27 to 21 is a fall of 6, so a drop meets ChangesBy as a rise does.
            Add(freezer, 21);
            Assert.True(Raises(rule, freezer));
        }

        [Fact]
        public void AllConditionsMustBeMetOrAnyOne()
        {
            var freezer = Logger("A1001");
            var fridge = Logger("A1002");
            var hot = Condition("A1001", AlarmRuleThreshold.Above, 30);
            var cold = Condition("A1002", AlarmRuleThreshold.Below, 0);
            var all = Rule(true, hot, cold);
            var any = Rule(false, hot, cold);

            Add(freezer, 31);
            Add(fridge, 5);
            Assert.False(Raises(all, freezer, fridge));
            Assert.True(Raises(any, new[] { freezer, fridge }, out var met));
            // With any, met lists only the conditions that are met, here hot alone.
            Assert.Same(hot, Assert.Single(met).Condition);

            Add(fridge, -1);
            Assert.True(Raises(all, new[] { freezer, fridge }, out met));
            // With all, met lists every condition in the rule's order.
            Assert.Equal(new[] { hot, cold }, met.Select(a => a.Condition));

            // a condition with no serial watches every logger of its model
            var anyLogger = Rule(true, Condition(string.Empty, AlarmRuleThreshold.Above, 30));
            Assert.True(Raises(anyLogger, new[] { freezer, fridge }, out met));
            // Both loggers share the condition's model, but only the freezer is above 30, so it
            // alone is reported.
            Assert.Same(freezer, Assert.Single(Assert.Single(met).DeviceResults).Dataset);
        }

        [Fact]
        public void ANoReadingsCheckIsMetOnceTheLoggerHasBeenSilentForItsInterval()
        {
            var freezer = Logger("A1001");
            var rule = Rule(true, Condition("A1001", AlarmRuleThreshold.Above, 0, 5, AlarmRuleThresholdInterval.Minutes, noReadings: true));
            Add(freezer, 20);

            // Silence counts from the last reading at Start: 4 minutes falls short, and exactly 5
            // meets the interval.
            Assert.False(Raises(rule, new[] { freezer }, out _, Start.AddMinutes(4)));
            Assert.True(Raises(rule, new[] { freezer }, out var met, Start.AddMinutes(5)));
            Assert.Equal(Start, Assert.IsType<NoReadingsMetAlarmCondition>(Assert.Single(Assert.Single(met).DeviceResults)).LastReadingTime);

            // a device whose no-readings alarm is ignored
            Assert.False(AlarmRuleEvaluator.Evaluate(rule, new[] { freezer }, Start.AddMinutes(9), out met, device => device == freezer.Device));
            Assert.Empty(met);
        }
    }
}
