/*
 * Wraps dataset view states in selection containers that also carry an enabled flag. The
 * collection overrides container creation so each item gets a SelectedEnableItemVM, and items
 * start enabled.
 */
using System.Collections.Generic;
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SelectedEnableItemCollectionVM : SelectedItemCollectionVM<DatasetViewState>
    {
        public SelectedEnableItemCollectionVM(IEnumerable<DatasetViewState> items) : base(items)
        {
        }

        /// <summary>
        /// Each item is wrapped in a fresh container, so the enabled state belongs to the container
        /// and not to the DatasetViewState.
        /// </summary>
        protected override SelectedItemVM<DatasetViewState> GetItemContainer(DatasetViewState item) => new SelectedEnableItemVM() { Item = item };
    }
    public class SelectedEnableItemVM : SelectedItemVM<DatasetViewState>
    {
        private bool _IsEnabled = true;
        public SelectedEnableItemVM()
        { }
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                // Assigning the same value raises no PropertyChanged notification.
                if (value == _IsEnabled)
                    return;

                _IsEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
    }
}
