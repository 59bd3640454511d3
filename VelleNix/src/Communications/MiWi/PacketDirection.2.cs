using System;
using System.Linq;

using MTCommon.Extensions;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Used to make tighter packet receivers(waiting for >1 type of reception)
    /// described in MiWiManager.
    /// </summary>
    internal class PacketDirection
    {
        /// <summary>
        /// Function to call when conditions are met
        /// </summary>
        private PacketReceivedEvent _packetReceived;

        /// <summary>
        /// Limits Received Packets by source Address
        /// </summary>
        private MiWiAddressStruct _addr;

        /// <summary>
        /// Limits Received Packets by MiWi Transport Packet Command
        /// </summary>
        private MiWiCommands[] _cmds;

        /// <summary>
        /// Limits Received Packets by matching only
        /// a part of the payload.
        /// </summary>
        private byte[] _payloadmatch;

        /// <summary>
        /// Tells whether received packets are limited by source Address
        /// </summary>
        private bool FilteredByAddress;

        /// <summary>
        /// Sets and stores the address of a WirelessPrimitive
        /// </summary>
        /// <param name="receiver"> Function to call if address, payload, and command match</param>
        /// <param name="addr"> Address to limit calls to</param>
        /// <param name="cmds">Command byte sequence to limit calls to</param>
        /// <param name="payloadmatch">Payload match to limit calls to</param>
        internal PacketDirection(
            PacketReceivedEvent receiver,
            MiWiAddressStruct addr,
            MiWiCommands[] cmds,
            byte[] payloadmatch)
        {
            // Constructors that take an address filter by it. The others pass default and turn the
            // address filter off, so any source matches.
            AssignValues(receiver, true, addr, cmds, payloadmatch);
        }

        internal PacketDirection(
            PacketReceivedEvent receiver)
        {
            // No filters at all: every packet checked here reaches the receiver.
            AssignValues(receiver, false, default, null, null);
        }

        internal PacketDirection(
            PacketReceivedEvent receiver,
            MiWiAddressStruct addr)
        {
            AssignValues(receiver, true, addr, null, null);
        }

        internal PacketDirection(
            PacketReceivedEvent receiver,
            MiWiAddressStruct addr,
            MiWiCommands[] cmds)
        {
            AssignValues(receiver, true, addr, cmds, null);
        }

        internal PacketDirection(
            PacketReceivedEvent receiver,
            MiWiAddressStruct addr,
            MiWiCommands cmds)
        {
            AssignValues(receiver, true, addr, new MiWiCommands[] { cmds }, null);
        }
        internal PacketDirection(
            PacketReceivedEvent receiver,
            MiWiCommands cmds)
        {
            AssignValues(receiver, false, default, new MiWiCommands[] { cmds }, null);
        }

        /// <summary>
        /// Registered event to call when conditions are matched. Set in constructor
        /// </summary>
        internal PacketReceivedEvent PacketReceived
        {
            get
            {
                return _packetReceived;
            }
        }

        /// <summary>
        /// Sets <see cref="_packetReceived"/>.
        /// </summary>
        /// <param name="val">Value to replace <see cref="_packetReceived"/> with.</param>
        private void SetPacketReceived(PacketReceivedEvent val)
        {
            _packetReceived = val;
        }


        /// <summary>
        /// Returns True if <see cref="_cmds"/> is populated with values, and false if not
        /// </summary>
        /// <returns></returns>
        private bool ContainsCommands
        {
            get
            {
                // null means any command. An empty array matches none, since Contains is then
                // always false.
                return _cmds != null;
            }

        }

        /// <summary>
        /// Returns True if <see cref="_payloadmatch"/> is populated with values, and false if not
        /// </summary>
        /// <returns></returns>
        private bool ContainsPayload
        {
            get
            {
                // null skips payload matching. An empty array matches every payload.
                return _payloadmatch != null;
            }

        }

        /// <summary>
        /// Takes the tuple provided at construction and sets Class wide values
        /// to them
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="addr"></param>
        /// <param name="filter"></param>
        private void AssignValues(PacketReceivedEvent receiver, bool filter, MiWiAddressStruct addr, MiWiCommands[] cmds, byte[] payloadmatch)
        {
            SetPacketReceived(receiver);
            _addr = addr;
            FilteredByAddress = filter;
            _cmds = cmds;
            _payloadmatch = payloadmatch;
        }

        /// <summary>
        /// Calls the user assigned function with the packet arguments
        /// </summary>
        /// <param name="packet">Packet Received</param>
        private void OnPacketReceived(RxPacket packet)
        {
            // A local copy keeps the null check and the call on the same delegate.
            PacketReceivedEvent EventHandlerReceived = PacketReceived;
            // Fires the packet receiver event with payload from the serial port data
            if (EventHandlerReceived != null)
            {
                // The packet is passed as the sender, and NetworkDiagHelper.PacketReceived casts
                // it back.
                EventHandlerReceived(packet, new EventArgs());
            }
            else
            {
                DebugOut.WriteLine("MiWi.PacketDirection", "There were no PacketReceivedEvents defined.");
            }
        }

        /// <summary>
        /// Determines if the requirements of the instantiation are met in the packet
        /// </summary>
        /// <param name="packet">The packet received</param>
        /// <returns></returns>
        internal bool CheckPacket(RxPacket packet)
        {

            // Filters run in the order address, command, payload. The receiver is called only when
            // all of them pass, and the return value reports whether it was.
            if (FilteredByAddress && _addr != packet.Address)
                return false;

            if (ContainsCommands && !_cmds.Contains(packet.Command))
                return false;

            if (ContainsPayload)
            {

                byte[] payload = new byte[_payloadmatch.Length];
                // Only a prefix the length of _payloadmatch is compared. A packet payload shorter
                // than that does not match.
                if (packet.Payload.Length < _payloadmatch.Length)
                    return false;
                Array.Copy(packet.Payload, 0, payload, 0, _payloadmatch.Length);
                if (!_payloadmatch.IsEqualTo(payload))
                    return false;
            }

            OnPacketReceived(packet);
            return true;
        }
    }
}
