/*
 * Edits a device-download action with a single browse command that asks the view service for a
 * dataset folder. The folder is stored as the action's DatabaseFolder only when the prompt returns
 * true, so a cancelled prompt leaves the action as it was.
 */
using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Helper_Classes;
using System.Windows.Input;
using ObdaLio.Helpers;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    public class DownloadDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseCommand;

        public DownloadDeviceWorkFlowActionVM(DownloadDeviceWorkFlowAction item, ViewService service)
            : base(item, service)
        {
            _browseCommand = new RelayCommand(SelectDatabaseFolder);
        }

        public ICommand BrowseCommand { get { return _browseCommand; } }

        private void SelectDatabaseFolder(object o)
        {
            string folder;
            if (ViewService.PromptDatasetFolder(out folder))
                (Item as DownloadDeviceWorkFlowAction).DatabaseFolder = folder;
        }
    }
}
