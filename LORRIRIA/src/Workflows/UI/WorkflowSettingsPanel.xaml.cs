using System.Windows.Controls;

namespace LORRIRIA.Workflows.UI
{
    /// <summary>
    /// Interaction logic for WorkflowSettingsPanel.xaml
    /// </summary>
    public partial class WorkflowSettingsPanel : UserControl
    {
        /// <summary>
        /// Panel for workflow settings; all content comes from the XAML.
        /// </summary>
        public WorkflowSettingsPanel()
        {
            InitializeComponent();
        }
    }
}
