/*
 * Holds a receive callback together with optional filters on sender address, command set and
 * leading payload bytes. Constructors choose the filters through AssignValues. A null command or
 * payload array turns that filter off, and the address filter is switched by a flag because the
 * address is a struct. CheckPacket tests the address, then the command, then the payload prefix.
 * Only when all pass does it invoke the callback with the packet as sender and return true.
 */
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Communications.MiWi
{
    internal class PacketDirection
    {
        #region Fields (5) 

        private PacketReceivedEvent PacketReceivedEvent;
        private MiWiAddressStruct _filteredAddress;
        private MiWiCommands[] _filteredCommands;
        private byte[] _filteredPayload;
        /// <summary>
        /// Needed because a struct cannot be null; when false, the stored address is a default
        /// value that is never compared.
        /// </summary>
        private bool _useFilteredAddress;

        #endregion Fields 

        #region Constructors (2) 

        internal PacketDirection(PacketReceivedEvent PacketReceived, MiWiAddressStruct filteredAddress, MiWiCommands[] filteredCommands, byte[] filteredPayload)
        {
            AssignValues(PacketReceived, true, filteredAddress, filteredCommands, filteredPayload);
        }

        internal PacketDirection(PacketReceivedEvent PacketReceived)
        {
            // No filters at all: every packet given to CheckPacket is passed on.
            AssignValues(PacketReceived, false, new MiWiAddressStruct(), null, null);
        }

        internal PacketDirection(PacketReceivedEvent PacketReceived, MiWiAddressStruct filteredAddress)
        {
            AssignValues(PacketReceived, true, filteredAddress, null, null);
        }

        internal PacketDirection(PacketReceivedEvent PacketReceived, MiWiAddressStruct filteredAddress, MiWiCommands[] filteredCommands)
        {
            AssignValues(PacketReceived, true, filteredAddress, filteredCommands, null);
        }

        internal PacketDirection(PacketReceivedEvent PacketReceived, MiWiAddressStruct filteredAddress, MiWiCommands filteredCommand)
        {
            AssignValues(PacketReceived, true, filteredAddress, new MiWiCommands[] { filteredCommand }, null);
        }

        internal PacketDirection(PacketReceivedEvent PacketReceived, MiWiCommands filteredCommand)
        {
            // Filters on the command only, so it matches that command from any sender.
            AssignValues(PacketReceived, false, new MiWiAddressStruct(), new MiWiCommands[] { filteredCommand }, null);
        }


        #endregion Constructors 

        #region Properties (1) 

        internal PacketReceivedEvent PacketReceived
        {
            get { return PacketReceivedEvent; }
            private set { PacketReceivedEvent = value; }
        }

        #endregion Properties 

        #region Methods (5) 

        // Private Methods (4) 

        private bool UseFilteredCommand
        {
            get { return _filteredCommands != null; }
        }
        private bool UseFilteredPayload
        {
            get { return _filteredPayload != null; }
        }

        private void AssignValues(PacketReceivedEvent PacketReceived, bool useFilteredAddress, MiWiAddressStruct filteredAddress, MiWiCommands[] filteredCommands, byte[] filteredPayload)
        {
            this.PacketReceived = PacketReceived;

            _filteredAddress = filteredAddress;
            _useFilteredAddress = useFilteredAddress;
            _filteredCommands = filteredCommands;
            _filteredPayload = filteredPayload;
        }

        private void OnPacketReceived(RxPacket recvdPacket)
        {
            var handler = PacketReceived;
            // The packet is passed as sender, and handlers cast it back, as
            // NetworkDiagHelper.PacketReceived does with "as RxPacket".
            if (handler != null) { handler(recvdPacket, new EventArgs()); }
            else { DebugOut.WriteLine("MiWiManager", "PacketReceivedEvent was null for: "); }
        }

        /// <summary>
        /// Calls the filter on the address, command, and payload, and fires the event if everything passed
        /// </summary>
        /// <param name="rx"></param>
        /// <returns></returns>
        internal bool CheckPacket(RxPacket rx)
        {
            // Returning false here and below tells the caller that this direction did not take the
            // packet.
            if (_useFilteredAddress &&  _filteredAddress != rx.Address)
            {
                return false;
            }

            // Linq Contains over the filter array; the single-command constructors wrap their
            // command in a one-element array.
            if (UseFilteredCommand && !_filteredCommands.Contains(rx.Command))
            {
                return false;
            }

            if (UseFilteredPayload)
            {
                // Only the leading bytes are compared. A payload shorter than the filter does not
                // pass.
                if (rx.Payload.Length < _filteredPayload.Length)
                {
                    return false;
                }
                // Example: filter {0x05, 0x01} passes payload {0x05, 0x01, 0x7F}, because only the
                // payload's first two bytes are copied and compared.
                byte[] payloadHeader = new byte[_filteredPayload.Length];
                Array.Copy(rx.Payload, 0, payloadHeader, 0, _filteredPayload.Length);
                if (!_filteredPayload.IsEqualTo(payloadHeader))
                {
                    return false;
                }
            }

            OnPacketReceived(rx);
            return true;
        }

        #endregion Methods 


    }
}
