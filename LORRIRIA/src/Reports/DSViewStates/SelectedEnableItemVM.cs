/*
 * Wraps a DatasetViewState as a selectable item with an IsEnabled flag that starts true.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SelectedEnableItemVM : SelectedItemVM<DatasetViewState>
    {
        private bool _IsEnabled = true;

        public SelectedEnableItemVM() : base()
        {

        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // An unchanged value returns early, so property-changed notifications are raised
                // only on a real change.
                if (value == _IsEnabled)
                    return;

                _IsEnabled = value;
                OnPropertyChanged(GetPropName(() => IsEnabled));
            }
        }
    }
}
