using System;
using System.Timers;
namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Abstract class describing a basic node diagonistic operation.
    /// This is where the parenting forms calls the Start function to start a diagnostic operation.
    /// Vast majority of this class handles simple timeouts that the derived classes use to "try again after x seconds if op hasnt completed".
    /// </summary>
    internal abstract class NetworkDiagHelper
    {
        /// <summary>
        /// Handles the Success event
        /// </summary>
        protected event EventHandler EventCompleted;

        /// <summary>
        /// The Return Value of this operation
        /// </summary>
        private int intReturnCode = -1; //different error cases in derived classes

        /// <summary>
        /// Backup for <see cref="CompleteBackup"/> event described in the constructor.
        /// </summary>
        protected EventHandler CompleteBackup;

        /// <summary>
        /// Tells whether the operation is still in progress
        /// </summary>
        private bool blnRunning = false;

        /// <summary>
        /// Backup for <see cref="MiWiManager"/> event described in the constructor.
        /// </summary>
        protected MiWiManager _manager;

        /// <summary>
        /// Stores the Operation's <see cref="MiWiAddressStruct"/>
        /// </summary>
        private MiWiAddressStruct _recipient;

        /// <summary>
        /// Timer that gets restarted and called in the event of packet loss or errors.
        /// Calls <see cref="TimeoutTimer_Tick"/>.
        /// </summary>
        private System.Timers.Timer TimeoutTimer;

        /// <summary>
        /// Populated with <see cref="DateTime.UtcNow"/> when <see cref="Start()"/> is invoked.
        /// </summary>
        protected DateTime StartTime;

        /// <summary>
        /// Takes and Stores the MiWi network address, the Manager with
        /// which to access the network, and a function with which to respond to operation
        /// completion.
        /// </summary>
        /// <param name="addr">Node to be Operated on</param>
        /// <param name="mgr">MiWiManager with which to traffic Transmissions with Node</param>
        /// <param name="CompleteEvent">Method to be invoked upon operation completion
        /// Used so that operations can be "chained" or performed "back to back"</param>
        protected NetworkDiagHelper(MiWiAddressStruct addr, MiWiManager mgr, EventHandler CompleteEvent)
        {
            //Stores Target
            SetRecipient(addr);

            _manager = mgr;

            //, and a timer so the operation is retried
            //and doesn't wait forever on a single "lost packet" or error
            //Set up to call TimeoutTimer_Tick
            TimeoutTimer = new System.Timers.Timer();

            // With no SynchronizingObject set, Elapsed runs on a thread-pool thread, so OnTick can
            // run alongside packet handling. AutoReset stays true, so the timer keeps firing every
            // Interval until stopped.
            TimeoutTimer.Elapsed += new ElapsedEventHandler(this.TimeoutTimer_Tick);
            //1 second default on time till called. These are overwritten by derived classes with call to StartTimer(int);
            //its just a nice "base way of handling timeouts".
            TimeoutTimer.Interval = 1000;

            //Backup to Restore: Used to Assign Parent a completion message that
            //displays results
            CompleteBackup = CompleteEvent;
            // CompleteBackup holds the same delegate so the completion paths can remove it after
            // firing. A null CompleteEvent leaves the event empty.
            EventCompleted += CompleteEvent;

            // -1 stays until OnSuccess. The failure path never changes it, so Succeeded is false
            // after a timeout.
            ReturnCode = -1;
        }



        /// <summary>
        /// Informs subscribers of new Log Information.
        /// </summary>
        internal event EventHandler TextOutput;



        /// <summary>
        /// Gets the return code of the operation
        /// </summary>
        public int ReturnCode
        {
            protected set { intReturnCode = value; }
            get { return intReturnCode; }
        }

        /// <summary>
        /// Checks if the task has finished successfully
        /// </summary>
        internal bool Succeeded
        {
            get { return ReturnCode == (int)BackupReturnValue.Success; }
        }

        /// <summary>
        /// Checks to see if the task is running.
        /// </summary>
        public bool Running
        {
            get { return blnRunning; }
        }

        /// <summary>
        /// Sets Running state
        /// </summary>
        /// <param name="val">New Running state</param>
        private void SetRunning(bool val)
        {
            blnRunning = val;
        }

        /// <summary>
        /// Returns the stored <see cref="MiWiAddressStruct"/> Value.
        /// </summary>
        internal MiWiAddressStruct Recipient
        {
            get { return _recipient; }
        }

        /// <summary>
        /// Sets <see cref="_recipient"/> to a new <see cref="MiWiAddressStruct"/> object.
        /// </summary>
        /// <param name="addr">Value to replace <see cref="_recipient"/> with.</param>
        private void SetRecipient(MiWiAddressStruct addr)
        {
            _recipient = addr;
        }

        /// <summary>
        /// Tells the object to start performing a diagnostic operation, call <see cref="OnStart()"/>.
        /// </summary>
        internal void Start()
        {
            // StartTime is set before OnStart, so a Pinger's transit time includes registration
            // and sending. Running is true before any timer or packet handler can run.
            StartTime = DateTime.UtcNow;
            SetRunning(true);
            OnStart();
        }


        /// <summary>
        /// Called by <see cref="Start()"/>.
        /// Called in derived classes to set <see cref="_manager"/>'s <see cref="PacketReceived"/> to a function in the local class, and to start <see cref="TimeoutTimer"/>.
        /// </summary>
        protected virtual void OnStart()
        {

        }

        /// <summary>
        /// Called when <see cref="TimeoutTimer"/> counts to zero(when the interval has passed).
        /// Should be overriden in derived classes.
        /// If <see cref="OnTick()"/> returns False, that is inherent failure of the operation(No parent exists, address not used.. Etc.)
        /// </summary>
        /// <returns>True for a positive operation result(there isnt a failure packet), False to call failure methods. </returns>
        protected virtual bool OnTick()
        {
            // The base version returns false, so a class that doesn't override OnTick fails on the
            // first expiry.
            return false;
        }

        /// <summary>
        /// Used by derived classes to start the <see cref="TimeoutTimer"/> with a specific Interval
        /// </summary>
        /// <param name="ms"> The interval to use, in milliseconds</param>
        protected void StartTimer(int ms)
        {
            // Interval is set before Start so the first expiry already uses ms.
            TimeoutTimer.Interval = ms;
            TimeoutTimer.Start();
        }


        /// <summary>
        /// Informs subscribers of <see cref="TextOutput"/> of new text.
        /// </summary>
        protected void OnTextOut(string m)
        {
            // The message travels as the sender with null event args, so subscribers must cast
            // sender to string.
            TextOutput?.Invoke(m, null);
        }

        /// <summary>
        /// Stops <see cref="TimeoutTimer"/> to have it restart at its current Interval value.
        /// Used to chain "consecutive" operations.
        /// </summary>
        protected void ResetTimer()
        {
            // Stop followed by Start restarts the countdown from the full Interval.
            TimeoutTimer.Stop();
            TimeoutTimer.Start();
        }

        /// <summary>
        /// Registered to the Elapsed event of <see cref="TimeoutTimer"/>.
        /// Sets the output to <see cref="OnTick()"/>'s output.
        /// </summary>
        /// <param name="sender">Sender of Event (Ignored)</param>
        /// <param name="e">Arguments (Ignored)</param>
        protected void TimeoutTimer_Tick(Object sender, EventArgs e)
        {
            //derived classes post the failure packet
            if (OnTick())
                return;

            // The timer is stopped first so periodic expiries stop re-entering this failure path.
            TimeoutTimer.Stop();
            SetRunning(false);
            OnFail();
            // Completion fires while the parent is still subscribed and before the receiver is
            // removed. ReturnCode is still -1 here.
            OnPingComplete();
            _manager.DeRegisterPacketReceiver(PacketReceived);
            // After unsubscribing, a later OnPingComplete no longer notifies the parent.
            EventCompleted -= CompleteBackup;
        }

        /// <summary>
        /// Fired by <see cref="TimeoutTimer_Tick(object, EventArgs)"/> if the timer runs out.
        /// Overriden in derived classes that inherit the class.
        /// </summary>
        protected virtual void OnFail()
        {
            //Derived Classes Override as Required
        }

        /// <summary>
        /// Fired by the Manager(hooked to <see cref="MiWiManager.NewPacketReceived"/>) After
        /// a packet is received. Calls <see cref="OnPacketReceived(RxPacket)"/>.
        /// </summary>
        /// <param name="sender">Sender of Event (Ignored)</param>
        /// <param name="e">Arguments (Ignored)</param>
        protected void PacketReceived(Object sender, EventArgs e)
        {
            // "as" yields null for a sender that isn't an RxPacket, and the derived handler then
            // receives null. PacketDirection passes the packet itself as the sender.
            OnPacketReceived(sender as RxPacket);
        }

        /// <summary>
        /// Call to OP COMPLETE, either success or fail.
        /// Sets <see cref="TimeoutTimer"/> to Stop, and sets <see cref="Running"/> to False.
        /// Calls <see cref="OnPingComplete"/> and de-registers <see cref="_manager"/>'s PacketReceived event.
        /// </summary>
        protected void OnSuccess()
        {
            TimeoutTimer.Stop();
            SetRunning(false);
            // ReturnCode is set before OnPingComplete so subscribers already see Succeeded as
            // true.
            ReturnCode = (int)BackupReturnValue.Success;
            _manager.DeRegisterPacketReceiver(PacketReceived);

            //Dispose of the operation
            OnPingComplete();

            EventCompleted -= CompleteBackup;

        }

        /// <summary>
        /// Called when a packet is received. Overriden in Derived classes.
        /// </summary>
        /// <param name="rx"></param>
        protected virtual void OnPacketReceived(RxPacket rx)
        {
            //Derived Classes Override as Required
        }

        /// <summary>
        /// Informs Subscribers of completion.
        /// </summary>
        protected void OnPingComplete()
        {
            // The sender is this operation, so a handler can read ReturnCode, Succeeded or a
            // Pinger's TransitTime from it.
            EventCompleted?.Invoke(this, new EventArgs());

        }
    }
}
