/*
 * Edits a create-report action through two browse commands. One sets the database folder using the
 * report-folder prompt. The other sets the file path using a single-selection folder dialog. Each
 * command writes the chosen path straight into the wrapped action and leaves the old value if the
 * user cancels. Both raise PopupStaysOpen while their dialog is open and lower it afterward.
 */
namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    using System.Windows.Input;
    using ObdaLio.Helpers;
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Workflows.WorkFlowActions;
    using LORRIRIA.Properties;

    public class CreateReportWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseDatabaseCommand;
        private readonly ICommand _browseFileCommand;

        /// <summary>
        /// True only while one of the browse dialogs is open.
        /// </summary>
        private bool _popupStaysOpen;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateReportWorkFlowActionVM"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="service">The service.</param>
        public CreateReportWorkFlowActionVM(CreateReportWorkFlowAction item, ViewService service)
            : base(item, service)
        {
            this._browseDatabaseCommand = new RelayCommand(SelectDatabaseFolder);
            this._browseFileCommand = new RelayCommand(SelectFileFolder);
        }

        public ICommand BrowseDatabaseCommand
        {
            get
            {
                return this._browseDatabaseCommand;
            }
        }

        public ICommand BrowseFileCommand
        {
            get
            {
                return this._browseFileCommand;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether [popup stays open].
        /// </summary>
        /// <value><c>true</c> if [popup stays open]; otherwise, <c>false</c>.</value>
        public bool PopupStaysOpen
        {
            get
            {
                return this._popupStaysOpen;
            }

            // Only this class sets the value, and a notification is raised only when it actually
            // changes.
            private set
            {
                if (this._popupStaysOpen.Equals(value))
                {
                    return;
                }

                this._popupStaysOpen = value;
                this.OnPropertyChanged("PopupStaysOpen");
            }
        }

        private void SelectDatabaseFolder(object unused)
        {
            // Raised before the prompt opens, so the change notification reaches bound views while
            // the dialog is showing.
            this.PopupStaysOpen = true;
            string dataPath;
            if (UIResponseHelpers.PromptReportFolder(ViewService, out dataPath))
            {
                ((CreateReportWorkFlowAction)this.Item).DatabaseFolder = dataPath;
            }

            // Reset whether or not a folder was picked.
            this.PopupStaysOpen = false;
        }

        private void SelectFileFolder(object unused)
        {
            this.PopupStaysOpen = true;
            ObdaLio.FolderSelectDialog fsd = new ObdaLio.FolderSelectDialog();
            fsd.Title = Resources.SelectFolder;
            // Limits the dialog to a single folder, and FileName then holds that folder's path.
            fsd.Multiselect = false;
            // FilePath changes only when ShowDialog returns true. The dialog is parented to the
            // view service's window handle.
            if (fsd.ShowDialog(ViewService.Handle)) ((CreateReportWorkFlowAction)this.Item).FilePath = fsd.FileName;
            this.PopupStaysOpen = false;
        }
    }
}
