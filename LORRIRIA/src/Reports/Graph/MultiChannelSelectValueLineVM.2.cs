/*
 * Keeps a multi-channel calculated line's channel set in step with a selectable channel list. Once
 * a channel is picked, only channels whose base unit type matches that channel can still be
 * picked. The constructor marks the line's existing channels as selected before it subscribes to
 * SelectedItemChanged. After that, every toggle is copied into the line's Channels and the enabled
 * states are worked out again. Dispose removes the subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix.Units;
using ObdaLio.DSViewStates;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
    public class MultiChannelSelectValueLineVM : ChannelSelectValueLineVM, IDisposable
    {
        private readonly RelayCommand _selectSimilarCommand;
        private readonly RelayCommand _deselectAllCommand;

        public MultiChannelSelectValueLineVM(MultiChannelCalculatedValueLine item, ObservableCollection<DataGraphProvider> channels) : base(item, channels)
        {
            // Both commands can run only while at least one channel is selected.
            _selectSimilarCommand = new RelayCommand(DoSelectSimilar, // execute
                                                     v => ChannelsVM.SelectedItems.Count() > 0); // can execute

            _deselectAllCommand = new RelayCommand(DoDeselectAll, // execute
                                                   v => ChannelsVM.SelectedItems.Count() > 0); // can execute

            foreach (DataGraphProvider channel in item.Channels)
            {
                SelectedItemVM2<DataGraphProvider> model = ChannelsVM.Items.FirstOrDefault(m => m.Item == channel);

                if (model != null)
                {
                    model.IsSelected = true;
                }
            }

            ChannelsVM.SelectedItemChanged += ChannelsVM_SelectedItemChanged;

            UpdateEnabled();
        }

        public RelayCommand SelectSimilarCommand => _selectSimilarCommand;

        public RelayCommand DeselectAllCommand => _deselectAllCommand;

        /// <summary>
        /// Each toggle adds or removes exactly that provider, so line.Channels always mirrors the
        /// checked items.
        /// </summary>
        private void ChannelsVM_SelectedItemChanged(object sender, SelectedItemChangedEventArgs<SelectedItemVM2<DataGraphProvider>> e)
        {
            MultiChannelCalculatedValueLine line = Item as MultiChannelCalculatedValueLine;

            if (e.Item.IsSelected)
            {
                line.Channels.Add(e.Item.Item);
            }
            else
            {
                line.Channels.Remove(e.Item.Item);
            }

            UpdateEnabled();
        }

        /// <summary>
        /// The reference is the first selected item in Items order, not the most recent pick.
        /// Example: if that item's unit type is A, items of type B are disabled, and every type A
        /// item stays enabled, including selected ones. With nothing selected, every item is
        /// enabled again.
        /// </summary>
        private void UpdateEnabled()
        {
            SelectedItemVM2<DataGraphProvider> item = ChannelsVM.Items.FirstOrDefault(a => a.IsSelected);

            if (item == null)
            {
                foreach (SelectedItemVM2<DataGraphProvider> child in ChannelsVM.Items)
                {
                    (child as DGPSelectEnableItemVM).IsEnabled = true;
                }
            }
            else
            {
                LORRIRIA.Reports.DSViewStates.ViewStateBase type = item.Item.View;

                foreach (SelectedItemVM2<DataGraphProvider> child in ChannelsVM.Items)
                {
                    LORRIRIA.Reports.DSViewStates.ViewStateBase childType = child.Item.View;
                    (child as DGPSelectEnableItemVM).IsEnabled = childType.ViewBaseUnit.Type == type.ViewBaseUnit.Type;
                }
            }
        }

        /// <summary>
        /// Only items in ChannelsView are considered, so items outside that view keep their
        /// selection state. Items that are already selected are simply set to true again.
        /// </summary>
        protected void DoSelectSimilar(object obj)
        {
            SelectedItemVM2<DataGraphProvider> item = ChannelsVM.SelectedItemVMs.FirstOrDefault(a => a.IsSelected);

            if (item != null)
            {
                UnitType sensorUnitType = item.Item.View.ViewBaseUnit.Type;

                foreach (DGPSelectEnableItemVM subItem in ChannelsView.Cast<DGPSelectEnableItemVM>().Where(a => a.Item.View.ViewBaseUnit.Type == sensorUnitType))
                {
                    subItem.IsSelected = true;
                }
            }
        }

        protected void DoDeselectAll(object obj)
        {
            ChannelsVM.DeselectAll();
        }

        /// <summary>
        /// Without this, the line would keep being edited by a list it no longer belongs to.
        /// </summary>
        public void Dispose()
        {
            ChannelsVM.SelectedItemChanged -= ChannelsVM_SelectedItemChanged;
        }
    }
}
