using System;
using System.Threading;

namespace VelleNix
{
    /// <summary>
    /// Checks, once a second (four times a second while <see cref="CheckFast"/> is set), that the
    /// logger of a device is still attached, and takes the device offline when it is not.
    /// </summary>
    public class DevicePinger : IDisposable
    {
        private const int SlowPeriod = 1000;
        private const int FastPeriod = 250;

        private readonly bool _nonBlocking;
        private Timer _timer;
        private bool _checkFast;
        private int _checking;

        internal DevicePinger(Device parent, bool nonBlocking)
        {
            Parent = parent;
            _nonBlocking = nonBlocking;
            _timer = new Timer(OnTimer, null, SlowPeriod, SlowPeriod);
        }

        /// <summary>
        /// Device watched; null once the pinger is disposed.
        /// </summary>
        protected Device Parent { get; private set; }

        /// <summary>
        /// Checks since the logger last answered.
        /// </summary>
        protected int SecondsSinceLastContact { get; set; }

        internal bool CheckFast
        {
            get { return _checkFast; }
            set
            {
                _checkFast = value;
                int period = value ? FastPeriod : SlowPeriod;
                _timer?.Change(period, period);
            }
        }

        private void OnTimer(object state)
        {
            // One check at a time: a slow check makes the next ticks pass.
            if (Interlocked.Exchange(ref _checking, 1) == 1)
                return;
            try
            {
                Device device = Parent;
                if (device == null)
                    return;
                // A blocking pinger waits for the operation running on the device; a non-blocking
                // one skips the check while the device is in use.
                if (_nonBlocking)
                {
                    if (!Monitor.TryEnter(device.SyncRoot))
                        return;
                }
                else
                {
                    Monitor.Enter(device.SyncRoot);
                }
                try
                {
                    CheckForContinuedConnection();
                }
                finally
                {
                    Monitor.Exit(device.SyncRoot);
                }
            }
            catch (Exception e)
            {
                DebugOut.WriteLine("DevicePinger", e.ToString());
            }
            finally
            {
                Interlocked.Exchange(ref _checking, 0);
            }
        }

        /// <summary>
        /// Takes the device offline once its port is gone.
        /// </summary>
        protected virtual void CheckForContinuedConnection()
        {
            Device device = Parent;
            if (device == null)
            {
                Dispose();
                return;
            }
            if (device.COMConnected)
            {
                SecondsSinceLastContact = 0;
                return;
            }
            SecondsSinceLastContact += 1;
            device.MakeOffline();
            Dispose();
        }

        public virtual void Dispose()
        {
            Timer timer = _timer;
            _timer = null;
            timer?.Dispose();
            Parent = null;
        }
    }

    /// <summary>
    /// Pinger that also wakes the logger on each check, so a logger that stops answering on a port
    /// that stays open is taken offline after three checks without an answer.
    /// </summary>
    public class DevicePingerEnhanced : DevicePinger
    {
        private const int MaxMissedContacts = 3;

        internal DevicePingerEnhanced(Device parent, bool nonBlocking) : base(parent, nonBlocking)
        {
        }

        protected override void CheckForContinuedConnection()
        {
            Device device = Parent;
            if (device == null)
            {
                Dispose();
                return;
            }
            if (device.IsBusy)
            {
                SecondsSinceLastContact = 0;
                return;
            }
            try
            {
                if (device.COMConnected && device.Wake())
                {
                    SecondsSinceLastContact = 0;
                    return;
                }
            }
            catch (TimeoutException)
            {
            }
            if (++SecondsSinceLastContact >= MaxMissedContacts || !device.COMConnected)
            {
                device.MakeOffline();
                Dispose();
            }
        }
    }
}
