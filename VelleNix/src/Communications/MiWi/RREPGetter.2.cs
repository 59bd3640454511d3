using System;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Class RREPGetter.
    /// </summary>
    internal class RREPGetter : NetworkDiagHelper
    {
        #region Private Fields
        /// <summary>
        /// Indexes are bytes: _currentIndex walks from _startIndex to _endIndex inclusive.
        /// </summary>
        private byte _startIndex;
        private byte _endIndex;
        private byte _currentIndex;

        private RFC1000Beacon _connectedRfc;
        #endregion
        
        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="RREPGetter"/> class.
        /// </summary>
        /// <param name="connectedRfc">The connected RFC.</param>
        /// <param name="manager">MiWiManager instance.</param>
        /// <param name="callback">Handler passed on to the base helper.</param>
        /// <param name="startIndex">Start Index.</param>
        /// <param name="endIndex">End Index.</param>
        internal RREPGetter(RFC1000Beacon connectedRfc, MiWiManager manager, EventHandler callback, byte startIndex, byte endIndex)
            : base(connectedRfc.Address, manager, callback)
        {
            _startIndex = startIndex;
            _endIndex = endIndex;
            _connectedRfc = connectedRfc;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the worker overridden.
        /// </summary>
        protected override void OnStart()
        {
            // The receiver is registered before the first request is sent, so an immediate reply
            // is not missed.
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, Recipient, MiWiCommands.RREPGroup));
            SendRREPRequestNumberPacket(Recipient, _startIndex);
            _currentIndex = _startIndex;
            StartTimer(2000);
        }

        /// <summary>
        /// Data received overridden.
        /// </summary>
        /// <param name="packet">The packet.</param>
        protected override void OnPacketReceived(RxPacket packet)
        {
            // Every reply is stored before the index check, so late or duplicate replies still
            // refresh the beacon's table. Payload byte 0 is the index and the entry starts at
            // offset 1.
            _connectedRfc.UpdateRFCRREP(packet.Payload[0], new MiWiRREPEntry(packet.Payload, 1));

            // Only a reply to the index currently being requested advances the walk.
            if (packet.Payload[0] != _currentIndex)
            {
                return;
            }

            if (_currentIndex == _endIndex)
            {
                ReturnCode = (int)RefreshError.NoError;
                OnSuccess();
            }
            else
            {
                // A byte increment wraps from 255 to 0, so an end index below the start index is
                // reached only after the wrap.
                _currentIndex++;
                Console.WriteLine("Polling next RREP entry: " + _currentIndex);
                SendRREPRequestNumberPacket(Recipient, _currentIndex);
            }
        }

        /// <summary>
        /// Sends the RREP request Number packet.
        /// </summary>
        /// <param name="client">The client address.</param>
        /// <param name="index">Index of the packet.</param>
        private void SendRREPRequestNumberPacket(MiWiAddressStruct client, byte index)
        {
            // The request is three bytes: group command, sub-command, then the entry index.
            _manager.SendMessageByShortAddress(client, new byte[] { (byte)MiWiCommands.RREPGroup, (byte)RREPDirectedGroup.RREPRequestAIndex, index });
        }

        #endregion
    }
}
