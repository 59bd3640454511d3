/*
 * Abstract base for the action editors. It wraps a WorkFlowAction through ViewModelBase and keeps
 * the view service passed in at construction, so subclasses can open dialogs through the protected
 * ViewService property.
 */
namespace LORRIRIA.Workflows.VMs
{
    using LORRIRIA.Workflows.WorkFlowActions;

    using ObdaLio.ViewModels;

    using LORRIRIA.Helper_Classes;

    public abstract class WorkflowActionPropertiesVM : ViewModelBase<WorkFlowAction>
    {
        private readonly ViewService _viewService;

        protected WorkflowActionPropertiesVM(WorkFlowAction item, ViewService service)
            : base(item)
        {
            this._viewService = service;
        }

        protected ViewService ViewService
        {
            get
            {
                return this._viewService;
            }
        }
    }
}
