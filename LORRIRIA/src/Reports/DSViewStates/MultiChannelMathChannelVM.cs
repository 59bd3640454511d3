/*
 * Edits a math channel that combines several dataset channels. The report's channels are wrapped
 * as selectable items that can be enabled or disabled, and each tick or untick is forwarded to the
 * math channel through AddDataset or RemoveDataset. UpdateEnabled then limits the items that can
 * still be ticked to those compatible with the first selected one and within MaxAllowedChannels.
 * The _isUpdating flag silences the change handler while the constructor copies the model's state
 * into the items and while a rejected selection is rolled back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix.Units;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.DSViewStates
{
    public class MultiChannelMathChannelVM : MathChannelVM<DSViewStateMultiMathChannel>
    {
        public MultiChannelMathChannelVM(DSViewStateMultiMathChannel mathChannel, IEnumerable<DatasetViewState> channels)
            :base(mathChannel, channels)
        {
            AvailableChannels = new SelectedEnableItemCollectionVM(new Collection<DatasetViewState>(ReportChannels.ToList()));
            AvailableChannels.SelectedItemChanged += AvailableChannels_SelectedItemChanged;

            // Set so that setting IsSelected from the model does not echo back into AddDataset.
            _isUpdating = true;

            foreach (SelectedItemVM<DatasetViewState> dataset in AvailableChannels.SelectableItems)
            {
                dataset.IsSelected = MathChannel.HasDataset(dataset.Item.Dataset, dataset.Item.ChannelIndex); 
            }

            UpdateEnabled(); 

            _isUpdating = false; 

            AddAllCommand = new RelayCommand(

                (val) =>
                {
                    // Takes the first selected item's sensor unit type as the reference and ticks
                    // matching items in list order, stopping once MaxAllowedChannels are selected;
                    // each tick runs the change handler, which adds the dataset. Example: with a
                    // limit of 4, one item selected and six of that type, ticking stops with four
                    // selected.
                    var selected = AvailableChannels.SelectableItems.FirstOrDefault(a => a.IsSelected);

                    if (selected == null)
                        return;

                    foreach (var data in AvailableChannels.SelectableItems.Where(a => a.Item.Channel.SensorUnit.Type == selected.Item.Channel.SensorUnit.Type))
                    {
                        if (AvailableChannels.SelectableItems.Count(a => a.IsSelected) >= MathChannel.MaxAllowedChannels)
                            return;
 
                        data.IsSelected = true; 
                    }
                },
                (val) =>
                {
                    // Runs only when there is a selection to extend and room is left below the
                    // limit.
                    return AvailableChannels.SelectableItems.Count(a => a.IsSelected) > 0 && MathChannel != null && AvailableChannels.SelectableItems.Count(a => a.IsSelected) < MathChannel.MaxAllowedChannels; 
                }
            ); 

            RemoveAllCommand = new RelayCommand(
                (val) =>
                {
                    foreach (var data in (AvailableChannels.SelectableItems))
                    {
                        data.IsSelected = false;
                    }
                },
                (val) =>
                {
                    return AvailableChannels.SelectableItems.Any(a => a.IsSelected); 
                }
            ); 
        }

        private bool _isUpdating;
        private SelectedEnableItemCollectionVM _availableChannels;
        private RelayCommand _AddAllCommand;
        private RelayCommand _RemoveAllCommand;

        public SelectedEnableItemCollectionVM AvailableChannels
        {
            get { return _availableChannels; }
            set
            {
                if (_availableChannels == value)
                    return;
                _availableChannels = value;
                OnPropertyChanged("AvailableChannels");
            }
        }

        public RelayCommand AddAllCommand
        {
            get { return _AddAllCommand; }
            private set { _AddAllCommand = value; }
        }

        public RelayCommand RemoveAllCommand
        {
            get { return _RemoveAllCommand; }
            private set { _RemoveAllCommand = value; }
        }

        #region Regular Function

        void AvailableChannels_SelectedItemChanged(object sender, ObdaLio.ViewModels.SelectedItemChangedEventArgs<ObdaLio.ViewModels.SelectedItemVM<DatasetViewState>> e)
        {
            if (_isUpdating)
                return; 

            if (e.Item.IsSelected)
            {
                try
                {
                    // Skips adding a dataset the math channel already holds.
                    if (!MathChannel.HasDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex))
                    {
                        MathChannel.AddDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex);
                    }
                }
                catch (MathChannelException mce)
                {
                    // Show the error message and unselect the channel
                    System.Windows.MessageBox.Show(mce.Message);
                    // Unticking with the flag set keeps RemoveDataset from running for a dataset
                    // that was never added; the flag's previous value is restored rather than
                    // cleared.
                    bool cachedVaue = _isUpdating;
                    _isUpdating = true;
                    e.Item.IsSelected = false;
                    _isUpdating = cachedVaue;
                }
            }
            else
            {
                MathChannel.RemoveDataset(e.Item.Item.Dataset, e.Item.Item.ChannelIndex);
            }

            // Runs after both adds and removes, so enabled states follow the current selection
            // count and reference unit.
            UpdateEnabled(); 
        }


        /// <summary>
        /// With nothing selected, every item is enabled. Otherwise an item is enabled only if its
        /// base unit type matches the first selected item, its unit equals that item's unit (or
        /// both are rate units of any kind), and it is either already selected or the selection is
        /// under MaxAllowedChannels. Example: a limit of 3 with 3 selected leaves only the
        /// selected, compatible items enabled, so they can still be unticked.
        /// </summary>
        void UpdateEnabled()
        {
            var selected = AvailableChannels.SelectableItems.FirstOrDefault(a => a.IsSelected);

            if (selected == null)
            {
                foreach (var data in AvailableChannels.SelectableItems)
                {
                    (data as SelectedEnableItemVM).IsEnabled = true; 
                }

                return; 
            }

            var selectedVal = selected.Item; 

            foreach (var data in AvailableChannels.SelectableItems)
            {
                var val = data.Item;

                (data as SelectedEnableItemVM).IsEnabled = val.ViewBaseUnit.Type == selectedVal.ViewBaseUnit.Type && 
                    ((val.Unit is RateUnit) ? selectedVal.Unit is RateUnit : val.Unit == selectedVal.Unit) && 
                    (data.IsSelected || AvailableChannels.SelectableItems.Count(a => a.IsSelected) < MathChannel.MaxAllowedChannels); 
            }

        }
        #endregion 
    }
}
