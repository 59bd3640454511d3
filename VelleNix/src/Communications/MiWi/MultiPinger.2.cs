/*
 * Pings one address a set number of times, one ping at a time, and tallies replies, timeouts and
 * round-trip times. OnStart registers for ping responses, sends the first ping and starts a 1000
 * ms timer. A reply resets the timer, records the time since the last send and sends the next
 * ping, while each tick counts a timeout and sends the next one. The run ends through OnSuccess
 * when the last ping is answered, or when a tick finds the count reached.
 */
namespace VelleNix.Communications.MiWi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class MultiPinger : NetworkDiagHelper
    {
        #region private attributes

        int _failed;
        int _succeeded;

        int _totalPackets;

        int _count;

        List<TimeSpan> _timePackets = new List<TimeSpan>();

        TimeSpan _transitTime = TimeSpan.FromMilliseconds(0);

        /// <summary>
        /// Time of the most recent send; a late reply to an earlier ping is measured from this
        /// newer time.
        /// </summary>
        DateTime _timestamp;

        #endregion

        #region Initialization
        internal MultiPinger(MiWiAddressStruct destination, MiWiManager manager, System.EventHandler result, int count) : base(destination, manager, result)
        {
            _count = count;
        }

        #endregion

        #region properties

        public int FailedPackets { get { return _failed; } }

        public int SucceededPackets { get { return _succeeded; } }

        public double LossPercentage
        {
            get
            {
                // Divides by pings sent, so 3 failures out of 10 give 30; with nothing sent the
                // double division gives NaN.
                double ret = (FailedPackets / (double)_totalPackets * 100);
                return ret;
            }
        }

        public double WinPercentage
        {
            get
            {
                double ret = (SucceededPackets / (double)_totalPackets * 100);
                return ret;
            }
        }

        public double AverageTripTimeMS
        {
            get
            {
                // LINQ Average throws InvalidOperationException when no reply has been timed yet.
                return _timePackets.Average(timeSpan => timeSpan.TotalMilliseconds);
            }
        }

        internal TimeSpan TransitTime { get { return _transitTime; } }

        #endregion

        #region Methods

        protected override void OnStart()
        {
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, Recipient, MiWiCommands.PingResponse));

            Send();

            StartTimer(1000);
            _transitTime = TimeSpan.FromMilliseconds(0);
        }

        void Send()
        {
            _manager.Ping(Recipient);
            _timestamp = DateTime.UtcNow;
            _totalPackets++;
        }

        /// <summary>
        /// Each tick means the last ping went unanswered for the timer period, so it is counted as
        /// failed before the next send.
        /// </summary>
        protected override bool OnTick()
        {
            int failed = FailedPackets;
            _failed = failed + 1;

            // Returning false once _count pings are out stops the repeats; unlike a final reply,
            // this path does not call OnSuccess.
            if (_totalPackets < _count)
            {
                Send();
                return true;
            }
            return false;
        }

        protected override void OnPacketReceived(RxPacket p)
        {
            // Restarting the timer keeps a reply from also being counted as a timeout for the same
            // ping.
            ResetTimer();

            int successful = SucceededPackets;
            _succeeded = successful + 1;
            _timePackets.Add(DateTime.UtcNow - _timestamp);

            if (_totalPackets >= _count)
                OnSuccess();
            else
                Send();
        }

        public string GetResultsString()
        {
            // Min, Max and Average throw on an empty list, so this needs at least one timed reply.
            return String.Format("Discovered {0} {1} packets {2} succeeded {3} failed {4}% failed {5}ms Min {6}ms Max {7}ms Avg.", Recipient, _totalPackets, SucceededPackets, FailedPackets, (double)FailedPackets / (double)_totalPackets * 100, _timePackets.Min().TotalMilliseconds, _timePackets.Max().TotalMilliseconds, _timePackets.Average(timeSpan => timeSpan.TotalMilliseconds));
        }
        #endregion
    }
}
