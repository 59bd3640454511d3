namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Workflows.WorkFlowActions;

    /// <summary>
    /// The editor for an action that has no settings of its own (quick start, stop).
    /// </summary>
    public class GenericWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        public GenericWorkFlowActionVM(WorkFlowAction item, ViewService service)
            : base(item, service)
        {
        }
    }
}
