using ObdaLio;
using System.Windows;
using LORRIRIA.Properties;

namespace LORRIRIA.Cloud
{
    /// <summary>
    /// Interaction logic for CloudAccountMessageBox.xaml
    /// </summary>
    public partial class CloudAccountMessageBox : IconlessWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CloudAccountMessageBox()
        {
            // The bindings use Title, Message, UrlText, UrlCommand and OkCommand, as
            // CloudAccountMessageVM exposes them.
            InitializeComponent();
        }
    }
}
