namespace LORRIRIA
{
    /// <summary>
    /// Names of the document windows the title bar's commands open (a docking window's Name).
    /// </summary>
    public sealed class TitleBar
    {
        public static TitleBar Instance { get; } = new TitleBar();

        private TitleBar()
        {
        }

        /// <summary>The wireless diagnostics document (MainWindow's RSSI command).</summary>
        public string WirelessDiagnostics => nameof(WirelessDiagnostics);
    }
}
