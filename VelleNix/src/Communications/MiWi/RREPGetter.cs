/*
 * Asks the device at the beacon's address for its route entries, one index at a time from
 * startIndex to endIndex, and stores each reply in that beacon's RREPs table. OnStart registers
 * for RREPNumberReply packets, sends the first request and starts a 2000 timer; each matching
 * reply triggers the next request until endIndex answers, which reports success.
 */
using System;
using VelleNix.Communications;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    ///  this class tries to figure out what the route the RFC1000 is using to connect to a device in the express way
    /// </summary>
    internal class RREPGetter : NetworkDiagHelper
    {
        private byte startIndex;
        private byte endIndex;
        private byte currentIndex;
        private RFC1000Beacon beacon;

        internal RREPGetter(RFC1000Beacon beacon, MiWiManager manager, EventHandler resultCallback, byte startIndex, byte endIndex) : base(beacon.Address, manager, resultCallback)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            this.beacon = beacon;
        }

        protected override void OnStart()
        {
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, Recipient, MiWiCommands.RREPNumberReply));

            SendRREPRequestNumberPacket(Recipient, startIndex);
            currentIndex = startIndex;
            StartTimer(2000);
        }

        protected override void OnPacketReceived(RxPacket packet)
        {
            // Every reply is stored, replacing any entry with that index, even when it is not the
            // index awaited.
            beacon.UpdateRFCRREP(packet.Payload[0], new MiWiRREPEntry(packet.Payload, 1));

            // Only the awaited index advances the sequence, so repeated or stale replies never
            // skip a request.
            if (packet.Payload[0] == currentIndex)
            {
                if (currentIndex == endIndex)
                {
                    ReturnCode = 0;
                    OnSuccess();
                }
                else
                {
                    // With start 3 and end 5, replies 3 and 4 prompt requests 4 and 5, and reply 5
                    // succeeds.
                    currentIndex++;
                    Console.WriteLine("Incrementing to: " + currentIndex);
                    SendRREPRequestNumberPacket(Recipient, currentIndex);
                }
            }
        }

        private void SendRREPRequestNumberPacket(MiWiAddressStruct recipient, byte routeIndex)
        {
            _manager.SendMessageByShortAddress(recipient, new byte[] { 0, (byte) MiWiCommands.RREPNumberRequest, routeIndex });
        }
    }
}
