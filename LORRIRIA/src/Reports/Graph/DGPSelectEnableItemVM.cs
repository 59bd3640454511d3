/*
 * Wraps a DataGraphProvider as a selectable item that also holds an enabled flag, notifying only
 * when that flag changes.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.Graph {
    public class DGPSelectEnableItemVM : SelectedItemVM2<DataGraphProvider> {

        private bool _IsEnabled;

        public DGPSelectEnableItemVM(DataGraphProvider item, bool isSelected, bool isEnabled) : base(item, isSelected) {
            // Set through the field, so construction raises no notification.
            _IsEnabled = isEnabled;
        }

        public bool IsEnabled {
            get { return _IsEnabled; }
            set {
                // Assigning the same value returns here without notifying.
                if (value == _IsEnabled) return;
                _IsEnabled = value;
                OnPropertyChanged(StringResolver.GetString(1311423050));
            }
        }

    }

}
