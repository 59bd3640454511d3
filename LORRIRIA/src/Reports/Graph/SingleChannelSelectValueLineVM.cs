using System.Collections.ObjectModel;
using System.Linq;
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.Graph
{
    public class SingleChannelSelectValueLineVM : ChannelSelectValueLineVM
    {
        #region Fields

        private SelectedItemVM2<DataGraphProvider> _selectedChannel;

        #endregion

        #region Constructors

        public SingleChannelSelectValueLineVM(SingleChannelCalculatedValueLine item, ObservableCollection<DataGraphProvider> channels)
            : base(item, channels)
        {
            // The line's channel shows as selected; the field is set directly so the line is not
            // written to.
            _selectedChannel = ChannelsVM.Items.FirstOrDefault(a => a.Item == item.Channel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Its Item is passed to the line's Channel; null clears the Channel. The line must be a
        /// SingleChannelCalculatedValueLine.
        /// </summary>
        public SelectedItemVM2<DataGraphProvider> SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }
            set
            {
                if (_selectedChannel == value)
                    return;

                _selectedChannel = value;
                (Item as SingleChannelCalculatedValueLine).Channel = _selectedChannel != null ? _selectedChannel.Item : null;
                OnPropertyChanged("SelectedChannel");
            }
        }
        
        #endregion
    }
}
