using ObdaLio;
using System.Windows;
using LORRIRIA.Properties;

namespace LORRIRIA.Cloud
{
    public partial class CloudDownloadDialog : IconlessWindow
    {
        #region Constructor(s)

        public CloudDownloadDialog()
        {
            // Fixed-size window that sizes itself to its content.
            InitializeComponent();
        }

        #endregion Constructor(s)
    }
}
