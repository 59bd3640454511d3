namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Workflows.WorkFlowActions;

    /// <summary>
    /// The editor for a send e-mail action; the e-mail popup edits the action itself.
    /// </summary>
    public class SendEmailWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        public SendEmailWorkFlowActionVM(SendEmailWorkFlowAction item, ViewService service)
            : base(item, service)
        {
        }
    }
}
