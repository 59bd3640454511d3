/*
 * Shows the legal notice. OK sets DialogResult to true, which closes the window when it is opened
 * with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LegalNoticeDialog.xaml
    /// </summary>
    public partial class LegalNoticeDialog : ObdaLio.IconlessWindow
    {
        public LegalNoticeDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
