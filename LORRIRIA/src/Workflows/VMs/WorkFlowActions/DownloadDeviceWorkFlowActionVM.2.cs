/*
 * Edits a download-device action. Its one browse command asks for a dataset folder and writes it
 * into the action's DatabaseFolder.
 */
namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    using System.Windows.Input;

    using ObdaLio.Helpers;

    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Workflows.WorkFlowActions;

    public class DownloadDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadDeviceWorkFlowActionVM"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="service">The service.</param>
        public DownloadDeviceWorkFlowActionVM(DownloadDeviceWorkFlowAction item, ViewService service)
            : base(item, service)
        {
            this._browseCommand = new RelayCommand(SelectDatabaseFolder);
        }

        public ICommand BrowseCommand
        {
            get
            {
                return this._browseCommand;
            }
        }

        /// <summary>
        /// The parameter comes from the command binding and is ignored. If the prompt is cancelled,
        /// DatabaseFolder keeps its old value. The cast holds because the constructor only takes a
        /// DownloadDeviceWorkFlowAction.
        /// </summary>
        private void SelectDatabaseFolder(object unused)
        {
            string dataPath;
            if (UIResponseHelpers.PromptDatasetFolder(ViewService, out dataPath))
            {
                ((DownloadDeviceWorkFlowAction)this.Item).DatabaseFolder = dataPath;
            }
        }
    }
}
