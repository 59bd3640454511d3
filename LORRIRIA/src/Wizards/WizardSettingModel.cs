/*
 * Holds three wizard settings (a gain/offset flag, a channel number and a reference channel), each
 * raising a change notification through the base class when set, so bound views refresh.
 */
using VelleNix.Channels;
using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA.Wizards
{
    public class WizardSettingModel : NotifyPropertyChangedBase
    {
        private bool _isGainOffset;
        public bool IsGainOffset
        {
            get { return _isGainOffset; }
            set
            {
                _isGainOffset = value;
                OnPropertyChanged(nameof(IsGainOffset));
            }
        }
        private int _channelIndex;
        /// <summary>
        /// Each setter notifies even when the new value equals the old one.
        /// </summary>
        public int ChannelNumber
        {
            get { return _channelIndex; }
            set
            {
                _channelIndex = value;
                OnPropertyChanged(nameof(ChannelNumber));
            }
        }

        private Channel _referenceChannel;
        public Channel ReferenceChannel
        {
            get { return _referenceChannel; }
            set
            {
                _referenceChannel = value;
                OnPropertyChanged(nameof(ReferenceChannel));
            }
        }
    }
}
