/*
 * Edits a report-creation action through two browse commands, one for the database folder and one
 * for the output folder. Each command sets PopupStaysOpen to true while its modal dialog is open
 * and back to false afterwards, so a view bound to it sees true exactly while the user is
 * choosing. A folder is written to the action only when the dialog reports success, and cancelling
 * leaves the action unchanged.
 */
using System;

using LORRIRIA.Workflows.WorkFlowActions;
using LORRIRIA.Helper_Classes;
using System.Windows.Input;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Properties;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    public class CreateReportWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseDatabaseCommand, _browseFileCommand;

        public CreateReportWorkFlowActionVM(CreateReportWorkFlowAction item, ViewService service) : base(item, service)
        {
            _browseDatabaseCommand = new RelayCommand(SelectDatabaseFolder);
            _browseFileCommand = new RelayCommand(SelectFileFolder); ;
        }

        public ICommand BrowseDatabaseCommand { get { return _browseDatabaseCommand; } }
        public ICommand BrowseFileCommand { get { return _browseFileCommand; } }

        private bool _popupStaysOpen = false;
        public bool PopupStaysOpen
        {
            get { return _popupStaysOpen; }
            private set
            {
                if (_popupStaysOpen.Equals(value))
                    return;

                _popupStaysOpen = value;
                OnPropertyChanged("PopupStaysOpen");
            }
        }

        private void SelectDatabaseFolder(object o)
        {
            PopupStaysOpen = true;

            string folder;
            // The folder prompt comes from the view service, and the cast relies on Item being the
            // CreateReportWorkFlowAction given to the constructor.
            if (ViewService.PromptReportFolder(out folder))
                (Item as CreateReportWorkFlowAction).DatabaseFolder = folder;

            PopupStaysOpen = false;
        }

        private void SelectFileFolder(object o)
        {
            PopupStaysOpen = true;

            FolderSelectDialog fileDialog = new FolderSelectDialog();
            fileDialog.Title = Resources.SelectFolder;
            fileDialog.Multiselect = false;

            // The dialog is owned by the view service's window handle; the chosen folder comes
            // back in FileName and is stored as the action's FilePath.
            if (fileDialog.ShowDialog(ViewService.Handle))
                (Item as CreateReportWorkFlowAction).FilePath = fileDialog.FileName;

            PopupStaysOpen = false;
        }
    }
}
