/*
 * Gives each selected dataset view state a container with an enabled flag, on top of the generic
 * selected-item collection.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SelectedEnableItemCollectionVM : SelectedItemCollectionVM<DatasetViewState>
    {
        /// <summary>
        /// Every item is wrapped in the enable-aware container.
        /// </summary>
        protected override SelectedItemVM<DatasetViewState> GetItemContainer(DatasetViewState item)
        {
            return new SelectedEnableItemVM()
            {
                Item = item
            };
        }
    }

    public class SelectedEnableItemVM : SelectedItemVM<DatasetViewState>
    {
        public SelectedEnableItemVM()
            : base()
        {
        }

        /// <summary>
        /// Items start enabled; the setter raises a change only when the value really differs.
        /// </summary>
        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (value != _IsEnabled)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
    }
}
