/*
 * Pairs a DataGraphProvider with a selected flag, passed to the base, and its own enabled flag,
 * which reports each real change by name.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.Graph
{
    public class DGPSelectEnableItemVM : SelectedItemVM2<DataGraphProvider>
    {
        private bool _IsEnabled;

        public DGPSelectEnableItemVM(DataGraphProvider item, bool isSelected, bool isEnabled) : base(item, isSelected)
        {
            _IsEnabled = isEnabled;
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // Returning early on an equal value means no change notification is raised when
                // the flag is set to what it already holds.
                if (value == _IsEnabled)
                    return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
    }
}
