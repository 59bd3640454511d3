using VelleNix;
using VelleNix.Helpers;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// What a wizard's pages share through Wizard.Tag: the device it works on and the index of the
    /// entry the pages show.
    /// </summary>
    public class WizardInfoModel : NotifyPropertyChangedBase
    {
        private Device _device;
        private int _currentIndex;

        public Device Device
        {
            get { return _device; }
            set
            {
                _device = value;
                OnPropertyChanged("Device");
            }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                _currentIndex = value;
                OnPropertyChanged("CurrentIndex");
            }
        }
    }
}
