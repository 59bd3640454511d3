/*
 * A view model that binds one selectable channel to a single-input math channel. Setting
 * SelectedChannel detaches the previous dataset and channel from MathChannel and attaches the new
 * pair, then notifies the view.
 */
using VelleNix.Units;
using ObdaLio.ViewModels;
using System.ComponentModel;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SingleChannelMathChannelVM : MathChannelVM<SingleMathChannel>
    {
        private DatasetViewState _selectedChannel;
        private readonly ICollectionView _channelsView;

        public ICollectionView ChannelsView => _channelsView;

        public DatasetViewState SelectedChannel
        {
            get { return _selectedChannel; }
            set
            {
                if (_selectedChannel == value)
                    return;

                // The old pair is removed before the new one is added, so the channel never holds
                // both at once.
                if (_selectedChannel != null)
                {
                    MathChannel.RemoveDataset(_selectedChannel.Dataset, _selectedChannel.ChannelIndex);
                }

                // The HasDataset check avoids adding a pair twice; a null value only clears the
                // previous selection.
                if (value != null && !MathChannel.HasDataset(value.Dataset, value.ChannelIndex))
                {
                    MathChannel.AddDataset(value.Dataset, value.ChannelIndex);
                }

                _selectedChannel = value;
                OnPropertyChanged(nameof(SelectedChannel));
            }
        }
    }
}
