namespace LORRIRIA.Cloud
{
    /// <summary>
    /// The debug output categories the cloud code writes under.
    /// </summary>
    public static class Debugging
    {
        public static class ModuleNames
        {
            /// <summary>Cloud progress messages: logger info updates and their attempts.</summary>
            public const string Cloud_Info = "Cloud_Info";
        }
    }
}
