namespace LORRIRIA
{
    /// <summary>
    /// Where SchemaUpgrader (built into these tests from its source) finds the user's files, and the
    /// cloud settings the cloud code built here reads; stands in for LORRIRIA.Preferences.PrefDir and
    /// CloudConfiguration, which Mono can't initialize.
    /// </summary>
    internal static class Preferences
    {
        internal static string PrefDir;

        internal static LORRIRIA.Cloud.CloudConfiguration CloudConfiguration = new LORRIRIA.Cloud.CloudConfiguration();
    }
}
