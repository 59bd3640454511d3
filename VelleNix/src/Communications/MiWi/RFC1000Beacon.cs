using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelleNix.Communications;
using VelleNix.Communications.Bluetooth;
using MTCommon;
using VelleNix.Helpers;
using MTCommon.Extensions;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    ///  This object models the information sent by a RFC1000
    /// </summary>
    internal class RFC1000Beacon : NotifyPropertyChangedBase
    {
        private DateTime lastContactTime;
        private DateTime beaconSendTime;
        private MiWiAddressStruct address;
        private Dictionary<byte, MiWiRREPEntry> rreps;

        public RFC1000Beacon(MiWiAddressStruct address, DateTime lastContactTime, byte[] info)
        {
            this.Address = address;
            this.RREPs = new Dictionary<byte, MiWiRREPEntry>();

            // The route table must exist before decoding, since route replies may be merged into
            // it at any time after construction.
            UpdateRFCInformation(lastContactTime, info);
        }

        /// <summary>
        ///  list of the routes
        /// </summary>
        public Dictionary<byte, MiWiRREPEntry> RREPs
        {
            get { return rreps; }
            private set { rreps = value; }
        }

        /// <summary>
        ///  the Address of the RFC1000
        /// </summary>
        public MiWiAddressStruct Address
        {
            get { return address; }
            private set { address = value; }
        }

        /// <summary>
        ///  Number of FFDs that have been able to attach to the RFC1000
        /// </summary>
        public uint NumberOfAttachedFFDs { get; private set; }

        /// <summary>
        ///  number of RFDs that have been able to attach to the RFC1000 (RFC1000 is FFD0
        /// </summary>
        public uint NumberOfAttachedRFDs { get; private set; }

        /// <summary>
        ///  The number of seconds since last beacon
        /// </summary>
        public double SecondsSinceLastContact => Math.Round((DateTime.UtcNow - this.lastContactTime).TotalSeconds, 1);

        /// <summary>
        /// How long the RFC1000 has been running
        /// </summary>
        public TimeSpan UpTime { get; private set; }

        /// <summary>
        ///  Load on the device
        /// </summary>
        public float Load { get; private set; }

        /// <summary>
        /// The number of Beacons the RFC1000 has lost faith in finding
        /// </summary>
        public uint KickCount { get; private set; }

        /// <summary>
        /// The number of times this device has disconnected and reattached from the PAN
        /// </summary>
        public uint JoinCount { get; private set; }

        /// <summary>
        ///  Innitated Route serchers
        /// </summary>
        public uint RouteSearches { get; private set; }

        /// <summary>
        ///  the ratio of RREP messages the RFC1000 has received to the route searches it started
        /// </summary>
        public float RouteSuccess => (float) Math.Round((double) routeSuccessCount / RouteSearches, 2);
        /// <summary>
        /// Backs RouteSuccess. When RouteSearches is 0, that floating-point division gives NaN or
        /// infinity instead of throwing.
        /// </summary>
        private uint routeSuccessCount;

        /// <summary>
        ///  the number of times the RFC1000 has lost beacons from the device it is attached to
        /// </summary>
        public uint MasterFails { get; private set; }

        /// <summary>
        ///  the number of packet overlaps seen by the RFC1000 -OBSOLETE
        /// </summary>
        public uint RXOverFlows { get; private set; }

        /// <summary>
        ///  the number of failed packet attempts
        /// </summary>
        public uint FailedPackets { get; private set; }

        /// <summary>
        ///  the number of times an RFD RREP has failed
        /// </summary>
        public uint FailedRFDPackets { get; private set; }

        /// <summary>
        ///  the number of packets correctly received but not cosumed or acted upon
        /// </summary>
        public uint HUFBreaks { get; private set; }

        /// <summary>
        /// the maximum number of packets the RFC1000 has buffered -OBSOLETE
        /// </summary>
        public uint MaxBufUsed { get; private set; }

        /// <summary>
        /// the number of packets not buffered
        /// </summary>
        public uint IndirectBufferOverflows { get; private set; }

        /// <summary>
        /// The number of packets  not buffer
        /// </summary>
        public uint BufferOverflows { get; private set; }

        /// <summary>
        ///  The maximum number of open RREP forms
        /// </summary>
        public uint MaxRREPs { get; private set; }

        /// <summary>
        ///  the maximum number of open RREQ forms
        /// </summary>
        public uint MaxRREQs { get; private set; }

        /// <summary>
        ///  the number of packets send
        /// </summary>
        public uint SentPackets { get; private set; }

        /// <summary>
        ///  The number of packets received
        /// </summary>
        public uint ReceivedPackets { get; private set; }

        /// <summary>
        ///  The number of packets send faild because the channel was not clear
        /// </summary>
        public uint CCAFails { get; private set; }

        /// <summary>
        ///  the number of packets that have not been picked up by their destination since last cleaning
        /// </summary>
        public uint IndirectTimeouts { get; private set; }

        /// <summary>
        ///  The number of routes that have lost their connections and been deleted
        /// </summary>
        public uint DestroyedRoutes { get; private set; }

        /// <summary>
        ///  RSSI comming from the device the RFC1000 is attached to
        /// </summary>
        public double RSSI
        {
            get { return rfcRSSI; }

            private set
            {
                // Event is raised only on an exact change of value, so repeated identical readings
                // stay silent.
                if (value != rfcRSSI)
                {
                    rfcRSSI = value;
                    OnPropertyChanged("RSSI");
                }
            }
        }
        private double rfcRSSI;

        /// <summary>
        ///  The LQI reported by the RFC1000
        /// </summary>
        public double LQI
        {
            get { return  rfcLQI; }

            private set
            {
                if (value != rfcLQI)
                {
                    rfcLQI = value;
                    OnPropertyChanged("LQI");
                }
            }
        }
        private double rfcLQI;

        /// <summary>
        ///  the RSSI comming from my beacon
        /// </summary>
        public double MyRSSI
        {
            get { return myGatewayRSSI; }

            set
            {
                if (value != myGatewayRSSI)
                {
                    myGatewayRSSI = value;
                    OnPropertyChanged("MyRSSI");
                }
            }
        }
        private double myGatewayRSSI;

        /// <summary>
        ///  the LQI I am reporting to it
        /// </summary>
        public double MyLQI
        {
            get { return myGatewayLQI; }

            set
            {
                if (value != myGatewayLQI)
                {
                    myGatewayLQI = value;
                    OnPropertyChanged("MyLQI");
                }
            }
        }
        private double myGatewayLQI;

        /// <summary>
        /// The time difference between RFC1000 sending and this application receiveing (does not account for network latency)
        /// </summary>
        public TimeSpan ClockJitter => lastContactTime.Subtract(beaconSendTime);

        /// <summary>
        /// Whether or not the RFC1000 has a PC connections
        /// </summary>
        public bool HasPCConnection { get; private set; }

        /// <summary>
        /// hardware revision
        /// </summary>
        public ModelRevision Revision { get; private set; }

        /// <summary>
        /// 0=Coordinator, 1=router, 2=end device
        /// </summary>
        public Role Role { get; private set; }

        /// <summary>
        /// Version of this beacon
        /// </summary>
        public int BeaconVersion { get; private set; }

        /// <summary>
        /// The RF channel of the beacon
        /// </summary>
        public int Channel { get; private set; }

        /// <summary>
        /// The transmit power of the RF signal
        /// </summary>
        public int OutputPower { get; private set; }

        /// <summary>
        ///  Update the address
        /// </summary>
        /// <param name="address"></param>
        public void UpdateAddress(MiWiAddressStruct address)
        {
            // The long address identifies the unit and must never change. Only the rest of the
            // address, such as the short address, may be replaced.
            if (address.LongAddress != this.Address.LongAddress)
                throw new ArgumentException(VelleNix.Properties.ExceptionsRes.LongAddressesDoNotMatch, nameof(address));

            this.Address = address;
        }

        public override string ToString()
        {
            return Address + " " + NumberOfAttachedFFDs + " " + NumberOfAttachedRFDs + " " + SecondsSinceLastContact;
        }

        /// <summary>
        ///  Update the RFC information
        /// </summary>
        /// <param name="lastContactTime"></param>
        /// <param name="info"></param>
        public void UpdateRFCInformation(DateTime lastContactTime, Byte[] info)
        {
            // Throttle: if the stored contact time is within 5 seconds of now, in either
            // direction, the whole update is dropped, including the new lastContactTime. The check
            // uses the stored time, not the argument. On the first call from the constructor the
            // stored time is still DateTime.MinValue, so decoding always runs.
            if (Math.Abs(this.lastContactTime.Subtract(DateTime.UtcNow).TotalSeconds) < 5)
            {
                DebugOut.WriteLine("Skipping RFC Beacon Info update", "RFC1000Beacon");
                return;
            }

            // The buffer must hold at least 60 bytes, and 61 when BeaconVersion is above 2. A
            // shorter buffer throws part way through, leaving some fields new and some old.
            // BitConverter reads in host byte order.
            BeaconVersion = info[0];
            Revision = ModelRevision.Parse(info, 1);
            // Byte 5 packs three fields. For 0x35: channel = 3 + 11 = 14, role = (0x35 >> 1) & 3 =
            // 2, and bit 0 set means a PC connection. The high nibble maps to channels 11 to 26.
            Channel = (info[5] >> 4) + 11;
            Role = (Role) ((info[5] >> 1) & 3);
            HasPCConnection = info[5].BitTest(0);

            NumberOfAttachedRFDs = info[6];
            NumberOfAttachedFFDs = info[7];
            // Uptime is a signed 32-bit count of seconds, so a value with the high bit set comes
            // out negative.
            UpTime = new TimeSpan(0, 0, BitConverter.ToInt32(info, 8));
            // The device sends load as a fraction, which is scaled to a percentage: 0.4567 becomes
            // 45.67.
            Load = (float) Math.Round(BitConverter.ToSingle(info, 12) * 100f, 2);
            KickCount = BitConverter.ToUInt16(info, 16);
            JoinCount = BitConverter.ToUInt16(info, 18);
            RouteSearches = BitConverter.ToUInt16(info, 20);
            routeSuccessCount = BitConverter.ToUInt16(info, 22);
            RXOverFlows = BitConverter.ToUInt16(info, 24);
            FailedPackets = BitConverter.ToUInt16(info, 26);
            HUFBreaks = BitConverter.ToUInt16(info, 28);
            MaxBufUsed = BitConverter.ToUInt16(info, 30);
            // The device timestamp and the local receive time below are the two ends of
            // ClockJitter, so both must come from the same beacon.
            beaconSendTime = Extensions.ToMTTime(BitConverter.ToUInt32(info, 32));
            // From this point the throttle above sees the new contact time, even if a later read
            // throws on a short buffer.
            this.lastContactTime = lastContactTime;
            IndirectBufferOverflows = BitConverter.ToUInt16(info, 36);
            BufferOverflows = BitConverter.ToUInt16(info, 38);
            MaxRREQs = info[40];
            MaxRREPs = info[41];
            SentPackets = BitConverter.ToUInt32(info, 42);
            ReceivedPackets = BitConverter.ToUInt32(info, 46);
            CCAFails = BitConverter.ToUInt16(info, 50);
            IndirectTimeouts = BitConverter.ToUInt16(info, 52);
            DestroyedRoutes = BitConverter.ToUInt16(info, 54);
            FailedRFDPackets = BitConverter.ToUInt16(info, 56);
            MasterFails = BitConverter.ToUInt16(info, 58);

            // Older beacon versions carry no power byte, so OutputPower keeps its previous value
            // (0 before any newer beacon). Only the top 5 bits of byte 60 are used.
            if (BeaconVersion > 2)
                OutputPower = info[60] >> 3;

            // The auto-properties set above raise nothing themselves. An empty property name tells
            // INotifyPropertyChanged listeners that every property may have changed.
            OnPropertyChanged(string.Empty);

            DebugOut.WriteLine("RFC1000Beacon", this.GetInfoString());
        }

        internal static string GetInfoHeader() =>
            "SecondsSinceLastContact,AddressLongHex,AddressShortHex,NumRfd,NumFfd,UpTime,PingDelta,PingResponses,MostPingResponses,PingSuccessRate,AverageLoadPercentage,KickCount,JoinCount,RelayAttempts,RelaySuccess,RouteFails,MaxBufferUsed,RelayFailed,ChildrenSending,PacketBuffered,PacketOverflow,MaxRREQs,MaxRREPs,SentPackets,ReceivedMessages,Refused,Staled,Unreachable,HasFailed,RSSI,LQI,ClockJitterMS";

        internal string GetInfoString()
        {
            // The age is recomputed with the same one-decimal rounding as SecondsSinceLastContact,
            // so both agree when read together.
            var lastContactTimeSpan = DateTime.UtcNow - lastContactTime;
            var secondsSinceLastContact = Math.Round(lastContactTimeSpan.TotalSeconds, 1);
            var sep = "";
            // Numbers are turned into text with the current culture, so the decimal separator of
            // Load, RSSI, LQI and the jitter follows the machine's regional settings.
            var output = secondsSinceLastContact + sep + Address.ToLongString() + sep +
                         Address.ToShortString() + sep + NumberOfAttachedRFDs + sep +
                         NumberOfAttachedFFDs + sep + UpTime + sep + Load + sep + KickCount +
                         sep + JoinCount + sep + RouteSearches + sep + routeSuccessCount + sep + MasterFails +
                         sep + RXOverFlows + sep + FailedPackets + sep + FailedRFDPackets + sep +
                         HUFBreaks + sep + MaxBufUsed + sep + IndirectBufferOverflows + sep +
                         BufferOverflows + sep + MaxRREPs + sep + MaxRREQs + sep + SentPackets + sep +
                         ReceivedPackets + sep + CCAFails + sep + IndirectTimeouts + sep +
                         DestroyedRoutes + sep + RSSI + sep + LQI + sep + ClockJitter.TotalMilliseconds + sep;
            return output;
        }

        private void SaveInfo()
        {
            var tmp = "C:\\" + Address.ToLongString() + ".csv";
            try
            {
                File.AppendAllText(tmp, GetInfoString());
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        ///  Update the RFC RSSI
        /// </summary>
        /// <param name="rssi"></param>
        /// <param name="lqi"></param>
        public void UpdateRFCRSSI(byte rssi, byte lqi)
        {
            // Raw bytes 0 to 255 map to 0 to 99.6 percent: 128 gives 50.0, and 255 gives
            // 99.609375. A reading of 255 never reaches 100.
            this.RSSI = rssi / 256.0 * 100.0;
            this.LQI = lqi / 256.0 * 100.0;
        }

        /// <summary>
        ///  Update the MY RSSI
        /// </summary>
        /// <param name="rssi"></param>
        /// <param name="lqi"></param>
        public void UpdateMYRSSI(byte rssi, byte lqi)
        {
            // Same scaling as UpdateRFCRSSI, applied to the signal this end reports for the unit.
            MyRSSI = rssi / 256.0 * 100.0;
            MyLQI = lqi / 256.0 * 100.0;
        }

        /// <summary>
        /// Update the route information from the beacon
        /// </summary>
        /// <param name="id"></param>
        /// <param name="rrepEntry"></param>
        public void UpdateRFCRREP(byte id, MiWiRREPEntry rrepEntry)
        {
            // Keeps exactly one entry per route index. A later reply for the same index replaces
            // the earlier one instead of throwing on a duplicate key.
            if (RREPs.Keys.Contains(id))
                RREPs.Remove(id);

            RREPs.Add(id, rrepEntry);
        }
    }
}
