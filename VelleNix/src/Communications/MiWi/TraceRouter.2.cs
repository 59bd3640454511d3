using System;
using System.Collections.Generic;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Implements the network traceRouting command
    /// </summary>
    internal class TraceRouter : NetworkDiagHelper
    {
        /// <summary>
        /// Where to start the trace.
        /// </summary>
        internal MiWiAddressStruct StartTarget { get; private set; }

        /// <summary>
        /// Save the path the packet takes to get to the target
        /// </summary>
        internal List<MiWiAddressStruct> AddressHops = new List<MiWiAddressStruct>();

        /// <summary>
        /// Construct a new Trace Router 
        /// </summary>
        /// <param name="start">Where to start the trace.</param>
        /// <param name="target">The destination for the trace.</param>
        /// <param name="manager">The MiWiManager controlling this object</param>
        /// <param name="callback">A callback for when the trace route either finishes or the path times out</param>
        internal TraceRouter(MiWiAddressStruct start, MiWiAddressStruct target, MiWiManager manager, EventHandler callback)
            : base(target, manager, callback)
        {
            StartTarget = start;              
        }

        protected override void OnStart()
        {
            // The handler for command 0x4C is registered before the first request goes out, so an
            // early reply is not missed.
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, (MiWiCommands)0x4C));

            SendRREPRequestPacket(StartTarget, Recipient);

            StartTimer(2000);
        }

        protected override void OnPacketReceived(RxPacket p)
        {
            // Bytes 0 to 5 are read below, so shorter payloads are dropped.
            if (p.Payload == null || p.Payload.Length < 6)
            {
                Console.WriteLine("Traceroute discarding short publication from {0}", p.Address);
                return;
            }

            //Process the message
            MiWiAddressStruct things = new MiWiAddressStruct(BitConverter.ToUInt16(p.Payload,3), (ushort)(p.Payload[5] * 256));
            // Bytes 0 to 2 name the originator and bytes 3 to 5 the hop. Each is a ushort read in
            // machine order (little-endian on x86), then one byte used as the high byte of the
            // second value with its low byte zero; Payload[2] = 0x12 gives 0x1200.
            MiWiAddressStruct originator = new MiWiAddressStruct(BitConverter.ToUInt16(p.Payload, 0), (ushort)(p.Payload[2] * 256));
            Console.WriteLine("CommandID 0x4C (" + p.Address + ") received at " + p.ArrivalTime.Millisecond);
            // Only replies about this trace's recipient count. Each one adds a hop, and until the
            // hop is the recipient the next request is sent to that hop, so the route is walked
            // one node per reply.
            if (originator.NodesEqual(Recipient))
            {
                AddressHops.Add(things);
                if (things.NodesEqual(Recipient))
                {
                    // ReturnCode is set before OnSuccess is called.
                    ReturnCode = 0;
                    OnSuccess();
                }
                else
                {
                    SendRREPRequestPacket(things, Recipient);
                }
            }
            else
            {
                Console.WriteLine("Traceroute discarding publication from {0}, looking for {1}", p.Address,originator);
            }
        }

        private void SendRREPRequestPacket(MiWiAddressStruct start, MiWiAddressStruct dest)
        {
            List<byte> msg_data = new List<byte>();
            msg_data.Add(0);
            msg_data.Add(115);
            msg_data.AddRange(dest.PANIDBytes);
            msg_data.Add(dest.ShortAddressBytes[1]);
            _manager.SendMessageByShortAddress(start, msg_data.ToArray());
        }
    }
}
