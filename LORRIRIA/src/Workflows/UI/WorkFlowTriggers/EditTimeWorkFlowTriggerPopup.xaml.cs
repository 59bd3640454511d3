/*
 * Code-behind for a time-trigger editing popup; its only logic stops mouse-down events from
 * bubbling past the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA.Workflows.UI.WorkFlowTriggers
{
    /// <summary>
    /// Interaction logic for EditTimeWorkFlowTriggerPopup.xaml
    /// </summary>
    public partial class EditTimeWorkFlowTriggerPopup : UserControl
    {
        public EditTimeWorkFlowTriggerPopup()
        {
            InitializeComponent();
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled here keeps the mouse-down from reaching any element that
            // contains the popup.
            e.Handled = true;
        }
    }
}
