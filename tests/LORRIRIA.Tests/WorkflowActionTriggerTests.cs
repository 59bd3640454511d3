using System;
using System.Reflection;
using System.Runtime.Serialization;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Workflows.WorkFlowTriggers;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Slips found by following the workflow, alarm and e-mail jobs: a create-report action's
    /// description follows the reports and places ticked in its popup; a time trigger fires
    /// from its first run on, and a yearly one only in the years of its interval.
    /// </summary>
    public class WorkflowActionTriggerTests
    {
        [Fact]
        public void ACreateReportActionsDescriptionFollowsWhatIsTicked()
        {
            var action = new CreateReportWorkFlowAction();
            Assert.Equal(WorkflowsRes.ReportsActionInvalidDesc, action.Description);

            action.CreateGraph = true;
            action.SaveToDatabase = true;

            Assert.Equal(string.Format(WorkflowsRes.ReportsActionSaveDBFormat, WorkflowsRes.GraphLowercase), action.Description);
        }

        // A time trigger with its fields set directly: the setters rebuild the description, which
        // reads a WPF value converter that Mono lacks.
        static TimeWorkFlowTrigger TimeTrigger(params (string, object)[] fields)
        {
            var trigger = (TimeWorkFlowTrigger)FormatterServices.GetUninitializedObject(typeof(TimeWorkFlowTrigger));
            foreach (var field in fields)
                typeof(TimeWorkFlowTrigger).GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trigger, field.Item2);
            return trigger;
        }

        // The minute check the workflow's timer makes, at a given time.
        static bool FiresAt(TimeWorkFlowTrigger trigger, DateTime now) =>
            (bool)typeof(TimeWorkFlowTrigger).GetMethod("TestDate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(trigger, new object[] { now });

        [Fact]
        public void AYearlyTimeTriggerFiresOnlyInTheYearsOfItsInterval()
        {
            // 15 March at 09:30 every second year from 2035.
            var trigger = TimeTrigger(("_Recurrence", Recurrence.Yearly), ("_Time", new DateTime(2035, 3, 15, 9, 30, 0)),
                ("_DayInterval", 15), ("_MonthOfYear", RecurrenceMonthOfYear.March), ("_YearInterval", 2));

            Assert.False(FiresAt(trigger, new DateTime(2036, 3, 15, 9, 30, 20)));
            Assert.True(FiresAt(trigger, new DateTime(2037, 3, 15, 9, 30, 20)));
        }

        [Fact]
        public void AYearlyTimeTriggerOnADayItsMonthNeverHasIsInvalid()
        {
            // 30 February every year.
            var trigger = TimeTrigger(("_Recurrence", Recurrence.Yearly), ("_Time", new DateTime(2035, 1, 10, 9, 30, 0)),
                ("_DayInterval", 30), ("_MonthOfYear", RecurrenceMonthOfYear.February), ("_YearInterval", 1));

            Assert.False(trigger.IsValid());
        }

        [Fact]
        public void ATimeTriggerDoesNotFireBeforeItsFirstRun()
        {
            // Every day at 09:30 from Wednesday 10 January 2035.
            var trigger = TimeTrigger(("_Recurrence", Recurrence.Daily), ("_Time", new DateTime(2035, 1, 10, 9, 30, 0)), ("_DayInterval", 1));

            Assert.False(FiresAt(trigger, new DateTime(2035, 1, 8, 9, 30, 0)));
            Assert.True(FiresAt(trigger, new DateTime(2035, 1, 10, 9, 30, 0)));
        }
    }
}
