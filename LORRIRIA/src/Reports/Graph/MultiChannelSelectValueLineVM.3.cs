/*
 * Edits which channels a multi-channel calculated line uses, through the selectable channel list
 * from ChannelSelectValueLineVM. The constructor marks the line's current channels as selected and
 * then listens for selection changes. Each selection or deselection is copied into the line's
 * Channels collection. UpdateEnabled then keeps only channels with the same base unit type as the
 * first selected one enabled. Dispose detaches the selection handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
    public class MultiChannelSelectValueLineVM : ChannelSelectValueLineVM, IDisposable
    {
        #region Fields

        private readonly ObdaLio.Helpers.RelayCommand _selectSimilarCommand;

        private readonly ObdaLio.Helpers.RelayCommand _deselectAllCommand;

        #endregion Fields

        #region Constructor

        public MultiChannelSelectValueLineVM(MultiChannelCalculatedValueLine item, ObservableCollection<DataGraphProvider> channels)
            : base(item, channels)
        {
            // Both commands can run only while at least one channel is selected.
            _selectSimilarCommand = new ObdaLio.Helpers.RelayCommand(DoSelectSimilar, v => ChannelsVM.SelectedItems.Count() > 0);
            _deselectAllCommand = new ObdaLio.Helpers.RelayCommand(DoDeselectAll, v => ChannelsVM.SelectedItems.Count() > 0);
            
            // The handler is attached only after this loop, so these initial selections cannot add
            // the line's own channels to its Channels collection a second time, even if they raise
            // SelectedItemChanged. Channels with no matching list item are skipped.
            foreach (DataGraphProvider channel in item.Channels)
            {
                SelectedItemVM2<DataGraphProvider> vm = ChannelsVM.Items.FirstOrDefault(i => i.Item == channel);
                
                if (vm != null)
                    vm.IsSelected = true;
            }
            
            ChannelsVM.SelectedItemChanged += ChannelsVM_SelectedItemChanged;
            
            UpdateEnabled();
        }

        #endregion Constructor

        #region Properties

        public ObdaLio.Helpers.RelayCommand SelectSimilarCommand
        {
            get
            {
                return _selectSimilarCommand;
            }
        }

        public ObdaLio.Helpers.RelayCommand DeselectAllCommand
        {
            get
            {
                return _deselectAllCommand;
            }
        }
        
        #endregion Properties
        
        #region Event Handlers

        private void ChannelsVM_SelectedItemChanged(object sender, SelectedItemChangedEventArgs<SelectedItemVM2<DataGraphProvider>> e)
        {
            MultiChannelCalculatedValueLine channels = Item as MultiChannelCalculatedValueLine;
            
            // Keeps the line's Channels in step with the list: selecting adds the provider and
            // deselecting removes it. The cast assumes Item is a MultiChannelCalculatedValueLine.
            if (e.Item.IsSelected)
                channels.Channels.Add(e.Item.Item);
            else
                channels.Channels.Remove(e.Item.Item);
            
            UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            // With nothing selected, every item is enabled. Otherwise the first selected item in
            // list order sets the base unit type, and items of any other type are disabled. Every
            // item must be a DGPSelectEnableItemVM for the casts below.
            SelectedItemVM2<DataGraphProvider> first = ChannelsVM.Items.FirstOrDefault(a => a.IsSelected);

            if (first == null)
            {
                foreach (SelectedItemVM2<DataGraphProvider> item in ChannelsVM.Items)
                    (item as DGPSelectEnableItemVM).IsEnabled = true;
            }
            else
            {
                ViewStateBase firstView = first.Item.View;

                foreach (SelectedItemVM2<DataGraphProvider> item in ChannelsVM.Items)
                {
                    ViewStateBase view = item.Item.View;

                    (item as DGPSelectEnableItemVM).IsEnabled = (view.ViewBaseUnit.Type == firstView.ViewBaseUnit.Type);
                }
            }
        }
        
        #endregion Event Handlers
        
        #region Methods

        #region IDisposable Interface

        public void Dispose()
        {
            // Without this, the ChannelsVM event keeps a reference to this view model and keeps
            // writing to the line.
            ChannelsVM.SelectedItemChanged -= ChannelsVM_SelectedItemChanged;
        }

        #endregion IDisposable Interface

        protected void DoSelectSimilar(object obj)
        {
            // Takes the first selected item's base unit type and selects every item in
            // ChannelsView with that type. With no selection it does nothing.
            SelectedItemVM2<DataGraphProvider> item = ChannelsVM.SelectedItemVMs.FirstOrDefault(i => i.IsSelected);
            
            if (item != null)
            {
                VelleNix.Units.UnitType sensorUnitType = item.Item.View.ViewBaseUnit.Type;

                foreach (DGPSelectEnableItemVM selectItem in ChannelsView.Cast<DGPSelectEnableItemVM>().Where(a => a.Item.View.ViewBaseUnit.Type == sensorUnitType))
                    selectItem.IsSelected = true;
            }
        }
        
        protected void DoDeselectAll(object obj)
        {
            ChannelsVM.DeselectAll();
        }

        #endregion Methods
    }
}
