using System;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Created by Compound Communicator to "test addr in network" or "see if node responds".
    /// </summary>
    internal partial class Pinger : NetworkDiagHelper
    {
        /// <summary>
        /// Tells how long it took for this node to respond.
        /// </summary>
        private TimeSpan _transitTime;



        /// <summary>
        /// Zero until a reply arrives. A timed-out ping leaves it at zero.
        /// </summary>
        internal TimeSpan TransitTime
        {
            get
            {
                return _transitTime;
            }
        }

        /// <summary>
        /// Sets <see cref="_transitTime"/> to backup.
        /// </summary>
        /// <param name="val">Value to replace <see cref="_transitTime"/> with.</param>
        private void SetTransitTime(TimeSpan val)
        {
            _transitTime = val;
        }

        /// <summary>
        /// Registered as <see cref="NetworkDiagHelper._manager"/>'s <see cref="PacketReceivedEvent"/> in <see cref="NetworkDiagHelper.Start"/>.
        /// Overriden from <see cref="NetworkDiagHelper"/> class to do the actual work needed when the class's <see cref="NetworkDiagHelper.Start"/> is called.
        /// </summary>
        protected override void OnStart()

        {
            // Only ALIVE_REQUEST packets from Recipient get through. The receiver is registered
            // before the ping is sent so an early reply isn't missed.
            PacketDirection d = new PacketDirection(PacketReceived, Recipient, MiWiCommands.ALIVE_REQUEST);

            //Register Packet Receiver for received Ping responses
            _manager.RegisterPacketReceiver(d);

            //Ping Client
            _manager.Ping(Recipient);

            //Start Timer to 1 second
            StartTimer(1000);

            SetTransitTime(new TimeSpan(0));
        }

        /// <summary>
        /// Registered with <see cref="NetworkDiagHelper.PacketReceived"/>.Overriden from <see cref="NetworkDiagHelper"/> class to do the actual work needed when the class's
        /// <see cref="NetworkDiagHelper.PacketReceived"/> method is called.
        /// </summary>
        /// <param name="packet">Packet Received.</param>
        protected override void OnPacketReceived(RxPacket packet)
        {
            // If the packet is a response from a device, then set the "Success" flag
            //If we're here then we correctly identified a ping response
            SetTransitTime(DateTime.UtcNow - StartTime);
            // The time runs from Start(), so it includes registration and sending. OnSuccess
            // removes the receiver, so the first matching packet ends the operation.
            OnSuccess();
        }
    }
}
