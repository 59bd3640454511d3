/*
 * Raises Triggered on a background task for devices that pass the IsEnabled and TestTarget checks.
 * It first sets that task thread's UI culture to the localization culture.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using System.Data.Entity.Infrastructure;

using VelleNix;

using Winforms = System.Windows.Forms;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    public abstract class AsyncWorkFlowTrigger : WorkFlowTrigger
    {
        public event EventHandler<DeviceTriggerEventArgs> Triggered;
        protected void OnTriggered(Device d)
        {
            if (!IsEnabled || !TestTarget(d)) return;
            // Reading the delegate into a local means a handler removed after the null check
            // cannot cause a null invoke.
            var t = Triggered;
            if (t != null)
                Task.Factory.StartNew(() => { System.Threading.Thread.CurrentThread.CurrentUICulture = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture; t(this, new DeviceTriggerEventArgs(d)); });
        }
    }
}
