/*
 * Code-behind for a window that shows a report's math channel properties and closes when its
 * button is clicked.
 */
using System.Windows;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Interaction logic for MathChannelProperties.xaml
    /// </summary>
    public partial class MathChannelProperties : Window
    {
        public MathChannelProperties(MTReport report)
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this view model, which is built from the given
            // report.
            DataContext = new MathChannelPropertiesVM(report);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
