/*
 * Records the traffic on a comm stream as a list of packets for the UI and lets the user send
 * typed commands. The send and receive monitor callbacks add each chunk to the last packet if it
 * is not inserted and goes the same way. Otherwise they start a new packet. In both cases the
 * change is passed to the WPF dispatcher. OnSend turns the command text into bytes, where a
 * backslash starts a four-character token such as \h41, and queues the send on the thread pool.
 * Dispose detaches the three stream handlers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using LORRIRIA.Properties;
using Microsoft.Win32;

namespace LORRIRIA
{
    public class CommunicationsPacketViewModel : VelleNix.Helpers.NotifyPropertyChangedBase, IDisposable
    {
        /// <summary>
        /// Monitor callbacks change this list only through Dispatcher.BeginInvoke; the Clear
        /// command also empties it.
        /// </summary>
        private ObservableCollection<CommunicationPacket> _packets  = new ObservableCollection<CommunicationPacket>();

        private VelleNix.Communications.CommStream _stream;

        /// <summary>
        /// Read-only wrapper around _packets: bound views see every change but cannot modify the
        /// list.
        /// </summary>
        private ReadOnlyObservableCollection<CommunicationPacket> _roPackets;
        /// <summary>
        /// Gets the stream's packets.
        /// </summary>
        public ReadOnlyObservableCollection<CommunicationPacket> Packets
        {
            get { return _roPackets; }
        }

        /// <summary>
        /// Defaults to 100 ms. When a command is built, it is cut to whole milliseconds, so 1.5 ms
        /// is sent as 1.
        /// </summary>
        private TimeSpan _ByteSendDelay = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Gets or sets the delay between sending each byte in milliseconds.
        /// </summary>
        public TimeSpan ByteSendDelay
        {
            get { return _ByteSendDelay; }
            set
            {
                if (value == _ByteSendDelay)
                    return;

                _ByteSendDelay = value;
                OnPropertyChanged("ByteSendDelay");
            }
        }

        private string _CommandText;
        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        public string CommandText
        {
            get { return _CommandText; }
            set
            {
                if (value == _CommandText)
                    return;

                _CommandText = value;
                OnPropertyChanged("CommandText");
            }
        }

        #region Commands

        private ObdaLio.Helpers.RelayCommand _sendCommand;
        public ObdaLio.Helpers.RelayCommand SendCommand
        {
            get { return _sendCommand; }
            private set { _sendCommand = value; }
        }

        private ObdaLio.Helpers.RelayCommand _clearPacketsCommand;
        public ObdaLio.Helpers.RelayCommand ClearPacketsCommand
        {
            get { return _clearPacketsCommand; }
            private set { _clearPacketsCommand = value; }
        }

        private ObdaLio.Helpers.RelayCommand _copyAllCommand;
        public ObdaLio.Helpers.RelayCommand CopyAllCommand
        {
            get { return _copyAllCommand; }
            private set { _copyAllCommand = value; }
        }

        #endregion

        internal CommunicationsPacketViewModel(VelleNix.Communications.CommStream stream)
        {
            _stream = stream;

            _stream.DataSentMonitor += new VelleNix.Communications.MonitorEvent(_stream_DataSentMonitor);
            _stream.DataReceivedMonitor += new VelleNix.Communications.MonitorEvent(_stream_DataReceivedMonitor);
            _stream.Changed += _stream_Changed;

            _roPackets = new ReadOnlyObservableCollection<CommunicationPacket>(_packets);

            SendCommand = new ObdaLio.Helpers.RelayCommand(OnSend);
            // Clear is enabled only while at least one packet exists.
            ClearPacketsCommand = new ObdaLio.Helpers.RelayCommand(val => _packets.Clear(), val => _packets.Count > 0);
            // Each packet's ToString output is followed by a line break, one packet after another,
            // and the result is put on the clipboard.
            CopyAllCommand = new ObdaLio.Helpers.RelayCommand(val =>
            {
                StringBuilder sb = new StringBuilder();
                foreach (CommunicationPacket packet in Packets)
                {
                    sb.AppendLine(packet.ToString());
                }

                System.Windows.Clipboard.SetText(sb.ToString());
            });
        }

        private void _stream_Changed(object sender, EventArgs e)
        {
            var stream = sender as VelleNix.Communications.CommStream;
            byte[] data = stream.ReadData();
        }

        private void OnSend(object o)
        {
            string command = CommandText;
            // Empty or whitespace-only input is ignored, and the text box keeps its contents.
            if (string.IsNullOrWhiteSpace(command))
                return;

            // The text is parsed before it is cleared. If a token is invalid, the exception comes
            // out here and CommandText stays unchanged.
            byte[] bytes = ParseCommandString(command);
            CommandText = string.Empty;

            VelleNix.Command.CommandStruct strct = new VelleNix.Command.CommandStruct(bytes, 0, (int)ByteSendDelay.TotalMilliseconds, 0, 1);
            // The send runs on a thread-pool thread, not on the calling UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoSendCommand), strct);
        }

        private void DoSendCommand(object command)
        {
            _stream.SendCommandCollectResponse((VelleNix.Command.CommandStruct) command);
        }

        /// <summary>
        /// A backslash starts a four-character token and any other character becomes one byte. For
        /// example, "A\h42" gives 0x41, 0x42. Characters above U+00FF keep only their low byte, so
        /// '€' (U+20AC) becomes 0xAC.
        /// </summary>
        private byte[] ParseCommandString(string s)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] == '\\') //Parse a token.
                {
                    // Math.Min passes on a short tail such as "\h4" so that ParseCommandToken can
                    // reject it by length, instead of Substring throwing.
                    bytes.Add(ParseCommandToken(s.Substring(i, Math.Min(4, s.Length - i))));
                    // Together with the loop's ++i, this moves past all four token characters.
                    i += 3;
                }
                else
                {
                    bytes.Add((byte)s[i]);
                }
            }

            return bytes.ToArray();
        }

        private byte ParseCommandToken(string s)
        {
            // Rejects tokens shorter than four characters.
            if (s.Length < 4)
                throw new ArgumentException(string.Format(ExceptionsRes.InvalidTokenLengthOnTokenFormat, s));
            if (s[0] != '\\')
                throw new ArgumentException(string.Format(ExceptionsRes.InvalidTokenIdentifierFormat, s[0]));
            // "\h" must be followed by hex digits: "\hFF" gives 255, and non-hex text makes
            // byte.Parse throw.
            if (s[1] == 'h') //Hex token.
                return byte.Parse(s.Substring(2), System.Globalization.NumberStyles.HexNumber);

            // Any other token letter, such as "\x41", is refused.
            throw new NotSupportedException(ExceptionsRes.CommandTokenNotSupportedYet);
        }

        private void _stream_DataReceivedMonitor(byte[] abytOutput)
        {
            if (_packets.Count > 0)
            {
                CommunicationPacket lastPacket = _packets.Last();
                // Consecutive received chunks are merged into one packet until a transmit packet
                // comes between them. Packets created here always have IsInserted false.
                if (!lastPacket.IsInserted && lastPacket.Direction == SerialDirection.PCReceive)
                {
                    // DataBytes is bound in the UI, so the append is posted to the dispatcher
                    // thread.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => lastPacket.DataBytes.AddMany(abytOutput)));
                    return;
                }
            }

            // The timestamp is taken when the callback runs, not when the dispatcher later adds
            // the packet.
            CommunicationPacket packet = new CommunicationPacket(DateTime.Now, abytOutput, SerialDirection.PCReceive, false);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => _packets.Add(packet)));
        }

        /// <summary>
        /// Same as the receive handler, but merges consecutive transmitted chunks.
        /// </summary>
        private void _stream_DataSentMonitor(byte[] abytOutput)
        {
            if (_packets.Count > 0)
            {
                CommunicationPacket lastPacket = _packets.Last();
                if (!lastPacket.IsInserted && lastPacket.Direction == SerialDirection.PCTransmit)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => lastPacket.DataBytes.AddMany(abytOutput)));
                    return;
                }
            }

            CommunicationPacket packet = new CommunicationPacket(DateTime.Now, abytOutput, SerialDirection.PCTransmit, false);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => _packets.Add(packet)));
        }

        /// <summary>
        /// Detaching the handlers ends the stream's reference to this view model. Removing a new
        /// delegate works because delegates are matched by target and method.
        /// </summary>
        public void Dispose()
        {
            var stream = this._stream;
            if(stream != null)
            {
                stream.DataSentMonitor -= new VelleNix.Communications.MonitorEvent(_stream_DataSentMonitor);
                stream.DataReceivedMonitor -= new VelleNix.Communications.MonitorEvent(_stream_DataReceivedMonitor);
                _stream.Changed -= _stream_Changed;
            }
        }
    }
}
