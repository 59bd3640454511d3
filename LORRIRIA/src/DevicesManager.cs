using System.Collections.ObjectModel;
using VelleNix;
using VelleNix.Communications;
using VelleNix.Units;
using LORRIRIA;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Holds devices (USB & MiWi) that are connected,
    /// and COMPorts that are connected or potentially connected.
    /// </summary>
    internal static class DeviceManager
    {
        #region Fields
        /// <summary>
        /// The currently connected devices.
        /// </summary>
        internal static ObservableCollection<Device> Devices = new ObservableCollection<Device>();

        /// <summary>
        /// Information about the COMPorts.
        /// </summary>
        internal static ObservableCollection<ICOMStreamProvider> COMPorts = new ObservableCollection<ICOMStreamProvider>();

        /// <summary>
        /// The connected devices, as the batch start and the workflows watch them: the same
        /// collection as Devices.
        /// </summary>
        internal static ObservableCollection<Device> AttachedDevices
        {
            get { return Devices; }
        }
        #endregion

        /// <summary>
        /// Determines wether this download is to an RFA we own or not
        /// </summary>
        public static bool IsMiWiMine(Device device)
        {
            // Only MiWi devices carry ownership. Every other device, and a null argument (which is
            // not a MiWiDevice), counts as ours.
            if (device is MiWiDevice)
            {
                return (device as MiWiDevice).IsMine;
            }
            else
            {
                return true;
            }
        }
    }
}
