/*
 * Lets a user choose which report channels feed a multi-channel math channel, keeping a selectable
 * list in step with the math channel's datasets. The constructor wraps the report channels in a
 * selectable, enable-aware collection and marks the ones the math channel already holds. It then
 * builds the add-all and remove-all commands. After that, each selection change goes through the
 * handler, which adds or removes the dataset on the math channel and then recomputes which items
 * stay enabled. The _isUpdating flag makes the handler ignore selection changes that the code
 * itself makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using VelleNix.Units;
using MTCommon;
using ObdaLio.ViewModels;
using ObdaLio.Helpers;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// View model to manage multi channel math properties
    /// </summary>
    public class MultiChannelMathChannelVM : MathChannelVM<DSViewStateMultiMathChannel>
    {
        /// <summary>
        /// Member to indicate if the view is being updated
        /// </summary>
        private bool _isUpdating;

        public MultiChannelMathChannelVM(DSViewStateMultiMathChannel mathChannel, IEnumerable<DatasetViewState> channels)
            : base(mathChannel, channels)
        {
            AvailableChannels = new SelectedEnableItemCollectionVM(new Collection<DatasetViewState>(ReportChannels.ToList()));
            AvailableChannels.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs<SelectedItemVM<DatasetViewState>>>(AvailableChannels_SelectedItemChanged);

            // Raised so that restoring the initial selection from the math channel does not reach
            // the handler, which would call AddDataset or RemoveDataset for each item.
            _isUpdating = true;
            foreach (var item in AvailableChannels.SelectableItems) 
            {
                item.IsSelected = MathChannel.HasDataset(item.Item.Dataset, item.Item.ChannelIndex);
            }
            UpdateEnabled();
            _isUpdating = false;

            AddAllCommand = new RelayCommand((val) =>
            {
                var selected = AvailableChannels.SelectableItems.FirstOrDefault(a => a.IsSelected);
                if (selected == null)
                    return;

                // Selects items whose sensor unit type matches the first selected item, in
                // collection order, and stops once the selected count reaches MaxAllowedChannels;
                // with a limit of 4 and 1 selected, at most 3 more become selected.
                foreach (var item in AvailableChannels.SelectableItems.Where(a => a.Item.Channel.SensorUnit.Type == selected.Item.Channel.SensorUnit.Type))
                {
                    if (AvailableChannels.SelectableItems.Count(a => a.IsSelected) >= MathChannel.MaxAllowedChannels)
                        return;

                    item.IsSelected = true;
                }
            }, (val) =>
                {
                    int count = AvailableChannels.SelectableItems.Count(a => a.IsSelected);
                    // Enabled only when at least one item is selected, to set the unit type, and
                    // the limit is not yet reached.
                    return count > 0 && MathChannel != null && count < MathChannel.MaxAllowedChannels;
                });

            RemoveAllCommand = new RelayCommand((val) =>
            {
                foreach (var item in AvailableChannels.SelectableItems)
                {
                    item.IsSelected = false;
                }
            }, (val) => AvailableChannels.SelectableItems.Any(a => a.IsSelected));
        }

        /// <summary>
        /// Handles the event when the channel is selected or deselected
        /// </summary>
        /// <param name="sender">The object which is sending the notification</param>
        /// <param name="e">The event arguments that contain the changed item</param>
        private void AvailableChannels_SelectedItemChanged(object sender, SelectedItemChangedEventArgs<SelectedItemVM<DatasetViewState>> e)
        {
            if (_isUpdating)
                return;

            if (e.Item.IsSelected)
            {
                try
                {
                    // The HasDataset check keeps a dataset from being added twice when an item is
                    // selected again.
                    if (!MathChannel.HasDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex))
                        MathChannel.AddDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex);
                }
                catch (MathChannelException mce)
                {
                    System.Windows.MessageBox.Show(mce.Message);
                    // A rejected add is undone by clearing the selection with the flag raised, so
                    // the handler does not call RemoveDataset for a dataset that was never added;
                    // the previous flag value is then restored.
                    bool wasUpdating = _isUpdating;
                    _isUpdating = true;
                    e.Item.IsSelected = false;
                    _isUpdating = wasUpdating;
                }
            }
            else
            {
                MathChannel.RemoveDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex);
            }

            // Runs after an add, a remove or a rejected add, so the enabled state always reflects
            // the current selection.
            UpdateEnabled();
        }

        /// <summary>
        /// Updates the channels that are enabled
        /// </summary>
        private void UpdateEnabled()
        {
            // The first selected item is the reference that every other item's unit must match.
            var selectedChannel = AvailableChannels.SelectableItems.FirstOrDefault(a => a.IsSelected);
            if (selectedChannel == null)
            {
                // With nothing selected, every item is enabled.
                foreach (var item in AvailableChannels.SelectableItems)
                {
                    (item as SelectedEnableItemVM).IsEnabled = true;
                }
                return;
            }

            DatasetViewState selected = selectedChannel.Item;
            foreach (var item in AvailableChannels.SelectableItems)
            {
                DatasetViewState channel = item.Item;
                SelectedEnableItemVM enables = item as SelectedEnableItemVM;
                // An item is enabled when its base unit type matches the reference, its unit
                // matches the reference (or both units are rate units), and it is either already
                // selected or there is still room. With a limit of 2 and two items selected, only
                // those two stay enabled.
                enables.IsEnabled = (channel.ViewBaseUnit.Type == selected.ViewBaseUnit.Type
                    && (channel.Unit is RateUnit ? selected.Unit is RateUnit : channel.Unit == selected.Unit)
                    && (item.IsSelected || AvailableChannels.SelectableItems.Count(a => a.IsSelected) < MathChannel.MaxAllowedChannels));
            }
        }

        /// <summary>
        /// The View Model that contains the list of channels available
        /// </summary>
        private SelectedEnableItemCollectionVM _availableChannels;
        public SelectedEnableItemCollectionVM AvailableChannels
        {
            get { return _availableChannels; }
            set
            {
                if (value == _availableChannels)
                    return;

                _availableChannels = value;
                OnPropertyChanged("AvailableChannels");
            }
        }

        /// <summary>
        /// Gets or sets the command to add all channels
        /// </summary>
        public RelayCommand AddAllCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to remove all available channels
        /// </summary>
        public RelayCommand RemoveAllCommand { get; private set; }
    }
}
