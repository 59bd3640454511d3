/*
 * View model for the properties of a create-report workflow action. Two relay commands each open a
 * folder prompt and, only on confirmation, write the chosen path onto the wrapped action as
 * DatabaseFolder or FilePath. PopupStaysOpen is set true for the duration of each prompt and reset
 * afterwards. The action and view service come from the base class.
 */
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.WorkFlowActions;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.Workflows.VMs.WorkFlowActions
{
	public class CreateReportWorkFlowActionVM : WorkflowActionPropertiesVM
	{
		private readonly ICommand _browseDatabaseCommand;
		private readonly ICommand _browseFileCommand;
		/// <summary>
		/// True only while a browse command is running. Each command method sets it at the start
		/// and clears it at the end.
		/// </summary>
		private bool _popupStaysOpen;

		#region Constructor

		public CreateReportWorkFlowActionVM(CreateReportWorkFlowAction item, ViewService service) : base(item, service)
		{
			_browseDatabaseCommand = new RelayCommand(SelectDatabaseFolder);
			_browseFileCommand = new RelayCommand(SelectFileFolder);
		}

		#endregion Constructor

		#region Commands

		/// <summary>
		/// Gets command to browse for a database folder.
		/// </summary>
		public ICommand BrowseDatabaseCommand => _browseDatabaseCommand;
		/// <summary>
		/// Gets command to browse for a file path.
		/// </summary>
		public ICommand BrowseFileCommand => _browseFileCommand;

		#endregion Commands

		#region Properties

		public bool PopupStaysOpen
		{
			get => _popupStaysOpen;
			private set
			{
				// Change notification fires only on a real change, so setting the same value again
				// raises nothing.
				if (!_popupStaysOpen.Equals(value))
				{
					_popupStaysOpen = value;
					OnPropertyChanged(StringResolver.GetString(1311409793));
				}
			}
		}

		#endregion Properties

		#region Command Methods

		private void SelectDatabaseFolder(object obj)
		{
			// Set before the prompt and cleared after it. This happens whether the user picks a
			// folder or cancels.
			PopupStaysOpen = true;

			// DatabaseFolder is assigned only when the prompt returns true; a cancelled prompt
			// leaves it unchanged.
			if (DialogHelpers.PromptReportFolder(ViewService, out string path))
			{
				(Item as CreateReportWorkFlowAction).DatabaseFolder = path;
			}

			PopupStaysOpen = false;
		}

		private void SelectFileFolder(object obj)
		{
			PopupStaysOpen = true;

			// Single-folder selection. The chosen folder comes back through FileName and is stored
			// as FilePath.
			var browserDialog = new FolderSelectDialog
			{
				Title = Resources.SelectFolder,
				Multiselect = false
			};

			// ShowDialog receives the view service's Handle. The path is stored only if it returns
			// true.
			if (browserDialog.ShowDialog(ViewService.Handle))
			{
				(Item as CreateReportWorkFlowAction).FilePath = browserDialog.FileName;
			}

			PopupStaysOpen = false;
		}

		#endregion Command Methods
	}
}
