/*
 * View model for one device in a cloud list. It wraps a Device and a reading count, exposes them
 * through read-only properties, and raises change notifications when the selection, device or
 * count is updated.
 */
using VelleNix;
using MTCommon;

namespace LORRIRIA.Cloud
{
    public class CloudDeviceVM : NotifyPropertyChangedBase
    {
        private bool _isSelected;
        private Device _device;
        private int _readings;

        public CloudDeviceVM(Device device, int readings)
        {
            _device = device;
            _readings = readings;
            // New entries start selected.
            _isSelected = true;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Returns early when the value is unchanged, so no notification is raised for a
                // repeated assignment.
                if (object.Equals(_isSelected, value)) return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string SerialNumber
        {
            get { return _device.SerialNumber; }
        }

        public string ID
        {
            get { return _device.ID; }
        }

        public int Readings
        {
            get { return _readings; }
        }

        /// <summary>
        /// Raises a notification only for ID, even though SerialNumber is also read from the device
        /// held here.
        /// </summary>
        public void UpdateDevice(Device device)
        {
            _device = device;
            OnPropertyChanged("ID");
        }

        public void UpdateReadings(int readings)
        {
            _readings = readings;
            OnPropertyChanged("Readings");
        }
    }
}
