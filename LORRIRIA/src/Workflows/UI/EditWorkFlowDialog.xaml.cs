using ObdaLio;

namespace LORRIRIA.Workflows.UI
{
    /// <summary>
    /// Interaction logic for EditWorkFlowDialog.xaml
    /// </summary>
    public partial class EditWorkFlowDialog : IconlessWindow
    {
        /// <summary>
        /// Window for adding or editing one workflow; its view model is EditWorkFlowVM.
        /// </summary>
        public EditWorkFlowDialog()
        {
            InitializeComponent();
        }
    }
}
