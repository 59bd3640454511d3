/*
 * Wraps one beacon for display and keeps its time since last contact current by polling it once a
 * second on a System.Threading.Timer. Each change raises a property notification from a
 * thread-pool thread. ConnectedDevices has no stored state: each read filters the shared device
 * list again. Callers must call UpdateConnectedDevices so that bound views read it again.
 */
namespace LORRIRIA
{
    using VelleNix.Helpers;

    internal sealed class BeaconViewModel : NotifyPropertyChangedBase
    {
        private VelleNix.Communications.MiWi.RFC1000Beacon beacon;

        private System.TimeSpan timeSinceLastTX;

        private System.Threading.Timer timer;

        public BeaconViewModel(VelleNix.Communications.MiWi.RFC1000Beacon beacon)
        {
            Beacon = beacon;
            // The timer is created without a due time, so it does not fire until Change sets one.
            timer = new System.Threading.Timer(new System.Threading.TimerCallback(TimerCallback));
            // First tick after one second, then one tick every second.
            timer.Change(1000, 1000);
        }

        public VelleNix.Communications.MiWi.RFC1000Beacon Beacon
        {
            get
            {
                return beacon;
            }

            private set
            {
                beacon = value;
            }
        }

        public System.TimeSpan TimeSinceLastTX
        {
            get
            {
                return timeSinceLastTX;
            }

            set
            {
                // Skipping equal values means a notification goes out only when the whole-second
                // count actually changes.
                if (value == timeSinceLastTX)
                {
                    return;
                }

                timeSinceLastTX = value;
                OnPropertyChanged(StringResolver.GetString(1311411459));
            }
        }

        public System.Collections.Generic.List<VelleNix.Device> ConnectedDevices
        {
            get
            {
                System.Collections.Generic.List<VelleNix.Device> devices = new System.Collections.Generic.List<VelleNix.Device>();
                foreach (VelleNix.MiWiDevice device in
                        System.Linq.Enumerable.OfType<VelleNix.MiWiDevice>((System.Collections.IEnumerable)DeviceManager.Devices))
                {
                    // 65280 masks the high byte of the short address. Beacon 0x1234 gives 0x1200,
                    // so device 0x12AB passes and 0x13AB is skipped.
                    if ((device.MyAddress.ShortAddress & 65280) != (Beacon.Address.ShortAddress & 65280))
                    {
                        continue;
                    }

                    // A device must also be on the beacon's PAN to count as connected.
                    if (device.MyAddress.PANID == Beacon.Address.PANID)
                    {
                        devices.Add(device);
                    }
                }

                return devices;
            }
        }

        private void TimerCallback(object state)
        {
            // The int cast means TimeSinceLastTX only ever holds whole seconds.
            TimeSinceLastTX = System.TimeSpan.FromSeconds((int)Beacon.SecondsSinceLastContact);
        }

        public void UpdateConnectedDevices()
        {
            // The notification tells bindings to read ConnectedDevices again, which rebuilds the
            // list from the current device list.
            OnPropertyChanged(StringResolver.GetString(1311402914));
        }
    }
}
