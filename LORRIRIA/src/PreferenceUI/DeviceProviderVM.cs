/*
 * Exposes a DeviceProviderBase to the UI as read-only properties. Each getter reads straight from
 * the wrapped provider, so values are current when read, but no change notifications are raised
 * for them here.
 */
using MTCommon;
using VelleNix.Communications;
using VelleNix.Helpers;

namespace LORRIRIA.PreferenceUI
{
    public class DeviceProviderVM : NotifyPropertyChangedBase
    {
        private DeviceProviderBase _Provider;
        internal DeviceProviderVM(DeviceProviderBase provider)
        {
            Provider = provider;
        }

        internal DeviceProviderBase Provider
        {
            get { return _Provider; }
            private set { _Provider = value; }
        }

        public string HardwareName
        {
            get { return Provider.HardwareName; }
        }

        public string Name
        {
            get { return Provider.Name; }
        }

        public int ConnectedDevices
        {
            // Counted from the provider's AttachedDevices at the moment of the read; the number is
            // not cached.
            get { return Provider.AttachedDevices.Count; }
        }

        public bool Enabled
        {
            get { return Provider.Enabled; }
        }
    }
}
