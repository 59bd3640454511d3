using System.Windows;
using System.Windows.Input;
using MTCommon;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Class that functions like the ViewModelBase class, but also allows the 
    /// managing of a collection of command bindings that will be shared between
    /// the view and the ViewModel (through delegates).
    /// </summary>
    public abstract class ViewModelCBBase : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Initializes child command bindings and adds them to internal collection.
        /// </summary>
        protected abstract void InitializeCommandBindings();

        /// <summary>
        /// Gets the command bindings that have been registered. This collection
        /// should be used at the time the ViewModel is assigned to the View's
        /// DataContext.
        /// </summary>
        public CommandBindingCollection CommandBindings { get; private set; }

        /// <summary>
        /// Exposes CommandBinding Add method to children. This should always be
        /// called by children when command bindings are used that require the 
        /// shared model.
        /// </summary>
        protected void AddCommandBinding(CommandBinding binding)
        {
            // CommandBindings has a private setter, and this class never assigns it, so it stays
            // null unless something does.
            CommandBindings.Add(binding);
        }
    }
}
