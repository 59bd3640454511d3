/*
 * Links a single-channel calculated line to one chosen entry of the channel list. Setting
 * SelectedChannel passes the wrapped provider, or null, to the line's Channel property, which
 * attaches that provider's events and recalculates.
 */
using ObdaLio.ViewModels;

namespace LORRIRIA.Reports.Graph
{
    //------------------------------------------------------------------
    /// <summary>
    /// ViewModel for a line calculated from a single channel.
    /// </summary>
    //------------------------------------------------------------------
    public class SingleChannelSelectValueLineVM : ChannelSelectValueLineVM
    {
        #region Fields

        private SelectedItemVM2<DataGraphProvider> _selectedChannel;

        #endregion

        #region Public Properties

        //------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the selected channel.
        /// </summary>
        //------------------------------------------------------------------
        public SelectedItemVM2<DataGraphProvider> SelectedChannel
        {
            get { return _selectedChannel; }
            set
            {
                // The equality check stops repeated assignments of the same item from touching the
                // line's Channel again.
                if (_selectedChannel == value) return;
                _selectedChannel = value;
                (Item as SingleChannelCalculatedValueLine).Channel = _selectedChannel != null ? _selectedChannel.Item : null;
                OnPropertyChanged("SelectedChannel");
            }
        }

        #endregion
    }
}
