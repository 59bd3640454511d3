namespace LORRIRIA.Cloud
{
    using ObdaLio;

    /// <summary>
    /// CloudAccountMessageBox.xaml
    /// </summary>
    public partial class CloudAccountMessageBox : IconlessWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudAccountMessageBox"/> class.
        /// </summary>
        public CloudAccountMessageBox()
        {
            // Builds the window from its markup; the grid it gets is empty.
            this.InitializeComponent();
        }
    }
}
