namespace LORRIRIA
{
    /// <summary>
    /// Debug output categories of the program's own work (DebugOut.WriteLine's category).
    /// </summary>
    public static class DebugCategories
    {
        /// <summary>Calls to the cloud server.</summary>
        public const string Server = "Server";
    }
}
