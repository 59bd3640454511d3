namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Private Labeling information for Fisher
    /// </summary>
    public sealed class FisherPrivateLabelInfo : PrivateLabelInfo
    {
        /// <summary>
        /// One shared instance per process, built by the static constructor; the private
        /// constructor prevents others.
        /// </summary>
        private static readonly FisherPrivateLabelInfo instance;
        static FisherPrivateLabelInfo() { instance = new FisherPrivateLabelInfo(); }
        private FisherPrivateLabelInfo() { }
        /// <summary>
        /// Gets an instance of this class.
        /// </summary>
        public static FisherPrivateLabelInfo Instance
        {
            get { return instance; }
        }

        /// <inheritdoc />
        public override string ExeName
        {
            // This profile sets only the executable name and company code and keeps every other
            // value from the base class.
            get { return "DorreDex_Technology_Downloader_2013"; }
        }

        /// <inheritdoc />
        public override string CompanyCode
        {
            get { return "Fisher"; }
        }
    }
}
