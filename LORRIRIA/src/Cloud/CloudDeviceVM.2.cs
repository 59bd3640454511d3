/*
 * Wraps a device and its reading count as a selectable row, raising change notifications so a
 * bound view updates. Each instance starts selected. The device and count can be replaced later
 * through the update methods, each of which notifies one property.
 */
using System;
using VelleNix;
using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA.Cloud
{
    public class CloudDeviceVM : NotifyPropertyChangedBase
    {
        #region Constructor

        public CloudDeviceVM(Device device, int readings)
        {
            _device = device;
            _readings = readings;
            _isSelected = true;
        }

        #endregion Constructor

        #region Public Properties

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Equal values return early, so no change notification fires when the selection
                // does not change.
                if (object.Equals(_isSelected, value))
                    return;

                _isSelected = value;
                OnPropertyChanged(@"IsSelected");
            }
        }
        private bool _isSelected;

        public string SerialNumber
        {
            get
            {
                return _device.SerialNumber;
            }
        }
        private Device _device;

        public string ID
        {
            get
            {
                return _device.ID;
            }
        }

        public int Readings
        {
            get
            {
                return _readings;
            }
        }
        private int _readings;

        #endregion Public Properties

        #region Public Functions

        /// <summary>
        /// Replaces the device that both SerialNumber and ID read from; only SerialNumber raises a
        /// change notification.
        /// </summary>
        public void UpdateDevice(Device device)
        {
            _device = device;
            OnPropertyChanged(@"SerialNumber");
        }

        /// <summary>
        /// The count is set without an equality check, so a notification fires even when the value
        /// is unchanged.
        /// </summary>
        public void UpdateReadings(int readings)
        {
            _readings = readings;
            OnPropertyChanged(@"Readings");
        }

        #endregion Public Functions
    }
}
