/*
 * Keeps a multi-channel calculated line's Channels collection in step with a checklist of data
 * providers. The constructor checks the list items for channels already on the line. It then
 * listens to SelectedItemChanged, so each later check or uncheck adds that provider to the line or
 * removes it. After every change, items whose view base unit type differs from the first selected
 * item are disabled. The Select Similar and Deselect All commands run only while something is
 * selected, and Dispose detaches the listener.
 */
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
    //------------------------------------------------------------------
    /// <summary>
    /// ViewModel for MultiChannelSelectValueLine.
    /// </summary>
    //------------------------------------------------------------------
    public class MultiChannelSelectValueLineVM : ChannelSelectValueLineVM, IDisposable
    {
        #region Fields

        /// <summary>
        /// Both commands are built once in the constructor and exposed read-only, so the same
        /// instances stay bound for the life of this ViewModel.
        /// </summary>
        private readonly RelayCommand _selectSimilarCommand;
        private readonly RelayCommand _deselectAllCommand;

        #endregion

        #region Constructors

        //------------------------------------------------------------------
        /// <summary>
        /// Initialize an instance of a MultiChannelSelectValueLineVM.
        /// </summary>
        /// <param name="item">MultiChannelSelectValueLine this ViewModel will wrap.</param>
        /// <param name="channels">List of DataGraphProviders.</param>
        //------------------------------------------------------------------
        public MultiChannelSelectValueLineVM(MultiChannelCalculatedValueLine item, ObservableCollection<DataGraphProvider> channels) : base(item, channels)
        {
            // The CanExecute predicate counts ChannelsVM.SelectedItems each time it is asked, so
            // both commands are disabled while nothing is checked.
            _selectSimilarCommand = new RelayCommand(DoSelectSimilar, v => ChannelsVM.SelectedItems.Count() > 0);
            _deselectAllCommand = new RelayCommand(DoDeselectAll, v => ChannelsVM.SelectedItems.Count() > 0);

            // select item from list
            foreach (var channel in item.Channels)
            {
                // Items are matched to the line's channels by reference to the wrapped provider. A
                // channel with no matching item stays in item.Channels but shows as unchecked.
                var selectedItem = ChannelsVM.Items.FirstOrDefault(vm => vm.Item == channel);
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                }
            }

            // The subscription comes after the pre-selection loop. Should setting IsSelected raise
            // SelectedItemChanged, the handler therefore does not write into item.Channels while
            // that collection is being enumerated.
            ChannelsVM.SelectedItemChanged += ChannelsVM_SelectedItemChanged;
            UpdateEnabled();
        }

        #endregion

        #region Public Properties

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the Select Similar command.
        /// </summary>
        //------------------------------------------------------------------
        public RelayCommand SelectSimilarCommand
        {
            get { return _selectSimilarCommand; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the Deselect All command.
        /// </summary>
        //------------------------------------------------------------------
        public RelayCommand DeselectAllCommand
        {
            get { return _deselectAllCommand; }
        }

        #endregion

        #region Event Handlers

        //------------------------------------------------------------------
        /// <summary>
        /// Handler for the SelectedItemChanged event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        //------------------------------------------------------------------
        private void ChannelsVM_SelectedItemChanged(object sender, SelectedItemChangedEventArgs<SelectedItemVM2<DataGraphProvider>> e)
        {
            //What channel is involved
            var channel = (Item as MultiChannelCalculatedValueLine);

            //Add or Remove channel.
            if (e.Item.IsSelected)
            {
                // A check adds the wrapped provider to the line's Channels, and an uncheck removes
                // it, so the line's list mirrors the checked items.
                channel.Channels.Add(e.Item.Item);
            }
            else
            {
                channel.Channels.Remove(e.Item.Item);
            }
            UpdateEnabled();
        }

        /// <summary>
        /// Enables only the items that can be combined with the current selection, judged by the
        /// base unit type of the view of the first selected item in list order. For example, if
        /// that item's view has a temperature base unit type, every item with another base unit
        /// type is disabled until the selection is cleared.
        /// </summary>
        private void UpdateEnabled()
        {
            // When nothing is selected, every item is enabled again, so any base unit type can be
            // chosen as the first channel.
            var selected = ChannelsVM.Items.FirstOrDefault(a => a.IsSelected);
            if (selected == null)
            {
                // Every item is cast to DGPSelectEnableItemVM, so the list is expected to hold
                // only that item type.
                foreach (var item in ChannelsVM.Items)
                {
                    (item as DGPSelectEnableItemVM).IsEnabled = true;
                }
                return;
            }

            // if one property is selected, we need to disable a number of options
            var selectedView = selected.Item.View;

            foreach (var item in ChannelsVM.Items)
            {
                var view = item.Item.View;
                (item as DGPSelectEnableItemVM).IsEnabled = (view.ViewBaseUnit.Type == selectedView.ViewBaseUnit.Type);
            }
        }

        #endregion

        #region Methods

        //------------------------------------------------------------------
        /// <summary>
        /// Adds similar channels to the current selected channel list.
        /// </summary>
        /// <param name="obj">Original object.</param>
        //------------------------------------------------------------------
        protected void DoSelectSimilar(object obj)
        {
            // The reference unit type is taken from the first selected item; with no selection the
            // command does nothing.
            var selected = ChannelsVM.SelectedItemVMs.FirstOrDefault(a => a.IsSelected);
            if (selected != null)
            {
                var sensorUnitType = selected.Item.View.ViewBaseUnit.Type;
                // Only items in ChannelsView are considered, so items outside that view keep their
                // state even when their unit type matches.
                foreach (DGPSelectEnableItemVM item in ChannelsView.Cast<DGPSelectEnableItemVM>().Where(a => a.Item.View.ViewBaseUnit.Type == sensorUnitType))
                {
                    item.IsSelected = true;
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Unselects all values.
        /// </summary>
        /// <param name="obj">Original object.</param>
        //------------------------------------------------------------------
        protected void DoDeselectAll(object obj)
        {
            // Deselecting goes through ChannelsVM, so any SelectedItemChanged raised for it
            // reaches the handler, which removes those channels from the line.
            ChannelsVM.DeselectAll();
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Detaching the handler stops this ViewModel from changing the line's Channels and
        /// re-enabling items after it is no longer in use.
        /// </summary>
        public void Dispose()
        {
            ChannelsVM.SelectedItemChanged -= ChannelsVM_SelectedItemChanged;
        }

        #endregion
    }
}
