/*
 * View model for the properties of a real-time start-device workflow action. Its one browse
 * command prompts for a dataset folder and stores the result as the action's DatabaseFolder.
 */
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.VMs;
using LORRIRIA.Workflows.WorkFlowActions;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
	public class RealTimeStartDeviceWorkFlowActionVM : WorkflowActionPropertiesVM
	{
		private readonly ICommand _browseCommand;

		#region Constructor

		public RealTimeStartDeviceWorkFlowActionVM(RealTimeStartDeviceWorkFlowAction item, ViewService service) : base(item, service)
		{ 
			_browseCommand = new RelayCommand(SelectDatabaseFolder);
		}


		#endregion

		#region Commands

		/// <summary>
		/// Gets command to browse for a database folder.
		/// </summary>
		public ICommand BrowseCommand => _browseCommand;

		#endregion


		#region Command Methods

		private void SelectDatabaseFolder(object obj)
		{
			// The folder is assigned only when the prompt returns true. Unlike the report view
			// model, no popup flag is toggled around this prompt.
			if (DialogHelpers.PromptDatasetFolder(ViewService, out string path))
			{
				(Item as RealTimeStartDeviceWorkFlowAction).DatabaseFolder = path;
			}
		}

		#endregion
	}
}
