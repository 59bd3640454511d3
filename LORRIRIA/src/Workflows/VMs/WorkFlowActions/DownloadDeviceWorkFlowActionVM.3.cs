/*
 * Edits a download-device workflow action. It exposes a command that lets the user pick a folder
 * through a dialog and writes the chosen path into the action's DatabaseFolder. The command is
 * built once in the constructor and returned as is by BrowseCommand.
 */
using System.Windows;
using System.Windows.Input;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Workflows.WorkFlowActions;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    public class DownloadDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseCommand;

        public DownloadDeviceWorkFlowActionVM(DownloadDeviceWorkFlowAction item, Helper_Classes.ViewService service)
            : base(item, service)
        {
            _browseCommand = new RelayCommand(SelectDatabaseFolder);
        }

        public ICommand BrowseCommand
        {
            get { return _browseCommand; }
        }

        private void SelectDatabaseFolder(object a)
        {
            string folder;
            // The folder is written only when the prompt reports success. A cancelled dialog
            // leaves the existing DatabaseFolder unchanged.
            if (DialogHelpers.PromptDatasetFolder(ViewService, out folder))
            {
                (Item as DownloadDeviceWorkFlowAction).DatabaseFolder = folder;
            }
        }
    }
}
