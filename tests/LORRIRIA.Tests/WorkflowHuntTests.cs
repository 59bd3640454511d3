using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowActions;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Slips found by following the workflow, alarm and e-mail jobs: a create-report action's
    /// description follows the reports and places ticked in its popup.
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
    }
}
