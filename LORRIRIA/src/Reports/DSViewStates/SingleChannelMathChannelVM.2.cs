/*
 * Lets the user pick one source channel for a single-input math channel. The channel list is shown
 * through a collection view, and the selection is kept in step with the math channel's dataset: a
 * new pick removes the old source before adding the new one.
 */
using VelleNix;
using LORRIRIA.Properties;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace LORRIRIA.Reports.DSViewStates
{
    public class SingleChannelMathChannelVM : MathChannelVM<SingleMathChannel>
    {
        private DatasetViewState _selectedChannel;
        private readonly ICollectionView _channelsView;
        public SingleChannelMathChannelVM(SingleMathChannel mathChannel, IEnumerable<DatasetViewState> channels)
            : base(mathChannel, channels)
        {
            // The view wraps ReportChannels, so sorting or filtering it leaves the underlying list
            // alone.
            _channelsView = new CollectionViewSource { Source = ReportChannels }.View;
            // The source the math channel already holds shows as selected; the field is set
            // directly so the source is not removed and added again.
            _selectedChannel = ReportChannels.FirstOrDefault(ds => MathChannel.HasDataset(ds.Dataset, ds.ChannelIndex));
        }

        public ICollectionView ChannelsView
        {
            get { return this._channelsView; }
        }

        public DatasetViewState SelectedChannel
        {
            get { return _selectedChannel; }
            set
            {
                // Re-selecting the current channel does nothing, so the math channel is not
                // rebuilt.
                if (value == _selectedChannel)
                {
                    return;
                }

                // The old source is removed first, so the channel never holds more than its one
                // input.
                if (_selectedChannel != null)
                {
                    MathChannel.RemoveDataset(_selectedChannel.Dataset, _selectedChannel.ChannelIndex);                    
                }
                // Null only clears the old source; the HasDataset check keeps the same source from
                // being added twice.
                if (value != null && !MathChannel.HasDataset(value.Dataset, value.ChannelIndex))
                {
                    MathChannel.AddDataset(value.Dataset, value.ChannelIndex);
                }

                _selectedChannel = value;
                OnPropertyChanged("SelectedChannel");
            }
        }
    }
}
