using System;
using System.Timers;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Base for one request and response exchange with a single device. It runs a timeout timer,
    /// routes filtered packets to OnPacketReceived, and raises the completion event on success or
    /// failure.
    /// </summary>
    internal abstract class NetworkDiagHelper
    {
        #region Fields (6) 

        private int _returnCode;
        private EventHandler _complete;
        private EventHandler _textOutput;
        private bool _isAlive;

        protected MiWiManager _manager;
        private MiWiAddressStruct _recipient;
        private System.Timers.Timer _timeoutTimer;

        protected event EventHandler EventCompleted
        {
            add
            {
                _complete += value;
            }
            remove
            {
                _complete -= value;
            }
        }
        /// <summary>
        /// Kept so that the constructor's handler can be unsubscribed once completion has fired.
        /// </summary>
        protected EventHandler CompleteBackup;

        protected DateTime StartTime;

        internal event EventHandler TextOutput
        {
            add
            {
                _textOutput += value;
            }
            remove
            {
                _textOutput -= value;
            }
        }


        #endregion Fields 

        #region Constructors (1) 

        protected NetworkDiagHelper(MiWiAddressStruct address, MiWiManager mgr, EventHandler onComplete)
        {
            _recipient = address;
            _manager = mgr;

            _timeoutTimer = new System.Timers.Timer();
            _timeoutTimer.Elapsed +=new ElapsedEventHandler(TimeoutTimer_Tick);
            // This interval is only a placeholder; StartTimer sets the real one.
            _timeoutTimer.Interval = 1000;

            CompleteBackup = onComplete;
            EventCompleted += onComplete;

            // Stays -1 until OnSuccess. Failures leave it unchanged, so Succeeded is false.
            ReturnCode = -1;
        }

        #endregion Constructors 

        #region Properties (3) 

        public int ReturnCode
        {
            get { return _returnCode; }
            protected set { _returnCode = value; }
        }

        internal bool Succeeded
        {
            get { return ReturnCode == 0; }
        }

        public bool Running
        {
            get { return _isAlive; }
            private set { _isAlive = value; } 
        }

        internal MiWiAddressStruct Recipient
        {
            get { return _recipient; }
            private set { _recipient = value; }
        }

        #endregion Properties

        #region Methods (12)




        #region Control Methods (5) 

        // Public Methods (1) 

        /// <summary>
        /// Sets the isAlive flag and Calls the Start procedure on this object
        /// </summary>
        internal void Start()
        {
            Running = true;
            // Set before OnStart so that times measured by subclasses include the first send.
            StartTime = DateTime.UtcNow;
            OnStart();
        }

        // Protected Methods (4) 

        protected virtual void OnStart() { }
        /// <summary>
        /// Returning false ends the run as a failure on the first timeout.
        /// </summary>
        protected virtual bool OnTick() { return false; }

        /// <summary>
        /// Starts the timer based on the milliseconds passed in
        /// </summary>
        /// <param name="timeout">in milliseconds</param>
        protected void StartTimer(int timeout)
        {
            _timeoutTimer.Interval = timeout;
            // AutoReset keeps its default of true, so the timer ticks every interval until
            // stopped. Elapsed runs on a thread-pool thread.
            _timeoutTimer.Start();
        }

        /// <summary>
        /// Publishes a text message to the TextOutput subscribers
        /// </summary>
        /// <param name="textOut">message string to publish</param>
        protected void OnTextOut(String textOut)
        {
            var handler = _textOutput;
            // The copy guards against the last subscriber leaving between the check and the call.
            // The message itself is passed as sender.
            if (handler != null) { handler(textOut, null); }
        }

        /// <summary>
        /// Resets the timer to extend the wait interval
        /// </summary>
        protected void ResetTimer()
        {
            // Stopping and then starting restarts the full interval.
            _timeoutTimer.Stop();
            _timeoutTimer.Start();
        }

        #endregion 

        #region Timer Methods (1) 

        /// <summary>
        /// Event raised when the timeout timer elapses
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void TimeoutTimer_Tick(object sender, EventArgs e)
        {
            // When OnTick returns true, the run stays alive and the timer keeps ticking.
            if (OnTick())
                return;
            
            _timeoutTimer.Stop();
            Running = false;

            // Failure order: stop the timer, clear Running, call OnFail, raise completion, then
            // stop packet routing.
            OnFail();
            
            OnPingComplete();

            _manager.DeRegisterPacketReceiver(PacketReceived);
            // With the handler removed, a later completion raise no longer reaches the
            // constructor's callback.
            EventCompleted -= CompleteBackup;

        }

        /// <summary>
        /// Method to override for failures (Timeout or otherwise)
        /// </summary>
        protected virtual void OnFail() { }

        #endregion 

        #region Logging Methods (2) 

        /// <summary>
        /// Event raised by the parent host when a packet is received
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PacketReceived(object sender, EventArgs e)
        {
            // PacketDirection passes the packet as sender. Anything else arrives here as null.
            OnPacketReceived(sender as RxPacket);

        }

        /// <summary>
        /// Called when the logger has successfully responded to a request
        /// </summary>
        protected void OnSuccess()
        {
            _timeoutTimer.Stop();
            Running = false;

            ReturnCode = 0;
            // Unlike the failure path, packet routing stops before completion is raised.
            _manager.DeRegisterPacketReceiver(PacketReceived);

            OnPingComplete();
            EventCompleted -= CompleteBackup;
        }

        /// <summary>
        /// Override to handle a received packet
        /// </summary>
        /// <param name="rx"></param>
        protected virtual void OnPacketReceived(RxPacket rx) { }

        #endregion 

        #region Event Methods (1) 

        /// <summary>The Ping Complete event is used to close the Ping process so that someone can run a command line and know when it is okay to close the process</summary>
        protected void OnPingComplete()
        {
            EventHandler handler = _complete;
            if (null != handler) handler(this, new EventArgs());
        }

        #endregion 

        #endregion 


    }
}
