/*
 * Keeps a single-channel line's Channel in step with the picked list entry. Setting
 * SelectedChannel pushes that entry's provider into the line, which rebinds it, and then raises
 * the change notice.
 */
using ObdaLio.DSViewStates;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
    public class SingleChannelSelectValueLineVM : ChannelSelectValueLineVM
    {
        private SelectedItemVM2<DataGraphProvider> _selectedChannel;

        public SelectedItemVM2<DataGraphProvider> SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }

            set
            {
                // Picking the same entry again skips the rebind.
                if(_selectedChannel == value)
                {
                    return;
                }

                _selectedChannel = value;
                (this.Item as SingleChannelCalculatedValueLine).Channel = _selectedChannel.Item;
                OnPropertyChanged("SelectedChannel");
            }
        }
    }
}
