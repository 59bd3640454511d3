/*
 * Edits a RealTimeStartDeviceWorkFlowAction through one browse command: the view service prompts
 * for a dataset folder, and only a true result writes it to the action's DatabaseFolder, so
 * cancelling changes nothing. It follows the same pattern as the download action editor.
 */
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Helper_Classes;
using System.Windows.Input;
using ObdaLio.Helpers;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    public class RealTimeStartDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseCommand;

        public RealTimeStartDeviceWorkFlowActionVM(RealTimeStartDeviceWorkFlowAction item, ViewService service)
            : base(item, service)
        {
            _browseCommand = new RelayCommand(SelectDatabaseFolder);
        }

        public ICommand BrowseCommand { get { return _browseCommand; } }

        private void SelectDatabaseFolder(object o)
        {
            string folder;
            if (ViewService.PromptDatasetFolder(out folder))
                (Item as RealTimeStartDeviceWorkFlowAction).DatabaseFolder = folder;
        }
    }
}
