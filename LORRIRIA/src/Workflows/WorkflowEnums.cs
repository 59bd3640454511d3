namespace LORRIRIA.Workflows
{
    /// <summary>
    /// How a <see cref="WorkFlow"/> combines its triggers: any one passing (Or) or all of them (And).
    /// </summary>
    public enum WorkFlowTriggerMode
    {
        Or,
        And
    }

    /// <summary>
    /// The state of a <see cref="WorkFlow"/>.
    /// </summary>
    public enum WorkflowStatus
    {
        Disabled,
        Ready,
        Running
    }
}
