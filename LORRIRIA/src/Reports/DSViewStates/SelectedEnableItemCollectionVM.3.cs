/*
 * Makes the selection collection wrap each DatasetViewState in a SelectedEnableItemVM, so every
 * selectable item also carries an enable flag.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SelectedEnableItemCollectionVM : SelectedItemCollectionVM<DatasetViewState>
    {

        protected override SelectedItemVM<DatasetViewState> GetItemContainer(DatasetViewState item)
        {
            return new SelectedEnableItemVM() { Item = item };
        }
    }
}
