/*
 * Edits a real-time start-device action. Its one browse command asks for a dataset folder and
 * stores it in the action's DatabaseFolder.
 */
namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
    using System.Windows.Input;

    using ObdaLio.Helpers;

    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Workflows.WorkFlowActions;

    public class RealTimeStartDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
    {
        private readonly ICommand _browseCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RealTimeStartDeviceWorkFlowActionVM"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="service">The service.</param>
        public RealTimeStartDeviceWorkFlowActionVM(RealTimeStartDeviceWorkFlowAction item, ViewService service)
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
        /// The command parameter is ignored. DatabaseFolder is replaced only when the prompt
        /// returns true. The cast holds because the constructor only accepts a
        /// RealTimeStartDeviceWorkFlowAction.
        /// </summary>
        private void SelectDatabaseFolder(object unused)
        {
            string dataPath;
            if (UIResponseHelpers.PromptDatasetFolder(ViewService, out dataPath))
            {
                ((RealTimeStartDeviceWorkFlowAction)this.Item).DatabaseFolder = dataPath;
            }
        }
    }
}
