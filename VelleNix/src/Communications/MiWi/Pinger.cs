/*
 * Measures round-trip time to one node. OnStart registers for REPORT_HWPONG replies from the
 * recipient, sends a ping and starts a one-second timer. A matching reply records the time since
 * the base class's Start and calls OnSuccess. OnTick is not overridden, so the base version
 * returns false and the first tick fails the ping, leaving TransitTime at zero.
 */
using System;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Ping Diagnostic Tool
    /// </summary>
    internal class Pinger : NetworkDiagHelper
    {
        #region Fields (1) 

        private TimeSpan _transitTime;

        #endregion Fields 

        #region Constructors (1) 

        internal Pinger(MiWiAddressStruct address, MiWiManager manager, EventHandler onComplete)
            : base(address, manager, onComplete)
        {
        }

        #endregion Constructors 

        #region Properties (1) 

        internal TimeSpan TransitTime
        {
            get { return _transitTime; }
            private set { _transitTime = value; }
        }

        #endregion Properties 
        
        #region Methods (2) 

        // Protected Methods (2) 

        /// <summary>
        /// Registers the Received Event and starts the ping
        /// </summary>
        protected override void OnStart()
        {
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived,
                                                                Recipient,
                                                                MiWiCommands.REPORT_HWPONG));
            _manager.Ping(Recipient);
            StartTimer(1000);
            
            TransitTime = new TimeSpan(0);
        }

        /// <summary>
        /// Calculates transit time
        /// </summary>
        /// <param name="rx"></param>
        protected override void OnPacketReceived(RxPacket rx)
        {
            // StartTime is set in Start before OnStart runs, so the span also includes registering
            // and sending.
            TransitTime = DateTime.UtcNow - StartTime;           
            OnSuccess();
        }

        #endregion Methods 
    }
}
