/*
 * Abstract base for workflow action property view models. It hands the action to ViewModelBase as
 * the item and keeps the view service so subclasses can open dialogs through it.
 */
using LORRIRIA.Workflows.WorkFlowActions;
using ObdaLio;
using ObdaLio.ViewModels;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Workflows.VMs
{
	public abstract class WorkflowActionPropertiesVM : ViewModelBase<WorkFlowAction>
	{
		private readonly ViewService _viewService;

		#region Constructor

		protected WorkflowActionPropertiesVM(WorkFlowAction item, ViewService service) : base(item)
		{
			_viewService = service;
		}

		#endregion Constructor

		/// <summary>
		/// Read-only for subclasses and set once in the constructor.
		/// </summary>
		protected ViewService ViewService => _viewService;
	}
}
