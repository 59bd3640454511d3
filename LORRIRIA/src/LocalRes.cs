namespace LORRIRIA
{
    /// <summary>
    /// MainWindow's fixed names: the debug output categories it writes under and the header
    /// resource keys of its device list's columns (DataGridColumnHeaderResource).
    /// </summary>
    public static class LocalRes
    {
        public static class DebugOutputType
        {
            /// <summary>Device communication: providers, streams and their devices.</summary>
            public const string CommDll = "CommDll";
        }

        public static class TableColumnHeaders
        {
            /// <summary>The device list's cloud (remote) status column.</summary>
            public const string RemoteCC = "RemoteCC";
        }
    }
}
