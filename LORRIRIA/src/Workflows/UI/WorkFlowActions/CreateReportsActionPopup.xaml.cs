/*
 * Code-behind for a popup control whose only logic keeps mouse-down events from leaving it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Workflows.UI.WorkFlowActions
{
    /// <summary>
    /// Interaction logic for CreateReportsActionPopup.xaml
    /// </summary>
    public partial class CreateReportsActionPopup : UserControl
    {
        public CreateReportsActionPopup()
        {
            InitializeComponent();
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the bubbling mouse-down from reaching the popup's
            // parent elements.
            e.Handled = true;
        }
    }
}
