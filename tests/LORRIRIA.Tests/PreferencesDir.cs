namespace LORRIRIA
{
    /// <summary>
    /// Where SchemaUpgrader (built into these tests from its source) finds the user's files; stands in
    /// for LORRIRIA.Preferences.PrefDir, which Mono can't initialize.
    /// </summary>
    internal static class Preferences
    {
        internal static string PrefDir;
    }
}
