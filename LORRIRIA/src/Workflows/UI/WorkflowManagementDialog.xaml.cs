using ObdaLio;

namespace LORRIRIA.Workflows.UI
{
    /// <summary>
    /// Interaction logic for WorkflowManagementDialog.xaml
    /// </summary>
    public partial class WorkflowManagementDialog : IconlessWindow
    {
        /// <summary>
        /// Window for managing workflows; all content comes from the XAML.
        /// </summary>
        public WorkflowManagementDialog()
        {
            InitializeComponent();
        }

    }
}
