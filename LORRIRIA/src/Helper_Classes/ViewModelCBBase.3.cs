using MTCommon;
using System.Windows.Input;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// A base view model that fires events when properties are changed that
    /// the UI can bind to.
    /// </summary>

    public abstract class ViewModelCBBase : NotifyPropertyChangedBase
    {
        public ViewModelCBBase()
        {
            CommandBindings = new CommandBindingCollection();
            // This runs before the derived constructor body, so overrides must not rely on state
            // set there. CommandBindings is assigned first so AddCommandBinding works.
            InitializeCommandBindings();
        }

        protected abstract void InitializeCommandBindings();

        public CommandBindingCollection CommandBindings { get; private set; }

        protected void AddCommandBinding(CommandBinding binding)
        {
            CommandBindings.Add(binding);
        }
    }
}
