/*
 * Lets a view pick one channel for a single-dataset math channel, and keeps the math channel's
 * dataset list in step with that selection.
 */
using System.ComponentModel;
using VelleNix.Units;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SingleChannelMathChannelVM : MathChannelVM<SingleMathChannel>
    {
        private DatasetViewState _selectedChannel;
        private readonly ICollectionView _channelsView;

        public ICollectionView ChannelsView => _channelsView;

        public DatasetViewState SelectedChannel
        {
            get => _selectedChannel;
            set
            {
                if (_selectedChannel == value)
                    return;
                // The previous selection is removed before the new one is added, so the math
                // channel never holds both; assigning null only removes the old one.
                if (_selectedChannel != null)
                    MathChannel.RemoveDataset(_selectedChannel.Dataset, _selectedChannel.ChannelIndex);
                if (value != null && !MathChannel.HasDataset(value.Dataset, value.ChannelIndex))
                    MathChannel.AddDataset(value.Dataset, value.ChannelIndex);
                _selectedChannel = value;
                OnPropertyChanged(nameof(SelectedChannel));
            }
        }
    }
}
