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
    /// description follows the reports and places ticked in its popup; a yearly time trigger
    /// fires only in the years of its interval.
    /// </summary>
    public class WorkflowHuntTests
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

        [Fact]
        public void AYearlyTimeTriggerFiresOnlyInTheYearsOfItsInterval()
        {
            // 15 March at 09:30 every second year from 2035. Fields set directly: the setters
            // rebuild the description, which reads a WPF value converter that Mono lacks.
            var trigger = (TimeWorkFlowTrigger)FormatterServices.GetUninitializedObject(typeof(TimeWorkFlowTrigger));
            foreach (var field in new (string, object)[] { ("_Recurrence", Recurrence.Yearly), ("_Time", new DateTime(2035, 3, 15, 9, 30, 0)),
                ("_DayInterval", 15), ("_MonthOfYear", RecurrenceMonthOfYear.March), ("_YearInterval", 2) })
                typeof(TimeWorkFlowTrigger).GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trigger, field.Item2);
            MethodInfo testDate = typeof(TimeWorkFlowTrigger).GetMethod("TestDate", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.False((bool)testDate.Invoke(trigger, new object[] { new DateTime(2036, 3, 15, 9, 30, 20) }));
            Assert.True((bool)testDate.Invoke(trigger, new object[] { new DateTime(2037, 3, 15, 9, 30, 20) }));
        }
    }
}
