namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Categories of the Bluetooth debug output.
    /// </summary>
    internal static class Debug
    {
        internal const string Bluetooth = "Bluetooth";
    }

    /// <summary>
    /// Levels of the Bluetooth debug output, written as the category.
    /// </summary>
    internal static class DebugLvl
    {
        internal const string Error = "Error";
    }
}
