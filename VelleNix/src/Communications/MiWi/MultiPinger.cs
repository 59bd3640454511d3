using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Contained process to ping a node more than once and return stats about it
    /// </summary>
    internal class MultiPinger : NetworkDiagHelper
    {
        /// <summary>
        /// Failed Pings
        /// </summary>
        /// <value>The failed packets.</value>
        public Int32 FailedPackets { get; private set; }
        /// <summary>
        /// Successful Pings
        /// </summary>
        /// <value>The succeeded packets.</value>
        public Int32 SucceededPackets { get; private set; }
        /// <summary>
        /// Percentage of failed pings (0-100+)
        /// </summary>
        /// <value>The loss percentage.</value>
        public Double LossPercentage { get { return (this.FailedPackets / (Double)_mPacketsSent * 100.0); } }
        /// <summary>
        /// Percentage of successful pings
        /// </summary>
        /// <value>The win percentage.</value>
        public Double WinPercentage { get { return (this.SucceededPackets / (Double)_mPacketsSent * 100.0); } }
        /// <summary>
        /// Returns average trip time of successful pings in milliseconds
        /// </summary>
        /// <value>The average trip time ms.</value>
        public Double AverageTripTimeMS { get { return this._mTripTimes.Average(p => p.TotalMilliseconds); } }
        /// <summary>
        /// Gets the transit time.
        /// </summary>
        /// <value>The transit time.</value>
        internal TimeSpan TransitTime { get; private set; }

        /// <summary>
        /// The list gets one entry per answered ping. Average, Min and Max throw
        /// InvalidOperationException while it is empty.
        /// </summary>
        List<TimeSpan> _mTripTimes = new List<TimeSpan>();
        /// <summary>
        /// This counts every ping sent, including ones that timed out. Both percentages divide by
        /// it, giving NaN before the first send; 2 failures out of 10 sent is 20% loss.
        /// </summary>
        Int32 _mPacketsSent = 0;
        Int32 _mPacketsToSend = 0;
        DateTime _mLastPing;

        internal MultiPinger(MiWiAddressStruct Target, MiWiManager Manager, EventHandler OnFinish, Int32 packetsToSend)
            : base(Target, Manager, OnFinish)
        {
            this._mPacketsToSend = packetsToSend;
        }

        /// <summary>
        /// Called when [start].
        /// </summary>
        protected override void OnStart()
        {
            // in multi-pinger we register a receiver for the ping's reply (the pong that
            // MiWiManager.Ping draws, as Pinger hears it) instead of request finished
            // since the last receiver is removed when a request is finished
            _manager.RegisterPacketReceiver(
                new PacketDirection(PacketReceived,
                                    Recipient,
                                    MiWiCommands.REPORT_HWPONG));
            // start the request
            Send();
            // The receiver is registered before the first ping goes out, so an early reply is not
            // missed. Each ping gets one timer period to answer before a tick counts it as failed.
            StartTimer(1000);
            // reset the transit time
            TransitTime = new TimeSpan(0);
        }

        private void Send()
        {
            // send the ping to the recipient
            this._manager.Ping(Recipient);
            // The timestamp is taken after Ping returns, and each trip time runs from here to the
            // reply.
            this._mLastPing = DateTime.UtcNow;
            _mPacketsSent++;
        }

        /// <summary>
        ///   Called to executed the timer tick event
        /// </summary>
        protected override Boolean OnTick()
        {
            // A tick means the last ping got no reply within the period, so it counts as a
            // failure.
            Int32 fails = FailedPackets;
            FailedPackets = fails + 1;
            // check if we got all of the pings
            if (_mPacketsSent < _mPacketsToSend)
            {
                // not all, so start another
                Send();
                // Returns true only when another ping was sent, and false once packetsToSend pings
                // are out.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called to execute the encapsulated packet received event
        /// </summary>
        protected override void OnPacketReceived(RxPacket p)
        {
            // The timer is restarted first so the tick does not also count this answered ping as
            // failed.
            ResetTimer();
            // now process the ping payload to see how long it took to arrive
            Int32 success = SucceededPackets;
            SucceededPackets = success + 1;
            // record the trip time
            _mTripTimes.Add((DateTime.UtcNow - _mLastPing));

            // check if we got all the pings
            if (_mPacketsSent < _mPacketsToSend)
                Send();
            else OnSuccess();
        }

        /// <summary>
        /// Gets the results string.
        /// </summary>
        /// <returns>String.</returns>
        public String GetResultsString()
        {
            // With no successful ping the trip list is empty, so the trip times are reported as zero.
            return String.Format("Ping {0} completed {1} trips, {2} success, {3} failed, {4:0.0}% loss, {5:0.0}ms-{6:0.0}ms, avg {7:0.0}ms",
                Recipient, _mPacketsSent, SucceededPackets, FailedPackets, (this.FailedPackets / (Double)_mPacketsSent * 100), _mTripTimes.Select(p => p.TotalMilliseconds).DefaultIfEmpty(0).Min(), _mTripTimes.Select(p => p.TotalMilliseconds).DefaultIfEmpty(0).Max(), _mTripTimes.Select(p => p.TotalMilliseconds).DefaultIfEmpty(0).Average());
        }
    }
}
