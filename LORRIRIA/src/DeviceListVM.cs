/*
 * Holds the device, selection and command collections a view binds to, raising a property change
 * only when a whole collection is replaced. It also supplies an equality comparer for devices that
 * hashes on serial number and name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using VelleNix;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA
{
    public sealed class DeviceEqualityComparer : IEqualityComparer<Device>
    {
        public bool Equals(Device x, Device y)
        {
            // Delegates to Device.Equals, so x must not be null.
            return x.Equals(y);
        }
        public int GetHashCode(Device obj)
        {
            // XOR of the serial-number and name hashes; devices that Equals treats as equal must
            // share both values, or hash lookups will miss them.
            return obj.SerialNumber.GetHashCode() ^ obj.Name.GetHashCode();
        }
    }

    public class DeviceListVM:VelleNix.Helpers.NotifyPropertyChangedBase
    {
        ObservableCollection<Device> _Devices;
        ObservableCollection<Device> _SelectedDevices;
        ObservableCollection<CommandViewModel> _Commands;

        public DeviceListVM(ObservableCollection<Device> devices)
        {
            // Copies the items into a new collection, so later adds or removes on the caller's
            // collection do not show here.
            _Devices = new ObservableCollection<Device>(devices);
            _SelectedDevices = new ObservableCollection<Device>();

            // The subscription stays on this instance; a collection assigned later through
            // SelectedDevices is not hooked.
            _SelectedDevices.CollectionChanged += _SelectedDevices_CollectionChanged;
        }

        void _SelectedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #region Public Members
        public ObservableCollection<Device> Devices
        {
            get { return _Devices; }
            set
            {

                // Reference comparison: only a different collection instance raises the
                // notification, and changes to items inside a collection do not.
                if (value == _Devices)
                {
                    return;
                }
                else
                {
                    _Devices = value;
                    OnPropertyChanged("Devices");
                }

            }
        }

        public ObservableCollection<Device> SelectedDevices
        {
            get { return _SelectedDevices; }
            set
            {

                if (value == _SelectedDevices)
                {
                    return;
                }
                else
                {
                    _SelectedDevices = value;
                    OnPropertyChanged("SelectedDevices");
                }

            }
        }

        public ObservableCollection<CommandViewModel> Commands
        {
            // Null until assigned, since the constructor does not create it.
            get { return _Commands; }
            set
            {

                if (value == _Commands)
                {
                    return;
                }
                else
                {
                    _Commands = value;
                    OnPropertyChanged("Commands");
                }

            }
        }
        #endregion
    }
}
