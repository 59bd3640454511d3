using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Cloud
{
    /// <summary>
    /// Interaction logic for CloudDownloadDialog.xaml
    /// </summary>
    public partial class CloudDownloadDialog
    {
        /// <summary>
        /// Interaction logic is supplied through XAML bindings.
        /// </summary>
        public CloudDownloadDialog()
        {
            this.InitializeComponent();
        }
    }
}
