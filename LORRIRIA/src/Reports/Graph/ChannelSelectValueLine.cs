/*
 * Base view model for value lines that let the user pick channels. It wraps the graph's channels
 * in a selectable item collection. It sets up that collection's default view grouped by device
 * serial number and filtered through FilterItem, which by default admits only dataset-backed
 * views.
 */
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.Graph
{
    public abstract class ChannelSelectValueLineVM : ValueLineVM
    {
        readonly DGPSelectEnableItemCollectionVM _channelsVM;
        readonly ICollectionView _channelsView;

        public ChannelSelectValueLineVM(CalculatedValueLine item, ObservableCollection<DataGraphProvider> channels)
            : base(item)
        {
            _channelsVM = new DGPSelectEnableItemCollectionVM(channels);
            // This is the shared default view of the items collection, so the grouping and the
            // filter apply to every binding that uses that same collection.
            var view = CollectionViewSource.GetDefaultView(_channelsVM.Items);
            view.GroupDescriptions.Add(new PropertyGroupDescription("Item.View.Device.SerialNumber"));
            view.Filter = FilterView;
            _channelsView = view;
        }

        protected DGPSelectEnableItemCollectionVM ChannelsVM
        {
            get { return _channelsVM; }
        }

        public ICollectionView ChannelsView
        {
            get { return _channelsView; }
        }

        private bool FilterView(object item)
        {
            // Items that are not selection wrappers for a graph provider are hidden.
            var vm = item as SelectedItemVM2<DataGraphProvider>;
            return vm != null &&
                FilterItem(vm.Item.View);
        }

        /// <summary>
        /// Subclasses override this to narrow or widen which channel views can be picked.
        /// </summary>
        protected virtual bool FilterItem(ViewStateBase channel)
        {
            return channel is DatasetViewState;
        }
    }

    public partial class DGPSelectEnableItemCollectionVM : SelectedItemCollectionVM2<DataGraphProvider>
    {
        public DGPSelectEnableItemCollectionVM(ObservableCollection<DataGraphProvider> source) : base(source)
        {
        }

        /// <summary>
        /// Every provider is wrapped in a DGPSelectEnableItemVM built with the same fixed flags.
        /// </summary>
        protected override SelectedItemVM2<DataGraphProvider> GetItemContainer(DataGraphProvider item)
        {
            return new DGPSelectEnableItemVM(item, false, true);
        }
    }
}
