/*
 * Base view model for value lines that let the user pick channels: it wraps the channels in
 * selectable item view models, then exposes a grouped, filtered view of them for binding.
 * Subclasses narrow which channels appear by overriding FilterItem.
 */
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace LORRIRIA.Reports.Graph
{
    public abstract class ChannelSelectValueLineVM : ValueLineVM
    {
        private readonly DGPSelectEnableItemCollectionVM _channelsVM;
        private readonly ICollectionView _channelsView;

        public ChannelSelectValueLineVM(CalculatedValueLine item, ObservableCollection<DataGraphProvider> channels)
            : base(item)
        {
            this._channelsVM = new DGPSelectEnableItemCollectionVM(channels);

            var channelsView = CollectionViewSource.GetDefaultView(this._channelsVM.Items);
			channelsView.GroupDescriptions.Add(new PropertyGroupDescription(StringResolver.GetString(1311422908)));
            // The default view is shared per collection, so any other binding to these items sees
            // the same grouping and filter.
            channelsView.Filter = new Predicate<object>(this.FilterView);
            this._channelsView = channelsView;
        }

        protected DGPSelectEnableItemCollectionVM ChannelsVM
        {
            get { return this._channelsVM; }
        }

        public ICollectionView ChannelsView
        {
            get { return this._channelsView; }
        }

        /// <summary>
        /// Any item that is not a SelectedItemVM2 wrapper is hidden.
        /// </summary>
        private bool FilterView(object item)
        {
			var model = item as SelectedItemVM2<DataGraphProvider>;
            if (model != null)
            {
                return this.FilterItem(model.Item.View);
            }

			return false;
        }

        /// <summary>
        /// By default only dataset views are kept.
        /// </summary>
        protected virtual bool FilterItem(ViewStateBase channel)
        {
            return channel is DatasetViewState;
        }
    }
}
