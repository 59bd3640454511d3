/*
 * Hosts the wireless diagnostics view, which only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Wireless
{
    /// <summary>
    /// Interaction logic for WirelessDiagnostics.xaml
    /// </summary>
    public partial class WirelessDiagnostics : UserControl
    {
        public WirelessDiagnostics()
        {
            InitializeComponent();
        }
    }
}
