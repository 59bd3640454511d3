/*
 * Abstract base view model that owns a CommandBindingCollection, which each subclass fills by
 * overriding InitializeCommandBindings and calling AddCommandBinding.
 */
using MTCommon;
using System.Windows.Input;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    public abstract class ViewModelCBBase : NotifyPropertyChangedBase
    {
        #region Properties
        public CommandBindingCollection CommandBindings { get; private set; }
        #endregion

        #region Constructor
        public ViewModelCBBase()
        {
            CommandBindings = new CommandBindingCollection();
            // This runs inside the base constructor, before the derived constructor body, so
            // overrides must not depend on state that the body sets.
            InitializeCommandBindings();
        }
        #endregion

        #region Methods
        protected abstract void InitializeCommandBindings();

        protected void AddCommandBinding(CommandBinding binding)
        {
            CommandBindings.Add(binding);
        }
        #endregion
    }
}
