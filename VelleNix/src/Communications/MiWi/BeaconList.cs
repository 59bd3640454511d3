using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// The RFC1000 beacons heard on the network, one per long address. Changes are raised on the
    /// synchronization context given (the program's UI thread), so views can bind to the list.
    /// </summary>
    internal class BeaconList : BindingList<RFC1000Beacon>
    {
        private readonly SynchronizationContext _syncToken;

        internal BeaconList()
            : this(null)
        {
        }

        internal BeaconList(SynchronizationContext syncToken)
        {
            _syncToken = syncToken;
        }

        /// <summary>
        /// The beacon of <paramref name="longAddress"/>; null when none was heard.
        /// </summary>
        internal RFC1000Beacon Get(ulong longAddress)
        {
            return this.FirstOrDefault(b => b.Address.LongAddress == longAddress);
        }

        /// <summary>
        /// Adds the beacon a packet carries, or updates the one already heard from its sender.
        /// </summary>
        internal void ProcessBeacon(RxPacket packet)
        {
            RFC1000Beacon beacon = Get(packet.Address.LongAddress);
            if (beacon == null)
            {
                Add(new RFC1000Beacon(packet.Address, packet.ArrivalTime, packet.Payload));
            }
            else
            {
                beacon.UpdateAddress(packet.Address);
                beacon.UpdateRFCInformation(packet.ArrivalTime, packet.Payload);
            }
        }

        /// <summary>
        /// Stores the signal strength and link quality a pong from a beacon arrived with, in percent
        /// as the beacon's UpdateMYRSSI scales them.
        /// </summary>
        internal void ProcessRSSI(RxPacket packet)
        {
            RFC1000Beacon beacon = Get(packet.Address.LongAddress);
            if (beacon != null)
            {
                beacon.UpdateMYRSSI(packet.RSSI, packet.LQI);
            }
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (_syncToken == null || _syncToken == SynchronizationContext.Current)
            {
                base.OnListChanged(e);
            }
            else
            {
                _syncToken.Post(state => base.OnListChanged((ListChangedEventArgs)state), e);
            }
        }
    }
}
