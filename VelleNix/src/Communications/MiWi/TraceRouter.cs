/*
 * Traces a route toward Recipient one hop at a time. OnStart subscribes to TRACEROUTE2 replies,
 * asks StartTarget for the next hop toward Recipient, and starts a 2000 ms timer. Each valid reply
 * whose RREP source matches Recipient appends the reported node to AddressHops. If that node is
 * Recipient, the result is OK and success is signalled; otherwise the same request is sent to the
 * new node. AddressHops therefore lists the hops in the order discovered, ending with Recipient on
 * success.
 */
using System;
using System.Collections.Generic;

namespace VelleNix.Communications.MiWi
{
    class TraceRouter : NetworkDiagHelper
    {
        internal TraceRouter(MiWiAddressStruct startTarget, MiWiAddressStruct end, MiWiManager Manager, EventHandler eventHandler) : 
            base(end, Manager, eventHandler)
        {
            StartTarget = startTarget;
        }

        internal MiWiAddressStruct StartTarget { get; private set; }

        internal List<MiWiAddressStruct> AddressHops = new List<MiWiAddressStruct>();

        protected override void OnStart()
        {
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, MiWiCommands.TRACEROUTE2));
            SendRREPRequestPacket(StartTarget, Recipient);

            StartTimer(2000);
        }

        //______________________________________________________________________________________________________________________
        protected override void OnPacketReceived(RxPacket p)
        {
            // Six bytes are needed, because the parsing reads indexes 0–5.
            if (p.Payload == null || p.Payload.Length < 6)
            {
                Console.WriteLine("  Invalid", p.Address);
                return;
            }

            // The PAN ID comes from bytes 3–4 using BitConverter's host byte order. Byte 5 becomes
            // the short address's high byte with a zero low byte; for example, 0x12 gives 0x1200.
            MiWiAddressStruct voltageSource = new MiWiAddressStruct(BitConverter.ToUInt16(p.Payload, 3), (ushort)(p.Payload[5] * 256));// payload is pan id(node), short address (node)
            MiWiAddressStruct recipient = new MiWiAddressStruct(BitConverter.ToUInt16(p.Payload, 0), (ushort)(p.Payload[2] * 256));// RREP source haddress (node)
            Console.WriteLine($"Node receiving RREP from {p.Address} with time of {p.ArrivalTime.Millisecond}");

            // Replies whose RREP source is not Recipient are only logged, so replies from other
            // traces do not add hops.
            if (recipient.NodesEqual(Recipient))
            {
                AddressHops.Add(voltageSource);
                if (voltageSource.NodesEqual(Recipient))
                {
                    ReturnCode = Rtn.OK;
                    OnSuccess();
                }
                else
                    SendRREPRequestPacket(voltageSource, Recipient);
            }
            else
                Console.WriteLine("  Invalid", p.Address, recipient);
        }

        //______________________________________________________________________________________________________________________
        private void SendRREPRequestPacket(MiWiAddressStruct sendTo, MiWiAddressStruct targetNode)
        {
            List<byte> payload = new List<byte>();
            payload.Add(0x00); //#'use DefaultAddressColumn of MiWi Address to directly reference EEPROM storage in flash table
            payload.Add(0x73); //0x73 = 0111 0011
            // After the two fixed bytes, the request carries the target's PANIDBytes and then only
            // ShortAddressBytes[1].
            payload.AddRange(targetNode.PANIDBytes);
            payload.Add(targetNode.ShortAddressBytes[1]);
            _manager.SendMessageByShortAddress(sendTo, payload.ToArray());
        }

        //______________________________________________________________________________________________________________________
    }
}
