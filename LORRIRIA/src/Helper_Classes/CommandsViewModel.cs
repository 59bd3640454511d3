/*
 * Holds a named group of commands for binding, raising a change notification when the name
 * changes, while the list reference is set once at construction.
 */
using MTCommon;
using System.Collections.ObjectModel;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Groups a named list of commands; a null entry stands for a separator.
    /// </summary>
    public class CommandsViewModel : NotifyPropertyChangedBase
    {
        private string _Name;
        private Collection<CommandViewModel> _CommandList;

        public CommandsViewModel(params CommandViewModel[] commands)
        {
            // Copying into a new list keeps later changes to the caller's array out of
            // CommandList; null entries stay in as separators.
            CommandList = new Collection<CommandViewModel>(new System.Collections.Generic.List<CommandViewModel>(commands));
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                // Assigning the current name again returns here, so no change notification is
                // raised.
                if (value == _Name)
                {
                    return;
                }

                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        public Collection<CommandViewModel> CommandList
        {
            get { return _CommandList; }
            private set { _CommandList = value; }
        }
    }
}
