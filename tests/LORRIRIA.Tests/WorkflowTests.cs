using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using LoggerDevice;
using LORRIRIA.Properties;
using LORRIRIA.Workflows;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTargets;
using LORRIRIA.Workflows.WorkFlowTriggers;
using VelleNix;
using VelleNix.Communications;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The rules the workflows run on: when a time trigger fires and fires next, which devices a
    /// serial or ID target picks, a workflow run by a device-connected trigger for its targets only,
    /// a failing action retried and recorded, and a manual run stopping the connected logger on a port.
    /// </summary>
    public class WorkflowTests
    {
        /// <summary>
        /// A virtual CryoTemp logger with the given serial and ID, the two values the serial and ID
        /// targets match on.
        /// </summary>
        static Device Logger(string serial, string id)
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.CryoTemp);
            device.SerialNumber = serial;
            device.ID = id;
            return device;
        }

        // A time trigger with its fields set directly: its property setters rebuild the description,
        // which reads a WPF value converter that Mono lacks.
        static TimeWorkFlowTrigger TimeTrigger(Recurrence recurrence, DateTime time, int dayInterval = 1, RecurrenceDayOfWeek days = RecurrenceDayOfWeek.None, int weekInterval = 1)
        {
            // GetUninitializedObject skips the constructor and field initializers, so only the
            // fields set below hold values and every other field stays at its default.
            var trigger = (TimeWorkFlowTrigger)FormatterServices.GetUninitializedObject(typeof(TimeWorkFlowTrigger));
            var values = new Dictionary<string, object>
            {
                { "_Recurrence", recurrence }, { "_Time", time }, { "_DayInterval", dayInterval }, { "_DayOfWeekF", days },
                { "_WeekInterval", weekInterval }, { "_MonthInterval", 1 }, { "_YearInterval", 1 },
            };
            // The keys must match the private field names exactly: for an unknown name GetField
            // returns null and SetValue throws NullReferenceException.
            foreach (var pair in values)
                typeof(TimeWorkFlowTrigger).GetField(pair.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trigger, pair.Value);
            return trigger;
        }

        [Fact]
        public void DailyTriggerNextRunsOnTheNextDayOfItsIntervalAtItsTime()
        {
            // The first run is ten days back at 09:30. With runs every three days, day 9 from the
            // start was yesterday and day 12, two days from today at 09:30, is the next run.
            DateTime start = DateTime.Now.Date.AddDays(-10).AddHours(9).AddMinutes(30);
            // Taken after the start time and before the call, so a run computed for the current
            // moment still counts as not before it.
            DateTime before = DateTime.Now;

            DateTime next = TimeTrigger(Recurrence.Daily, start, dayInterval: 3).GetNextTriggerTime();

            // The window is one interval long: a run already past, or one a whole interval or more
            // ahead, fails it.
            Assert.True(next >= before && next < before.AddDays(3));
            Assert.Equal(start.TimeOfDay, next.TimeOfDay);
            Assert.Equal(0, (next.Date - start.Date).Days % 3);
        }

        [Fact]
        public void WeeklyTriggerNextRunsInTheNextWeekOfItsInterval()
        {
            // Mondays every third week, first run five weeks ago: the next run is in week 6.
            DateTime start = DateTime.Now.Date.AddDays(-(int)DateTime.Now.DayOfWeek - 35 + 1).AddHours(8);

            DateTime next = TimeTrigger(Recurrence.Weekly, start, days: RecurrenceDayOfWeek.Monday, weekInterval: 3).GetNextTriggerTime();

            // Runs fall in weeks 0, 3 and 6 from the start. Week 3 has passed, so the next run is
            // the start plus 6 × 7 = 42 days.
            Assert.Equal(start.AddDays(42), next);
        }

        // The minute check the workflow's timer makes through SyncWorkFlowTrigger.Test, at a given time.
        static bool FiresAt(TimeWorkFlowTrigger trigger, DateTime now) =>
            (bool)typeof(TimeWorkFlowTrigger).GetMethod("TestDate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trigger, new object[] { now });

        [Fact]
        public void TimeTriggerFiresOnlyInItsMinuteOnTheDaysOfItsRecurrence()
        {
            // Every third day at 09:30 from Monday 1 Jan 2035.
            var daily = TimeTrigger(Recurrence.Daily, new DateTime(2035, 1, 1, 9, 30, 0), dayInterval: 3);
            // 7 Jan is six days after the start, a multiple of three. Forty-five seconds in is
            // still within the 09:30 minute.
            Assert.True(FiresAt(daily, new DateTime(2035, 1, 7, 9, 30, 45)));
            // The next minute no longer fires.
            Assert.False(FiresAt(daily, new DateTime(2035, 1, 7, 9, 31, 0)));
            // 8 Jan is seven days on, not a multiple of three.
            Assert.False(FiresAt(daily, new DateTime(2035, 1, 8, 9, 30, 0)));

            // Fridays and Saturdays every other week.
            var weekly = TimeTrigger(Recurrence.Weekly, new DateTime(2035, 1, 1, 8, 0, 0), days: RecurrenceDayOfWeek.Friday | RecurrenceDayOfWeek.Saturday, weekInterval: 2);
            // 5 Jan is the Friday of the starting week.
            Assert.True(FiresAt(weekly, new DateTime(2035, 1, 5, 8, 0, 0)));
            // 12 Jan is a Friday in the skipped week.
            Assert.False(FiresAt(weekly, new DateTime(2035, 1, 12, 8, 0, 0)));
            // 20 Jan is a Saturday two weeks on.
            Assert.True(FiresAt(weekly, new DateTime(2035, 1, 20, 8, 0, 0)));
            // 21 Jan is a Sunday, a day that isn't flagged.
            Assert.False(FiresAt(weekly, new DateTime(2035, 1, 21, 8, 0, 0)));

            // Day 31 runs on the last day of a shorter month.
            var monthly = TimeTrigger(Recurrence.Monthly, new DateTime(2035, 1, 10, 10, 0, 0), dayInterval: 31);
            Assert.True(FiresAt(monthly, new DateTime(2035, 2, 28, 10, 0, 0)));
            Assert.False(FiresAt(monthly, new DateTime(2035, 2, 27, 10, 0, 0)));

            var once = TimeTrigger(Recurrence.OneOff, new DateTime(2035, 1, 1, 8, 0, 0));
            Assert.True(FiresAt(once, new DateTime(2035, 1, 1, 8, 0, 0)));
            Assert.False(FiresAt(once, new DateTime(2035, 1, 2, 8, 0, 0)));
        }

        [Fact]
        public void FirstRunFitsTheRecurrence()
        {
            // 1 Jan 2035 is a Monday: the first flagged weekday after it is Friday the 5th.
            var weekly = TimeTrigger(Recurrence.Weekly, new DateTime(2035, 1, 1, 8, 0, 0), days: RecurrenceDayOfWeek.Friday | RecurrenceDayOfWeek.Saturday);
            Assert.Equal(new DateTime(2035, 1, 5, 8, 0, 0), weekly.GetNextTriggerTime());

            // Day 31 of a month runs on the last day of a shorter one.
            var monthly = TimeTrigger(Recurrence.Monthly, new DateTime(2035, 2, 10, 10, 0, 0), dayInterval: 31);
            // The start, 10 Feb, falls before the 28th, so the first run is in February itself.
            Assert.Equal(new DateTime(2035, 2, 28, 10, 0, 0), monthly.GetFirstTriggerTime());

            // A one-off run has no next run once it has passed.
            Assert.Equal(default(DateTime), TimeTrigger(Recurrence.OneOff, DateTime.Now.AddDays(-1)).GetNextTriggerTime());
        }

        [Fact]
        public void TargetsSelectTheirDevices()
        {
            Device freezer = Logger("A1001", "Freezer 2");
            Device fridge = Logger("A1002", "Fridge");

            // Serials match without regard to case: "a1001" selects "A1001".
            var serial = new SerialWorkFlowTarget { Serial = "a1001" };
            Assert.True(serial.IncludeInRule(freezer));
            Assert.False(serial.IncludeInRule(fridge));

            // This target matches on the device ID, not on the serial.
            var id = new DeviceIDWorkFlowTarget { DeviceID = "Freezer 2" };
            Assert.True(id.IncludeInRule(freezer));
            Assert.False(id.IncludeInRule(fridge));

            // The device-type and device-and-serial targets aren't exercised: the one's type initializer
            // and the other's model setter read PrivateLabel's label info, which holds a PresentationCore
            // image, which Mono lacks.
        }

        [Fact]
        public async Task AnEnabledWorkflowRunsItsActionsOnTheConnectingLoggerItsTriggerTargets()
        {
            var action = new CountingAction(false);
            var workflow = new WorkFlow { Name = "On connect", Settings = new WorkflowSettings() };
            workflow.Triggers.Add(new DeviceConnectedWorkFlowTrigger { Target = new SerialWorkFlowTarget { Serial = "A1001" } });
            workflow.Actions.Add(action);
            Device other = Logger("A1002", "Fridge");
            Device targeted = Logger("A1001", "Freezer 2");
            try
            {
                // A connection made while the workflow is disabled must leave no run behind. A
                // queued one would put the targeted device in Devices twice.
                DeviceManager.AttachedDevices.Add(targeted);
                DeviceManager.AttachedDevices.Remove(targeted);
                workflow.Enabled = true;
                // This device connects first and isn't targeted, so it must never reach the
                // action.
                DeviceManager.AttachedDevices.Add(other);
                DeviceManager.AttachedDevices.Add(targeted);

                // Waits at most ten seconds for the first run. If the delay wins, Assert.Same
                // fails.
                Assert.Same(action.Ran.Task, await Task.WhenAny(action.Ran.Task, Task.Delay(TimeSpan.FromSeconds(10))));
                // Leaves time for any further, unwanted runs to land before the device list is
                // checked.
                await Task.Delay(200);
                // Taken under the same lock Execute adds under.
                lock (action.Devices) Assert.Equal(new[] { targeted }, action.Devices);
            }
            finally
            {
                // AttachedDevices is static, so the devices are removed here to keep them out of
                // other tests. The workflow is disabled first, so it doesn't see the removals.
                workflow.Enabled = false;
                DeviceManager.AttachedDevices.Remove(other);
                DeviceManager.AttachedDevices.Remove(targeted);
            }
        }

        [Fact]
        public void SavedWorkflowsLoadBackWithTheirTargetsAndActions()
        {
            var workflow = new WorkFlow { Name = "On connect", Settings = new WorkflowSettings() };
            workflow.Triggers.Add(new DeviceConnectedWorkFlowTrigger { Target = new AllDevicesWorkFlowTarget() });
            workflow.Actions.Add(new QuickStartDeviceWorkFlowAction());
            workflow.Actions.Add(new StopDeviceWorkFlowAction());
            // GetTempFileName creates the file. The finally block deletes it whether or not the
            // asserts pass.
            string file = System.IO.Path.GetTempFileName();
            try
            {
                Helper_Classes.SerializerHelper.SerializePreferencesFile(file, new System.Collections.ObjectModel.ObservableCollection<WorkFlow> { workflow });
                var loaded = Assert.Single((System.Collections.ObjectModel.ObservableCollection<WorkFlow>)Helper_Classes.SerializerHelper.DeserializePreferencesFile(file));

                Assert.Equal("On connect", loaded.Name);
                // Checks that the target's concrete type survives the file, not just the trigger.
                Assert.IsType<AllDevicesWorkFlowTarget>(Assert.Single(loaded.Triggers).Target);
                // The actions come back in the order they were saved.
                Assert.Collection(loaded.Actions, a => Assert.IsType<QuickStartDeviceWorkFlowAction>(a), a => Assert.IsType<StopDeviceWorkFlowAction>(a));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void ASavedAllConditionsWorkflowLoadsBackAsAllConditionsAndADuplicateKeepsItsSettings()
        {
            var workflow = new WorkFlow { Name = "Both", TriggerMode = WorkFlowTriggerMode.And, OverrideDefaultSettings = true, Settings = new WorkflowSettings { ActionRetryCount = 7 } };
            workflow.Triggers.Add(new DeviceConnectedWorkFlowTrigger { Target = new AllDevicesWorkFlowTarget() });
            workflow.Actions.Add(new StopDeviceWorkFlowAction());
            string file = System.IO.Path.GetTempFileName();
            try
            {
                Helper_Classes.SerializerHelper.SerializePreferencesFile(file, new System.Collections.ObjectModel.ObservableCollection<WorkFlow> { workflow });
                var loaded = Assert.Single((System.Collections.ObjectModel.ObservableCollection<WorkFlow>)Helper_Classes.SerializerHelper.DeserializePreferencesFile(file));
                // The "all conditions" mode must survive the file, not fall back to another mode.
                Assert.Equal(WorkFlowTriggerMode.And, loaded.TriggerMode);
            }
            finally
            {
                System.IO.File.Delete(file);
            }

            // The clone is taken from the workflow in memory, not from the one loaded back.
            var duplicate = workflow.Clone();
            Assert.True(duplicate.OverrideDefaultSettings);
            Assert.Equal(7, duplicate.Settings.ActionRetryCount);
            // The clone gets its own settings object, so editing one workflow's settings leaves
            // the other's alone.
            Assert.NotSame(workflow.Settings, duplicate.Settings);
        }

        /// <summary>
        /// Counts its runs, records each run's devices and completes Ran on the first run. When
        /// Fails is set it throws after recording, so a failed attempt is still counted.
        /// </summary>
        class CountingAction : WorkFlowAction
        {
            public readonly bool Fails;
            public int Runs;
            public readonly List<Device> Devices = new List<Device>();
            public readonly TaskCompletionSource<bool> Ran = new TaskCompletionSource<bool>();
            public CountingAction(bool fails) { Fails = fails; }
            public override string Name => Fails ? "Failing" : "Next";
            public override void Execute(WorkFlowExecutionResult result)
            {
                Runs++;
                lock (Devices) Devices.AddRange(result.DistinctDevices);
                // TrySetResult, because SetResult would throw on a second run.
                Ran.TrySetResult(true);
                if (Fails) throw new InvalidOperationException("device busy");
            }
            /// <summary>
            /// A clone keeps only Fails and starts with no runs and no devices.
            /// </summary>
            public override WorkFlowAction Clone() => new CountingAction(Fails);
        }

        [Fact]
        public void AFailingActionIsRetriedThenRecordedAndStopsTheRest()
        {
            var failing = new CountingAction(true);
            var next = new CountingAction(false);
            // One retry: the failing action runs 1 + 1 = 2 times.
            var workflow = new WorkFlow { Name = "Nightly", Settings = new WorkflowSettings { IsActionRetryEnabled = true, ActionRetryCount = 1 } };
            workflow.Actions.Add(failing);
            workflow.Actions.Add(next);
            workflow.Enabled = true;
            try
            {
                // Called directly with no trigger results. The asserts right after it rely on the
                // actions having finished when Invoke returns.
                typeof(WorkFlow).GetMethod("ExecuteActions", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(workflow, new object[] { new List<TriggerExecutionResult>() });
            }
            finally
            {
                workflow.Enabled = false;
            }

            Assert.Equal(2, failing.Runs);
            // A failure stops the workflow before the next action.
            Assert.Equal(0, next.Runs);
            Assert.Same(failing, workflow.LastFailedAction);
            // The recorded result is built from the failing action's Name and its exception
            // message.
            Assert.Equal(string.Format(WorkflowsRes.ActionFailedFormat, "Failing", "device busy"), workflow.LastRunResult);
        }

        [Fact]
        public void TheStopActionStopsTheConnectedLoggerOfARun()
        {
            // A running RHTemp2000 on a port (the stand-in), found as the interface providers find it.
            // Quick start and download are not run: their usage statistics read the screen through WPF
            // (SystemParameters), and download's DatabaseManager reads Preferences, whose type
            // initializer reads the private label (WPF); real-time start opens MainWindow.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.RHTemp2000);
            logger.Configuration[0] |= 0x40;
            var stream = new LoggerStream(logger, WakeResponse.BB_2000Unprotected);
            var provider = new SingleDeviceProvider(stream);
            Device found = null;
            using (var attached = new ManualResetEventSlim())
            {
                // found is written before Set, so it holds the device once Wait returns true.
                provider.LoggerAttached += d => { found = d; attached.Set(); };
                provider.Enabled = true;
                Assert.True(attached.Wait(10000));
            }
            var workflow = new WorkFlow { Name = "Stop", Settings = new WorkflowSettings() };
            workflow.Triggers.Add(new DeviceConnectedWorkFlowTrigger());
            workflow.Actions.Add(new StopDeviceWorkFlowAction());
            DateTime before = DateTime.Now.AddSeconds(-1);
            try
            {
                DeviceManager.AttachedDevices.Add(found);
                workflow.Enabled = true;
                // A manual run. Completion is read from LastRunResult, waiting at most 30 seconds
                // for it to become non-empty.
                workflow.Run();
                Assert.True(SpinWait.SpinUntil(() => workflow.LastRunResult != string.Empty, 30000));
            }
            finally
            {
                workflow.Enabled = false;
                DeviceManager.AttachedDevices.Remove(found);
            }

            Assert.Equal(Resources.Success, workflow.LastRunResult);
            // Rebuilt from the configuration bytes on the stream, so the check is on what the stop
            // wrote to the logger, not on the object in memory.
            Device state = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, stream.Configuration);
            Assert.False(state.IsRunning);
            Assert.InRange(state.StopDate, before, DateTime.Now);
        }
    }
}
