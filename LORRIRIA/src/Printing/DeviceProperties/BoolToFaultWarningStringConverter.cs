namespace LORRIRIA.Printing.DeviceProperties
{
    /// <summary>
    /// Prints an alarm or warning status: warning while it is active, normal otherwise.
    /// </summary>
    internal sealed class BoolToFaultWarningStringConverter : BooleanEntryGenerator
    {
        public BoolToFaultWarningStringConverter()
            : base(Properties.Resources.Warning, Properties.PrintingRes.Normal)
        {
        }
    }
}
