namespace LORRIRIA.Printing.DeviceProperties
{
    /// <summary>
    /// Prints a setting's flag as enabled or disabled.
    /// </summary>
    internal sealed class BoolToEnabledConverter : BooleanEntryGenerator
    {
        public BoolToEnabledConverter()
            : base(Properties.Resources.Enabled, Properties.WorkflowsRes.Disabled)
        {
        }
    }
}
