/*
 * Shared static collections of devices and COM stream providers. They are observable, so bound
 * views follow additions and removals.
 */
using System.Collections.ObjectModel;
using VelleNix;

namespace LORRIRIA
{
    internal static class MiWiDevices
    {
        internal static ObservableCollection<Device> Devices = new ObservableCollection<Device>();

        internal static ObservableCollection<VelleNix.Communications.ICOMStreamProvider> StreamProviders = new ObservableCollection<VelleNix.Communications.ICOMStreamProvider>();

        public static bool IsMiWiMine(Device device)
        {
            // Any device that is not a MiWi device counts as mine, including null, which fails the
            // type test.
            if (!(device is VelleNix.MiWiDevice))
            {
                return true;
            }

            return (device as VelleNix.MiWiDevice).IsMine;
        }
    }
}
