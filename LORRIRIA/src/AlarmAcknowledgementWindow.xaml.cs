/*
 * Code-behind for the acknowledgement dialog; the OK button sets DialogResult to true, which
 * closes a window shown with ShowDialog and returns true to its caller.
 */
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using ObdaLio;
using MTCommon;
using LORRIRIA;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for AlarmAcknowledgementWindow.xaml
    /// </summary>
    public partial class AlarmAcknowledgementWindow : IconlessWindow
    {
        public AlarmAcknowledgementWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
