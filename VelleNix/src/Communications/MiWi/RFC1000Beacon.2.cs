using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelleNix;
using VelleNix.Properties;
using MTCommon.Extensions;
using MTCommon;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Class containing all beacon responses from RFC1000
    /// </summary>
    internal class RFC1000Beacon : NotifyPropertyChangedBase
    {
        #region Private Fields

        /// <summary>
        /// Each accepted beacon overwrites these counters with the device's reported values;
        /// nothing is accumulated here.
        /// </summary>
        private uint _successfulRouteSearches;
        private DateTime _rfcTime;
        private DateTime _localTime;
        private Dictionary<byte, MiWiRREPEntry> _rreps;
        private MiWiAddressStruct _miwiAddress;
        private uint _optionsAttachedFFD;
        private uint _optionsAttachedRFD;
        private TimeSpan _upTime;
        private float _load;
        private uint _kickCount;
        private uint _joinCount;
        private uint _routeSearches;
        private uint _masterFails;
        private uint _rxOverFlows;
        private uint _failedPackets;
        private uint _failedRfdPackets;
        private uint _hufBreaks;
        private uint _maxBufUsed;
        private uint _indirectBufferOverflows;
        private uint _bufferOverflows;
        private uint _maxRreps;
        private uint _maxRreqs;
        private uint _sentPackets;
        private uint _receivedPackets;
        private uint _ccaFails;
        private uint _indirectTimeouts;
        private uint _destroyedRoutes;

        /// <summary>
        /// RSSI/LQI come from UpdateRFCRSSI and MyRSSI/MyLQI from UpdateMYRSSI. These four are the
        /// only properties that raise their own change notification.
        /// </summary>
        private double _rssi;
        private double _lqi;

        private double _myRssi;
        private double _myLqi;

        private bool _hasPcConnection;
        private ModelRevision _fieldRevision;
        private Role _role;
        private int _beaconVersion;
        private int _channel;
        private int _outputPower;

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="RFC1000Beacon"/> class.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="utcNow">The now.</param>
        /// <param name="beaconPayload">The beacon payload.</param>
        public RFC1000Beacon(MiWiAddressStruct address, DateTime utcNow, byte[] beaconPayload)
        {
            // Address must be set before the update, because UpdateRFCInformation logs
            // GetInfoString, which reads Address. If the payload is rejected, the instance is
            // still built with default statistics.
            Address = address;

            RREPs = new Dictionary<byte, MiWiRREPEntry>();

            UpdateRFCInformation(utcNow, beaconPayload);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the rreps.
        /// </summary>
        /// <value>The rreps.</value>
        public Dictionary<byte, MiWiRREPEntry> RREPs
        {
            get { return _rreps; }
            private set { _rreps = value; }
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <value>The address.</value>
        public MiWiAddressStruct Address
        {
            get { return _miwiAddress; }
            private set { _miwiAddress = value; }
        }

        /// <summary>
        /// Gets the number of attached FF ds.
        /// </summary>
        /// <value>The number of attached FF ds.</value>
        public uint NumberOfAttachedFFDs
        {
            get { return _optionsAttachedFFD; }
            private set { _optionsAttachedFFD = value; }
        }

        /// <summary>
        /// Gets the number of attached R FDs.
        /// </summary>
        /// <value>The number of attached R FDs.</value>
        public uint NumberOfAttachedRFDs
        {
            get { return _optionsAttachedRFD; }
            private set { _optionsAttachedRFD = value; }
        }

        /// <summary>
        /// Gets the seconds since last contact.
        /// </summary>
        /// <value>The seconds since last contact.</value>
        public double SecondsSinceLastContact
        {
            get
            {
                // _localTime is compared with UtcNow, so the time passed to UpdateRFCInformation
                // must be UTC. Before any beacon is accepted, _localTime is DateTime.MinValue and
                // this value is very large.
                return Math.Round((DateTime.UtcNow - _localTime).TotalSeconds, 1);
            }
        }

        /// <summary>
        /// Gets the up time.
        /// </summary>
        /// <value>The up time.</value>
        public TimeSpan UpTime
        {
            get { return _upTime; }
            private set { _upTime = value; }
        }

        /// <summary>
        /// Gets the load.
        /// </summary>
        /// <value>The load.</value>
        public float Load
        {
            get { return _load; }
            private set { _load = value; }
        }

        /// <summary>
        /// Gets the kick count.
        /// </summary>
        /// <value>The kick count.</value>
        public uint KickCount
        {
            get { return _kickCount; }
            private set { _kickCount = value; }
        }

        /// <summary>
        /// Gets the join count.
        /// </summary>
        /// <value>The join count.</value>
        public uint JoinCount
        {
            get { return _joinCount; }
            private set { _joinCount = value; }
        }

        /// <summary>
        /// Gets the route searches.
        /// </summary>
        /// <value>The route searches.</value>
        public uint RouteSearches
        {
            get { return _routeSearches; }
            private set { _routeSearches = value; }
        }

        /// <summary>
        /// Gets the route success.
        /// </summary>
        /// <value>The route success.</value>
        public float RouteSuccess
        {
            // This is a fraction, not a percentage: 45 successes out of 60 searches gives 0.75.
            // With zero searches the double division yields NaN.
            get { return (float) Math.Round(_successfulRouteSearches / (double) RouteSearches, 2); }
        }

        /// <summary>
        /// Gets the master fails.
        /// </summary>
        /// <value>The master fails.</value>
        public uint MasterFails
        {
            get { return _masterFails; }
            private set { _masterFails = value; }
        }

        /// <summary>
        /// Gets the RX over flows.
        /// </summary>
        /// <value>The RX over flows.</value>
        public uint RXOverFlows
        {
            get { return _rxOverFlows; }
            private set { _rxOverFlows = value; }
        }

        /// <summary>
        /// Gets the failed packets.
        /// </summary>
        /// <value>The failed packets.</value>
        public uint FailedPackets
        {
            get { return _failedPackets; }
            private set { _failedPackets = value; }
        }

        /// <summary>
        /// Gets the failed RFD packets.
        /// </summary>
        /// <value>The failed RFD packets.</value>
        public uint FailedRFDPackets
        {
            get { return _failedRfdPackets; }
            private set { _failedRfdPackets = value; }
        }

        /// <summary>
        /// Gets the HUF breaks.
        /// </summary>
        /// <value>The HUF breaks.</value>
        public uint HUFBreaks
        {
            get { return _hufBreaks; }
            private set { _hufBreaks = value; }
        }

        /// <summary>
        /// Gets the max buf used.
        /// </summary>
        /// <value>The max buf used.</value>
        public uint MaxBufUsed
        {
            get { return _maxBufUsed; }
            private set { _maxBufUsed = value; }
        }

        /// <summary>
        /// Gets the indirect buffer overflows.
        /// </summary>
        /// <value>The indirect buffer overflows.</value>
        public uint IndirectBufferOverflows
        {
            get { return _indirectBufferOverflows; }
            private set { _indirectBufferOverflows = value; }
        }

        /// <summary>
        /// Gets the buffer overflows.
        /// </summary>
        /// <value>The buffer overflows.</value>
        public uint BufferOverflows
        {
            get { return _bufferOverflows; }
            private set { _bufferOverflows = value; }
        }

        /// <summary>
        /// Gets the max rr ps.
        /// </summary>
        /// <value>The max rr ps.</value>
        public uint MaxRREPs
        {
            get { return _maxRreps; }
            private set { _maxRreps = value; }
        }

        /// <summary>
        /// Gets the max rr qs.
        /// </summary>
        /// <value>The max rr qs.</value>
        public uint MaxRREQs
        {
            get { return _maxRreqs; }
            private set { _maxRreqs = value; }
        }

        /// <summary>
        /// Gets the sent packets.
        /// </summary>
        /// <value>The sent packets.</value>
        public uint SentPackets
        {
            get { return _sentPackets; }
            private set { _sentPackets = value; }
        }

        /// <summary>
        /// Gets the received packets.
        /// </summary>
        /// <value>The received packets.</value>
        public uint ReceivedPackets
        {
            get { return _receivedPackets; }
            private set { _receivedPackets = value; }
        }

        /// <summary>
        /// Gets the CC a fails.
        /// </summary>
        /// <value>The CC a fails.</value>
        public uint CCAFails
        {
            get { return _ccaFails; }
            private set { _ccaFails = value; }
        }

        /// <summary>
        /// Gets the indirect timeouts.
        /// </summary>
        /// <value>The indirect timeouts.</value>
        public uint IndirectTimeouts
        {
            get { return _indirectTimeouts; }
            private set { _indirectTimeouts = value; }
        }

        /// <summary>
        /// Gets the destroyed routes.
        /// </summary>
        /// <value>The destroyed routes.</value>
        public uint DestroyedRoutes
        {
            get { return _destroyedRoutes; }
            private set { _destroyedRoutes = value; }
        }

        /// <summary>
        /// Gets the RSSI.
        /// </summary>
        /// <value>The RSSI.</value>
        public double RSSI
        {
            get { return _rssi; }
            private set
            {
                // Exact comparison, so assigning the same reading again raises no PropertyChanged.
                if (value == _rssi)
                    return;

                _rssi = value;
                OnPropertyChanged("RSSI");
            }
        }

        /// <summary>
        /// Gets the LQI.
        /// </summary>
        /// <value>The LQI.</value>
        public double LQI
        {
            get { return _lqi; }
            private set
            {
                if (value == _lqi)
                    return;

                _lqi = value;
                OnPropertyChanged("LQI");
            }
        }

        /// <summary>
        /// Gets or sets my RSSI.
        /// </summary>
        /// <value>My RSSI.</value>
        public double MyRSSI
        {
            get { return _myRssi; }
            set
            {
                if (value == _myRssi)
                    return;

                _myRssi = value;
                OnPropertyChanged("MyRSSI");
            }
        }

        /// <summary>
        /// Gets or sets my LQI.
        /// </summary>
        /// <value>My LQI.</value>
        public double MyLQI
        {
            get { return _myLqi; }
            set
            {
                if (value == _myLqi)
                    return;

                _myLqi = value;
                OnPropertyChanged("MyLQI");
            }
        }

        /// <summary>
        /// Gets the clock jitter.
        /// </summary>
        /// <value>The clock jitter.</value>
        public TimeSpan ClockJitter
        {
            // Positive when the local receive time is later than the time stamped by the device.
            get { return _localTime.Subtract(_rfcTime); }
        }

        /// <summary>
        /// Gets or sets the has PC connection.
        /// </summary>
        /// <value>The has PC connection.</value>
        public bool HasPCConnection
        {
            get { return _hasPcConnection; }
            private set { _hasPcConnection = value; }
        }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        /// <value>The revision.</value>
        public ModelRevision Revision
        {
            get { return _fieldRevision; }
            private set { _fieldRevision = value; }
        }

        /// <summary>
        /// Gets the role.
        /// </summary>
        /// <value>The role.</value>
        public Role Role
        {
            get { return _role; }
            private set { _role = value; }
        }

        /// <summary>
        /// Gets the version of the beacon.
        /// </summary>
        /// <value>The version of the beacon.</value>
        public int BeaconVersion
        {
            get { return _beaconVersion; }
            private set { _beaconVersion = value; }
        }

        /// <summary>
        /// Gets the active channel.
        /// </summary>
        /// <value>The channel.</value>
        public int Channel
        {
            get { return _channel; }
            private set { _channel = value; }
        }

        /// <summary>
        /// Gets the output power.
        /// </summary>
        /// <value>The output power.</value>
        public int OutputPower
        {
            get { return _outputPower; }
            private set { _outputPower = value; }
        }

        #endregion

        /// <summary>
        /// Updates the address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public void UpdateAddress(MiWiAddressStruct address)
        {
            // Check to see if the long address is different to raise exception.

            if (address.LongAddress != Address.LongAddress)
                throw new ArgumentException(VelleNix.Properties.ExceptionsRes.LongAddressesDoNotMatch, "address");

            // The long address identifies the device and is checked above; only the rest of the
            // address, such as the short part, can change here.
            Address = address;
        }

        public override string ToString()
        {
            return
                Address + " ffd " + NumberOfAttachedFFDs + " rfd " + NumberOfAttachedRFDs + " " + SecondsSinceLastContact +
                " ago";
        }

        /// <summary>
        /// Updates the RFC information.
        /// </summary>
        /// <param name="time">The local time.</param>
        /// <param name="packetData">The data.</param>
        public void UpdateRFCInformation(DateTime time, byte[] packetData)
        {
            // A beacon within 5 seconds, either side, of the last accepted one is dropped. The
            // default _localTime of DateTime.MinValue lets the first beacon through.
            if (Math.Abs(_localTime.Subtract(DateTime.UtcNow).TotalSeconds) < 5)
            {
                DebugOut.WriteLine("Info", "Too soon, Ignoring beacon");
                return;
            }

            // Length is checked before packetData[0] is read. Version 3 and later needs byte 60
            // for output power, so it needs 61 bytes. Older versions end with MasterFails at bytes
            // 58-59, so they need 60.
            if (packetData == null || packetData.Length < 1 ||
                packetData.Length < (packetData[0] > 2 ? 61 : 60))
            {
                DebugOut.WriteLine("Info", "Beacon payload too short, Ignoring beacon");
                return;
            }

            BeaconVersion = packetData[0];
            Revision = ModelRevision.Parse(packetData, 1);

            // The high nibble is an offset from channel 11. For example, 0x35 gives 3 + 11 =
            // channel 14.
            Channel = (packetData[5] >> 4) + 11;

            // Bits 1-2 hold the role and bit 0 the PC connection flag. For 0x35, (0x35 >> 1) & 3 =
            // 2 and bit 0 is set.
            Role = (Role)((packetData[5] >> 1) & 0x03);
            HasPCConnection = packetData[5].BitTest(0);

            NumberOfAttachedRFDs = packetData[6];
            NumberOfAttachedFFDs = packetData[7];

            // Multi-byte fields are read with BitConverter in the host's byte order. Up time is a
            // count of seconds.
            UpTime = new TimeSpan(0, 0, BitConverter.ToInt32(packetData, 8));
            // Scaled by 100 and rounded to two places, so a raw 0.1234 becomes 12.34.
            Load = (float) Math.Round(BitConverter.ToSingle(packetData, 12) * 100, 2);
            KickCount = BitConverter.ToUInt16(packetData, 16);

            JoinCount = BitConverter.ToUInt16(packetData, 18);
            RouteSearches = BitConverter.ToUInt16(packetData, 20);
            _successfulRouteSearches = BitConverter.ToUInt16(packetData, 22);
            RXOverFlows = BitConverter.ToUInt16(packetData, 24);
            FailedPackets = BitConverter.ToUInt16(packetData, 26);
            HUFBreaks = BitConverter.ToUInt16(packetData, 28);
            MaxBufUsed = BitConverter.ToUInt16(packetData, 30);

            _rfcTime = BitConverter.ToUInt32(packetData, 32).ToMTTime();
            // Stored together with _rfcTime so that ClockJitter compares two times from the same
            // beacon.
            _localTime = time;

            IndirectBufferOverflows = BitConverter.ToUInt16(packetData, 36);
            
            BufferOverflows = BitConverter.ToUInt16(packetData, 38);
            // MaxRREQs precedes MaxRREPs in the payload, which is the reverse of the CSV column
            // order.
            MaxRREQs = packetData[40];
            MaxRREPs = packetData[41];
            SentPackets = BitConverter.ToUInt32(packetData, 42);

            ReceivedPackets = BitConverter.ToUInt32(packetData, 46);
            CCAFails = BitConverter.ToUInt16(packetData, 50);
            IndirectTimeouts = BitConverter.ToUInt16(packetData, 52);
            DestroyedRoutes = BitConverter.ToUInt16(packetData, 54);
            FailedRFDPackets = BitConverter.ToUInt16(packetData, 56);
            MasterFails = BitConverter.ToUInt16(packetData, 58);

            if (BeaconVersion > 2)
            {
                // Output power is the upper five bits of byte 60, so 0xF8 gives 31. For version 2
                // or lower this keeps its previous value, which is 0 on a new instance.
                OutputPower = packetData[60] >> 3;
            }

            // An empty property name tells listeners that every property may have changed. This is
            // needed because the plain setters above raise nothing.
            OnPropertyChanged(string.Empty);

            DebugOut.WriteLine("Info", GetInfoString());
        }

        /// <summary>
        /// Gets the info header.
        /// </summary>
        /// <returns>System.String.</returns>
        internal static string GetInfoHeader()
        {
            // Column titles for the CSV lines from GetInfoString; both end with a trailing
            // divider.
            return
                "Seconds, Address Long, Short, Ffd, Rfd, Up Time, Load, Kicks, Join" +
                ", Search, Success, MasterFails, RX Over, Failed, Failed RFD, HUF, MaxBuf, Buffer, MaxRREPs, MaxRREQs, " +
                "Sent, Recieved, CCA, Indirect Timeout, Destroy, RSSI, LQI, Jitter, ";
        }

        /// <summary>
        /// Gets the info string.
        /// </summary>
        /// <returns>System.String.</returns>
        internal string GetInfoString()
        {
            var timeSince = DateTime.UtcNow - _localTime;

            const string divider = ",";

            // Every value is followed by a comma, so the line ends with one, and no newline is
            // added. The first column is the age of the last accepted beacon in seconds, rounded
            // to 0.1.
            return Math.Round(timeSince.TotalSeconds, 1) + divider + Address.ToLongString() + divider +
                   Address.ToShortString() + divider +
                   NumberOfAttachedRFDs + divider +
                   NumberOfAttachedFFDs + divider +
                   UpTime + divider +
                   Load + divider +
                   KickCount + divider +
                   JoinCount + divider +
                   RouteSearches + divider +
                   _successfulRouteSearches + divider +
                   MasterFails + divider +
                   RXOverFlows + divider +
                   FailedPackets + divider +
                   FailedRFDPackets + divider +
                   HUFBreaks + divider +
                   MaxBufUsed + divider +
                   IndirectBufferOverflows + divider +
                   BufferOverflows + divider +
                   MaxRREPs + divider +
                   MaxRREQs + divider +
                   SentPackets + divider +
                   ReceivedPackets + divider +
                   CCAFails + divider +
                   IndirectTimeouts + divider +
                   DestroyedRoutes + divider +
                   RSSI + divider +
                   LQI + divider +
                   ClockJitter.TotalMilliseconds + divider;
        }

        /// <summary>
        /// Saves the info.
        /// </summary>
        private void SaveInfo()
        {
            // Relative file name, so it resolves against the process's current directory; there is
            // one file per long address.
            var filename = "performance-" + Address.ToLongString() + ".csv";

            try
            {
                // Only IOException is swallowed; other exceptions, such as
                // UnauthorizedAccessException, propagate to the caller.
                File.AppendAllText(filename, GetInfoString());
            }
            catch (IOException)
            {
                // Ignore we don't care, stats are the last thing this application cares about.
            }
        }

        public void UpdateRFCRSSI(byte rssi, byte lqi)
        {
            // Maps a byte onto 0-100 by dividing by 256. 128 gives 50, and 255 gives 99.609375, so
            // 100 is never reached.
            RSSI = (rssi / 256.0) * 100;
            LQI = (lqi / 256.0) * 100;
        }

        public void UpdateMYRSSI(byte rssi, byte lqi)
        {
            MyRSSI = (rssi / 256.0) * 100;
            MyLQI = (lqi / 256.0) * 100;
        }

        public void UpdateRFCRREP(byte index, MiWiRREPEntry entry)
        {
            // Any existing entry at this index is replaced, so a repeated response does not make
            // Add throw on a duplicate key.
            if (RREPs.Keys.Contains(index))
                RREPs.Remove(index);

            RREPs.Add(index, entry);
        }
    }
}
