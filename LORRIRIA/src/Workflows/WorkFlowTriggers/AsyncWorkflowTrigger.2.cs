/*
 * Raises Triggered for a device off the calling thread, only when IsEnabled holds and TestTarget
 * accepts it, adopting the localization culture first.
 */
using System;
using VelleNix;
using System.Threading.Tasks;
using WPFLocalizeExtension.Engine;
using System.Threading;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    public abstract class AsyncWorkFlowTrigger : WorkFlowTrigger
    {
        public event EventHandler<DeviceTriggerEventArgs> Triggered;

        protected void OnTriggered(Device d)
        {
            if (IsEnabled && TestTarget(d))
            {
                // Copying the delegate keeps a concurrent unsubscribe from nulling it between
                // check and call.
                var t = Triggered;
                if (t != null)
                {
                    Task.Factory.StartNew(() => {
                        // Pool threads don't carry the caller's UI culture, so handlers use the
                        // dictionary's culture.
                        Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
                        t(this, new DeviceTriggerEventArgs(d)); 
                    });
                }
            }
        }
    }

    public class DeviceTriggerEventArgs : EventArgs
    {
        private Device device;
        public Device Device
        {
            get
            {
                return device;
            }
            private set
            {
                device = value;
            }
        }
    }
}
