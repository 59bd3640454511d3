/*
 * Makes the selectable channel collection wrap each channel in a DGPSelectEnableItemVM instead of
 * the default container.
 */
namespace LORRIRIA.Reports.Graph
{
    public class DGPSelectEnableItemCollectionVM : ObdaLio.ViewModels.SelectedItemCollectionVM2<DataGraphProvider>
    {
        protected override ObdaLio.ViewModels.SelectedItemVM2<DataGraphProvider> GetItemContainer(DataGraphProvider item)
        {
            return new DGPSelectEnableItemVM(item);
        }
    }
}
