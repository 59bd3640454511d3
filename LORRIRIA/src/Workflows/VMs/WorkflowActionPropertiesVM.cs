/*
 * Abstract base of the per-action editors. It passes the action to ViewModelBase, from which
 * subclasses read it back as Item and cast it to their own action type. It keeps the view service
 * the subclasses use to open folder prompts and dialogs.
 */
using ObdaLio.ViewModels;
using LORRIRIA.Workflows.WorkFlowActions;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Workflows.VMs.WorkFlowActions;

namespace LORRIRIA.Workflows.VMs
{
    public abstract class WorkflowActionPropertiesVM : ViewModelBase<WorkFlowAction>
    {
        private readonly ViewService _viewService;

        #region CONSTRUCTORS

        protected WorkflowActionPropertiesVM(WorkFlowAction item, ViewService service)
            : base(item)
        {
            _viewService = service;
        }
        #endregion

        #region PROPERTIES

        protected ViewService ViewService { get { return _viewService; } }

        #endregion
    }
}
