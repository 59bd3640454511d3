using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using VelleNix;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>
    /// Abstract class that performs an action asynchronously after a trigger event
    /// </summary>
    public abstract class AsyncWorkFlowTrigger : WorkFlowTrigger
    {
        protected AsyncWorkFlowTrigger() { }

        protected AsyncWorkFlowTrigger(WorkFlowTrigger trigger) : base(trigger) { }

        protected AsyncWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Triggered event handler for the <see cref="AsyncWorkFlowTrigger"/>.
        /// </summary>
        public event EventHandler<DeviceTriggerEventArgs> Triggered;

        /// <summary>
        /// Called when the <see cref="AsyncWorkFlowTrigger"/> event is performed.
        /// </summary>
        protected void OnTriggered(Device d)
        {
            if ((IsEnabled) && (TestTarget(d)))
            {
                // Copy the delegate so a handler removed after the null check cannot leave a null
                // invocation.
                var t = Triggered;
                // Handlers run on a pool task, so this returns before they finish and their
                // exceptions never reach the caller.
                if (t != null)
                    Task.Factory.StartNew(() => {
                        // Pool threads do not take the interface's culture, so set it for
                        // localized handler output.
                        Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                        t(this, new DeviceTriggerEventArgs(d));
                    });
            }
        }

    }

    /// <summary>
    /// A <see cref="System.EventArgs"/> that contains a triggered <see cref="Device"/>.
    /// </summary>
    public class DeviceTriggerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the triggered <see cref="Device"/> object.
        /// </summary>
        public Device Device { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTriggerEventArgs"/> class.
        /// </summary>
        public DeviceTriggerEventArgs(Device d)
        {
            Device = d;
        }
    }

}
