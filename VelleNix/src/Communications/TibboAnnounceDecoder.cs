/*
 * Decodes the slash-separated status packets that networked serial modules send over UDP, and
 * drives each module with one-letter UDP commands, while a static manager finds modules and tracks
 * them. The manager broadcasts a probe, and its receive callback hands each reply to
 * AddOrUpdateAttachedDevice, which builds a decoder through ParseBytes and stores it in a shared
 * dictionary keyed by MAC address. A self-rescheduling one-second timer ages every stored decoder:
 * after more than 10 silent seconds the decoder polls its module with "X" and reparses the reply,
 * and after more than 22 the manager drops it. Each setter logs in with "D" plus Password if
 * needed, sends its command, then refreshes and compares the reparsed field to confirm the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Communications
{
    internal partial class TibboAnnounceDecoder
    {
        /// <summary>
        /// Each value is the ASCII letter found at index 1 of the third '/' field of a status
        /// packet; ParseBytes casts that char straight to this enum.
        /// </summary>
        internal enum eProgrammingMode
        {
            None = '*',
            Serial = 's',
            UDP = 'U',
            TCP = 'T'
        }

        /// <summary>
        /// Letter taken from index 2 of the third packet field; a letter not listed here becomes an
        /// unnamed enum value rather than an error, as with the other enums.
        /// </summary>
        internal enum eErrorStatus
        {
            None = '*',
            ErrorMode = 'E',
            EthernetFailure = 'N'
        }

        /// <summary>
        /// Letter taken from index 3 of the third packet field; SetDHCP compares against FromDHCP
        /// or Fixed to confirm its change.
        /// </summary>
        internal enum eIPStatus
        {
            None = '*',
            FromDHCP = 'I',
            Fixed = 'M'
        }

        /// <summary>
        /// Letter taken from index 4 of the third packet field; the manager will not add a new
        /// module whose state is BeingEstablished or TCPEstablished.
        /// </summary>
        internal enum eConnectionState
        {
            Closed = '*',
            SendingARP = 'A',
            BeingEstablished = 'O',
            TCPEstablished = 'C',
            UDPEstablished = 'U',
            ResetByHost = 'R',
            LinkServerLoginFailed = 'F',
            LinkServerLoginInProgress = 'L'
        }

        #region Properties

        /// <summary>
        /// Identity of the module: Equals, GetHashCode and the manager's dictionary key all use it.
        /// </summary>
        private PhysicalAddress macAddress;

        internal PhysicalAddress MACAddress
        {
            get { return macAddress; }
            private set { macAddress = value; }
        }

        private eProgrammingMode programmingMode;

        internal eProgrammingMode ProgrammingMode
        {
            get { return programmingMode; }
            private set { programmingMode = value; }
        }

        private eErrorStatus errorStatus;

        internal eErrorStatus ErrorStatus
        {
            get { return errorStatus; }
            private set { errorStatus = value; }
        }

        private eIPStatus ipStatus;

        internal eIPStatus IPStatus
        {
            get { return ipStatus; }
            private set { ipStatus = value; }
        }

        private eConnectionState connectionState;

        internal eConnectionState ConnectionState
        {
            get { return connectionState; }
            private set { connectionState = value; }
        }

        private bool ethernetToSerialOverflow;

        internal bool EthernetToSerialOverflow
        {
            get { return ethernetToSerialOverflow; }
            private set { ethernetToSerialOverflow = value; }
        }

        private bool serialToEthernetOverflow;

        internal bool SerialToEthernetOverflow
        {
            get { return serialToEthernetOverflow; }
            private set { serialToEthernetOverflow = value; }
        }

        private string ownerName;

        internal string OwnerName
        {
            get { return ownerName; }
            private set { ownerName = value; }
        }

        private string deviceName;

        internal string DeviceName
        {
            get { return deviceName; }
            private set { deviceName = value; }
        }

        private IPEndPoint ipAddress;

        internal IPEndPoint IPAddress
        {
            get { return ipAddress; }
            private set { ipAddress = value; }
        }

        private bool isLoggedIn;

        internal bool IsLoggedIn
        {
            get { return isLoggedIn; }
            private set { isLoggedIn = value; }
        }

        /// <summary>
        /// The only member settable from outside; LogIn appends it to "D", so it must be set before
        /// any command that needs a login.
        /// </summary>
        private string password;

        internal string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Endpoint every command is sent to, taken once in the constructor from the sender of the
        /// announce packet.
        /// </summary>
        private IPEndPoint configIP;

        /// <summary>
        /// Reads the announce packet <paramref name="announceBytes"/> that a module sent from
        /// <paramref name="remoteIP"/>; throws ArgumentException when it is no announce packet.
        /// </summary>
        internal TibboAnnounceDecoder(byte[] announceBytes, IPEndPoint remoteIP)
        {
            ConfigIP = remoteIP;
            ParseBytes(announceBytes);
        }

        internal IPEndPoint ConfigIP
        {
            get { return configIP; }
            private set { configIP = value; }
        }

        /// <summary>
        /// Counts timer ticks since the last packet that parsed; ParseBytes sets it back to zero.
        /// </summary>
        private int secondsSinceLastContact;

        internal int SecondsSinceLastContact
        {
            get { return secondsSinceLastContact; }
            private set { secondsSinceLastContact = value; }
        }

        internal void OneSecondElapsed()
        {
            //increment the value and then call "set"
            int sec = ++SecondsSinceLastContact;

            // Polling starts on the 11th tick without contact; from then on every tick sends one
            // refresh, until a reply parses and resets the count or the manager drops the device.
            if (sec > 10)
            {
                try
                {
                    Refresh();
                }
                catch (ArgumentException)
                {
                    //malformed status reply, the device keeps ageing until it times out
                }
            }
        }

        internal void ResetContactTimer()
        {
            SecondsSinceLastContact = 0;
        }

        #endregion

        /// <summary>
        /// Makes sure that the device is currently logged in
        /// </summary>
        private void CheckLoggedIn()
        {
            if (IsLoggedIn == false)
            {
                throw new TibboException(ExceptionsRes.TibboNotLoggedIn);
            }
        }

        #region Commands

        internal void Refresh()
        {
            // A module that stays silent makes SendCommandCollectResponse return an empty string,
            // and nothing is updated, so the counter keeps rising.
            string response = SendCommandCollectResponse("X");
            ParseBytes(response.ToBytes());
        }

        internal void LogIn()
        {
            // Up to three tries; an empty reply (timeout) or any reply not matched below falls
            // through the switch and is retried.
            for (int x = 0; x < 3; x++)
            {
                string result = SendCommandCollectResponse("D" + Password);

                switch (result)
                {
                    case ("a"):
                        IsLoggedIn = true;
                        return;

                    // Wrong password; SendCommandCollectResponse has already cleared IsLoggedIn on
                    // this reply.
                    case ("t"):
                        throw new TibboException(ExceptionsRes.IncorrectPassword);

                    case ("i"):
                        throw new TibboException(ExceptionsRes.LoginRejected);

                    case (""):
                        break;
                }
            }
            // Reached after three tries with no "a", "t" or "i".
            throw new TibboException(ExceptionsRes.UnrecognizedResponse);
        }

        internal void LogOut()
        {
            SendCommandCollectResponse("L");
        }

        internal void SetOwnerName(string name)
        {
            // The length is checked before logging in, so a name over 8 characters sends nothing;
            // a null name throws NullReferenceException here.
            if (name.Length > 8)
            {
                throw new ArgumentException(ExceptionsRes.NameCannotBeLongerThan8Characters, "name");
            }

            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("O" + name);

            Refresh(); //refresh to verify 
            // OwnerName was just rewritten from the fifth field of the refreshed packet, so a
            // mismatch means the module did not take the name.
            if (OwnerName != name)
            {
                throw new TibboException(ExceptionsRes.UnableToUpdateOwnerName);
            }
        }

        internal void SetDeviceName(string name)
        {
            if (name.Length > 8)
            {
                throw new ArgumentException(ExceptionsRes.NameCannotBeLongerThan8Characters, "name");
            }

            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("N" + name);

            Refresh(); //refresh to verify 
            // DeviceName comes from the sixth field of the refreshed packet.
            if (DeviceName != name)
            {
                throw new TibboException(ExceptionsRes.UnableToUpdateDeviceName);
            }
        }

        internal void SetDHCP(bool useDHCP)
        {
            if (IsLoggedIn == false)
            {
                LogIn();
            }

            // Sends "d1" to enable DHCP or "d0" for a fixed address.
            SendCommandCollectResponse("d" + (useDHCP ? "1" : "0"));
            Refresh(); //verify update
            var enumVersion = (useDHCP ? eIPStatus.FromDHCP : eIPStatus.Fixed);
            if (IPStatus != enumVersion)
            {
                throw new TibboException(ExceptionsRes.UnableToUpdateDHCPSetting);
            }
        }

        internal void SetIP(IPAddress IP)
        {
            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("i" + IP.ToString());

            Refresh(); //verify update
            if (IPAddress.Address != IP)
            {
                throw new TibboException(ExceptionsRes.UnableToUpdateIPAddress);
            }
        }

        internal void SetPortNumber(int port)
        {
            // Values above 65534 are rejected before logging in, so no command is sent for them.
            if (port > 65534)
            {
                throw new ArgumentOutOfRangeException("port");
            }

            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("p" + port.ToString());

            Refresh(); //verify update
            if (IPAddress.Port != port)
            {
                throw new TibboException(ExceptionsRes.DidnTUpdatePort);
            }
        }

        internal void SetPassword(string password)
        {
            // The length is checked before logging in, so an over-long password sends nothing.
            if (password.Length > 8)
            {
                throw new ArgumentException(ExceptionsRes.PasswordCannotBeLongerThan8Characters, "password");
            }

            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("s" + password);

            Refresh(); //Verify update
            if (Password != password)
            {
                throw new TibboException(ExceptionsRes.UnableToUpdatePassword);
            }
        }

        internal void SetBaudRate(eBaudRates baudRate)
        {
            // Converted before logging in, so an unknown rate throws without any traffic; no
            // refresh follows, so the new rate is not confirmed here.
            string baudString = BaudToString(baudRate);

            if (IsLoggedIn == false)
            {
                LogIn();
            }

            SendCommandCollectResponse("b" + baudString);
        }

        internal void SetFlowControl(bool enableFlowControl)
        {
            if (IsLoggedIn == false)
            {
                LogIn();
            }

            // Sends "f1" or "f0", then queries with "F" and prints that reply to the console.
            SendCommandCollectResponse("f" + (enableFlowControl ? "1" : "0"));
            Console.WriteLine(SendCommandCollectResponse("F"));
        }

        internal void SetRTS(bool set)
        {
            if (IsLoggedIn == false)
            {
                LogIn();
            }

            // "w1" or "w0", with no refresh or check afterwards.
            SendCommandCollectResponse("w" + (set ? "1" : "0"));
        }

        internal void SetDTR(bool set)
        {
            if (IsLoggedIn == false)
            {
                LogIn();
            }

            // "c1" or "c0", with no refresh or check afterwards.
            SendCommandCollectResponse("c" + (set ? "1" : "0"));
        }

        #endregion Commands

        /// <summary>
        /// Converts a baud rate into its ASCII character representation
        /// </summary>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        private string BaudToString(eBaudRates baudRate)
        {
            // Codes are single digits in rising order of speed; for example br9600 gives "3", so
            // SetBaudRate sends "b3".
            switch (baudRate)
            {
                case (eBaudRates.br1200):
                    return "0";

                case (eBaudRates.br2400):
                    return "1";

                case (eBaudRates.br4800):
                    return "2";

                case (eBaudRates.br9600):
                    return "3";

                case (eBaudRates.br19200):
                    return "4";

                case (eBaudRates.br38400):
                    return "5";

                case (eBaudRates.br57600):
                    return "6";

                case (eBaudRates.br115200):
                    return "7";

                default:
                    throw new ArgumentOutOfRangeException("baudRate");
            }
        }

        /// <summary>
        /// Sends a command and blocks until a response is received to a particular command
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private string SendCommandCollectResponse(string msg)
        {
            // Each call binds a new UdpClient to a random local port from 1 to 65534 and expects
            // the reply on that socket.
            Random rand = new Random();
            int bindPort = rand.Next(1, 0xFFFF);
            int timePassed = 0;

            UdpClient u = new UdpClient(bindPort, AddressFamily.InterNetwork);
            u.EnableBroadcast = true;

            u.Send(msg.ToBytes(), msg.Length, ConfigIP);

            IPEndPoint e = new IPEndPoint(ConfigIP.Address, bindPort);

            // Polls every 50 ms; the count goes 50, 100, 150, 200, 250, so with no data the call
            // returns an empty string after about 250 ms.
            while (u.Available == 0)
            {
                Thread.Sleep(50);
                timePassed += 50;
                if (timePassed > 200)
                {
                    return string.Empty;
                }
            }

            // Receive overwrites e with the actual sender; the first datagram's text is returned
            // as is.
            string returnValue = u.Receive(ref e).GetString();
            // A "t" reply to any command clears the login, so the next setter calls LogIn again.
            if (returnValue == "t")
            {
                IsLoggedIn = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Parses an array of bytes containing the status information for a device,
        /// and updates the class as necessary
        /// </summary>
        /// <param name="bytesIn"></param>
        private void ParseBytes(byte[] bytesIn)
        {
            // An empty array changes nothing, not even the contact counter, so a silent module
            // keeps ageing.
            if (bytesIn.Length == 0)
            {
                return; //unable to parse data
            }

            string str = Encoding.ASCII.GetString(bytesIn);

            string[] split = str.Split('/');
            if (str[0] != 'A')
            {
                throw new ArgumentException(ExceptionsRes.IncorrectTibboAnnouncePacket, "bytesIn");
            }

            // At least six '/' fields are needed; the third must hold at least 5 chars because
            // index 4 is read, and the fourth at least 2 because index 1 is read. Fields past the
            // sixth are ignored.
            if (split.Length < 6 || split[2].Length < 5 || split[3].Length < 2)
            {
                throw new ArgumentException(ExceptionsRes.IncorrectTibboAnnouncePacket, "bytesIn");
            }

            // The first field after its leading 'A' is split on dots, and each number is written
            // as two hex digits; for example "A0.36.119.1.2.3" gives "002477010203".
            string[] ipSplit = split[0].Substring(1).Split('.');
            string ipString = string.Empty;
            foreach (string ip in ipSplit)
            {
                int octet;
                if (!int.TryParse(ip, out octet))
                {
                    throw new ArgumentException(ExceptionsRes.IncorrectTibboAnnouncePacket, "bytesIn");
                }
                ipString += octet.ToString("x2");
            }

            int port;
            if (!int.TryParse(split[1], out port))
            {
                throw new ArgumentException(ExceptionsRes.IncorrectTibboAnnouncePacket, "bytesIn");
            }

            try
            {
                // A FormatException from PhysicalAddress.Parse is turned into the same
                // ArgumentException as the other format failures.
                MACAddress = PhysicalAddress.Parse(ipString);
            }
            catch (FormatException)
            {
                throw new ArgumentException(ExceptionsRes.IncorrectTibboAnnouncePacket, "bytesIn");
            }
            IPAddress.Port = port;

            // Index 0 of the third field is never read.
            ProgrammingMode = (eProgrammingMode) split[2][1];
            ErrorStatus = (eErrorStatus) split[2][2];
            IPStatus = (eIPStatus) split[2][3];
            ConnectionState = (eConnectionState) split[2][4];

            // Each overflow flag is true only for its exact letter; any other char means no
            // overflow.
            EthernetToSerialOverflow = (split[3][0] == 'E');
            SerialToEthernetOverflow = (split[3][1] == 'S');
            OwnerName = split[4];
            DeviceName = split[5];
            // A packet that parsed counts as contact, which stops the polling in OneSecondElapsed
            // and keeps the manager from dropping the device.
            ResetContactTimer();
        }

        /// <summary>
        /// Returns true if the passed object is another device with the same MAC Address
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Also false for null, since the is test fails.
            if ((obj is TibboAnnounceDecoder) == false)
            {
                return false;
            }

            // object.Equals copes with a null MACAddress on either side and otherwise compares the
            // address bytes.
            return object.Equals(((TibboAnnounceDecoder) obj).MACAddress, MACAddress);
        }

        /// <summary>
        /// Returns a string describing this object and its status
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str;
            str = MACAddress.ToString() + Resources.IP + IPAddress.ToString() + " ";
            str += OwnerName + " ";
            str += DeviceName;
            return str;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which also looks only at the MAC address.
            return MACAddress.GetHashCode();
        }
    }

    internal static class TibboCommManager
    {
        #region Attributes

        /// <summary>
        /// One-shot timer that MasterTimerCallback reschedules at its end, so the next tick counts
        /// from when the previous one finished.
        /// </summary>
        private static Timer masterTimer;
        /// <summary>
        /// Stored modules keyed by MAC; read and changed by both the timer callback and the UDP
        /// receive callback.
        /// </summary>
        private static Dictionary<PhysicalAddress, TibboAnnounceDecoder> attachedDevices;
        /// <summary>
        /// Held by a running search so that a second search fails fast instead of binding the same
        /// port.
        /// </summary>
        private static Mutex searchMutex;
        private static bool searchEnabled;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Enable / Disable automatic detection of new devices on the network via UDP
        /// </summary>
        public static bool SearchEnabled
        {
            get { return searchEnabled; }
            set
            {
                // Rescheduling to zero makes the callback run at once instead of waiting out the
                // rest of the current second.
                searchEnabled = value;

                //Issue a non-periodic timer which will automatically call this function
                masterTimer.Change(0, Timeout.Infinite);
            }
        }

        #endregion Properties

        /// <summary>
        /// Initialize the class and start the master timer.
        /// </summary>
        static TibboCommManager()
        {
            // Created with no due time, so it does nothing until Change is called just below.
            masterTimer = new Timer(MasterTimerCallback);
            attachedDevices = new Dictionary<PhysicalAddress, TibboAnnounceDecoder>();
            searchMutex = new Mutex();

            searchEnabled = false;

            //run the master timer immediately, it will schedule itself when done
            masterTimer.Change(0, Timeout.Infinite);
        }

        #region Methods

        /// <summary>
        /// Get an array of all the currently attached devices
        /// </summary>
        /// <returns></returns>
        internal static string[] GetDevices()
        {
            // PhysicalAddress.ToString gives plain hex digits, the same form GetDevice parses
            // back.
            List<string> keys = new List<string>();

            foreach (PhysicalAddress key in attachedDevices.Keys)
            {
                keys.Add(key.ToString());
            }

            return keys.ToArray();
        }

        /// <summary>
        /// Send a UDP search to the entire network
        /// </summary>
        internal static void SearchUDP()
        {
            // WaitOne(0) tries to take the mutex without waiting; when it fails, only a debug line
            // is written and no probe is sent.
            if (searchMutex.WaitOne(0))
            {
                byte[] sendBytes = {0x58};
                // Bound to local port 65534, where the modules' replies to the probe arrive.
                UdpClient udpC = new UdpClient(65534, AddressFamily.InterNetwork);
                udpC.EnableBroadcast = true;

                //send a discovery packet
                udpC.Send(sendBytes, 1, new IPEndPoint(IPAddress.Broadcast, 65535));

                Thread.Sleep(100);

                //repeat for redundancy since UDP is not reliable
                udpC.Send(sendBytes, 1, new IPEndPoint(IPAddress.Broadcast, 65535));

                //create a udp instance and an asynchronous callback
                IPEndPoint groupEp = new IPEndPoint(IPAddress.Any, 65534);

                //create a new UDP packet receive callback
                UDPState udpState = new UDPState();
                udpState.u = udpC;
                udpState.e = groupEp;
                // Receiving starts before the wait, so replies that arrive during the next second
                // go to ReceiveCallback.
                udpC.BeginReceive(ReceiveCallback, udpState);

                // Together with the 100 ms pause, the search blocks its caller, often the timer
                // callback, for about 1.1 s.
                Thread.Sleep(1000);

                //cancel the async receive because we have waited long enough,
                //there is no more data to receive
                udpState.Cancel = true;
            }
            else
            {
                DebugOut.WriteLine("UDP", Resources.UDPListenerAlreadyExists);
            }
        }

        /// <summary>
        /// Return the device that is associated with the specified serial number
        /// </summary>
        /// <returns></returns>
        internal static TibboAnnounceDecoder GetDevice(string serialNumber)
        {
            //Get MAC address that meets the conditions
            PhysicalAddress physicalAddr = PhysicalAddress.Parse(serialNumber);

            // PhysicalAddress.Parse above throws FormatException for text that is no hex address,
            // before this lookup.
            if (!attachedDevices.Keys.Contains(physicalAddr))
            {
                throw new ArgumentException(ExceptionsRes.DeviceNotFound, "Serial Number");
            }

            return attachedDevices[physicalAddr];
        }

        /// <summary>
        /// Perform any periodic functions, doesn't return a value because it never gets unloaded
        /// </summary>
        /// <param name="myData"></param>
        private static void MasterTimerCallback(object myData)
        {
            // With no stored devices and search off, the tick only reschedules itself.
            if ((attachedDevices.Count > 0) || SearchEnabled)
            {
                //perform a UDP search every 30 seconds
                if (((DateTime.Now.Second % 30) == 0) && (SearchEnabled))
                {
                    SearchUDP();
                }

                // Iterates over a copy because the loop may remove entries from the dictionary.
                List<TibboAnnounceDecoder> tempList = attachedDevices.Values.ToList();
                foreach (TibboAnnounceDecoder device in tempList)
                {
                    device.OneSecondElapsed();

                    // For example, a module silent for 23 ticks whose refresh on that tick also
                    // fails is removed; if that refresh parses, the counter drops to 0 and it
                    // stays.
                    if (device.SecondsSinceLastContact > 22)
                    {
                        DebugOut.WriteLine("UDP", "Device Timed Out" + device);
                        attachedDevices.Remove(device.MACAddress);
                    }
                }
            }

            //schedule the next interval
            masterTimer.Change(1000, Timeout.Infinite);
        }

        /// <summary>
        /// Process a new incoming UDP packet
        /// </summary>
        /// <param name="recvBytes"></param>
        /// <param name="remoteIP"></param>
        private static void AddOrUpdateAttachedDevice(byte[] recvBytes, IPEndPoint remoteIP)
        {
            TibboAnnounceDecoder decoder;
            try
            {
                decoder = new TibboAnnounceDecoder(recvBytes, remoteIP);
            }
            catch (ArgumentException)
            {
                DebugOut.WriteLine("UDP", ExceptionsRes.IncorrectTibboAnnouncePacket);
                return;
            }

            // A known MAC returns at once without touching the stored decoder, so only that
            // decoder's own refresh resets its contact counter.
            if (attachedDevices.ContainsKey(decoder.MACAddress))
            {
                return; 
            }
            else
            {
                if (SearchEnabled)
                {
                    // For example, state 'U' (UDPEstablished) is added, while 'C' (TCPEstablished)
                    // is only printed and dropped.
                    if (decoder.ConnectionState != TibboAnnounceDecoder.eConnectionState.BeingEstablished && decoder.ConnectionState != TibboAnnounceDecoder.eConnectionState.TCPEstablished)
                    {
                        attachedDevices.Add(decoder.MACAddress, decoder);
                        DebugOut.WriteLine("UDP", "New Device" + decoder.ToString());
                    }
                    else
                    {
                        Console.WriteLine("Ignoring TCP" + decoder.ToString());
                    }
                }
            }
        }

        #endregion Methods

        #region UDP Event Handling

        /// <summary>
        /// Process an incoming UDP message
        /// </summary>
        /// <param name="ar"></param>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            if (ar.AsyncState is UDPState)
            {
                UDPState state = (UDPState) ar.AsyncState;
                UdpClient u = state.u;
                IPEndPoint e = state.e;

                //Spin on this until we get data, flag to cancel the udp receive task
                while ((u.Available == 0) && (!state.Cancel))
                {
                }

                //if the task is killed, close the UDP socket and terminate
                if (state.Cancel)
                {
                    u.Close();
                    return;
                }

                // EndReceive fills e with the sender's endpoint, which the new decoder keeps as
                // the address for later commands.
                Byte[] receiveBytes = u.EndReceive(ar, ref e);

                AddOrUpdateAttachedDevice(receiveBytes, e);

                // Re-arms the receive with the same state, so replies keep being handled until
                // SearchUDP sets Cancel.
                u.BeginReceive(ReceiveCallback, ar.AsyncState);
            }
        }

        /// <summary>
        /// Initiate UDP search
        /// </summary>
        /// <param name="data"></param>
        private static void SearchUDP(object data)
        {
            // Takes an object so it fits delegates that pass a state value; data is not used.
            SearchUDP();
        }

        /// <summary>
        /// UDP packet information
        /// </summary>
        internal class UDPState
        {
            private UdpClient client;

            internal UdpClient u
            {
                get { return client; }
                set { client = value; }
            }

            private IPEndPoint endPoint;

            internal IPEndPoint e
            {
                get { return endPoint; }
                set { endPoint = value; }
            }

            private bool cancel;

            /// <summary>
            /// Set by SearchUDP after its one-second window; ReceiveCallback then closes the socket
            /// instead of reading.
            /// </summary>
            internal bool Cancel
            {
                get { return cancel; }
                set { cancel = value; }
            }
        }

        #endregion UDP Event Handling
    }
}
