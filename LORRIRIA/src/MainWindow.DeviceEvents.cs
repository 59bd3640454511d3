using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using VelleNix.Helpers;

namespace LORRIRIA
{
    /// <summary>
    /// The events of a listed device: attached when the device joins Devices (Device_LoggerAttached),
    /// detached by UnsubscribeDeviceEvents when it leaves. The handlers run the contexts of
    /// MainWindow.12: a property change refreshes the device view and syncs the cloud logger, a
    /// finished stop is audited and drops the live dataset, a real-time reading joins the import
    /// queue, a wireless device's own alarm raises the alarm pop-up.
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Detaches first, so a device attached again is never subscribed twice.
        /// </summary>
        private void SubscribeDeviceEvents(Device device)
        {
            UnsubscribeDeviceEvents(device);

            device.PropertyChanged += Device_PropertyChanged;
            device.StopCompleted += Device_StopCompleted;
            device.RealTimeReadingCompleted += Device_RealTimeReadingCompleted;
            device.StopRealTimeReadingCompleted += Device_StopRealTimeReadingCompleted;
            device.ErrorThrown += Device_ErrorThrown;

            var miWiDevice = device as MiWiDevice;
            if (miWiDevice != null)
                miWiDevice.WirelessAlarm += Device_WirelessAlarm;
        }

        private void UnsubscribeDeviceEvents(Device device)
        {
            device.PropertyChanged -= Device_PropertyChanged;
            device.StopCompleted -= Device_StopCompleted;
            device.RealTimeReadingCompleted -= Device_RealTimeReadingCompleted;
            device.StopRealTimeReadingCompleted -= Device_StopRealTimeReadingCompleted;
            device.ErrorThrown -= Device_ErrorThrown;

            var miWiDevice = device as MiWiDevice;
            if (miWiDevice != null)
                miWiDevice.WirelessAlarm -= Device_WirelessAlarm;
        }

        /// <summary>
        /// The refresh timers of devices waiting for their delayed start (StartRefreshCallback).
        /// </summary>
        private readonly Dictionary<Device, Timer> delayStartTimers = new Dictionary<Device, Timer>();

        /// <summary>
        /// A device that is no longer armed, or no longer listed, leaves the delay-start queue and
        /// its timer stops.
        /// </summary>
        private void CheckRemoveFromDelayStartQueue(Device device)
        {
            Timer timer;
            if (delayStartTimers.TryGetValue(device, out timer) && (!device.IsArmed || !Devices.Contains(device)))
            {
                timer.Dispose();
                delayStartTimers.Remove(device);
            }
        }

        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var context = new DevicePropertyContext { device = (Device)sender, owner = this, e = e };
            context.isCloudEnabled = context.device.IsCloudEnabled();

            this.Dispatcher.BeginInvoke(new Action(context.UpdateRealtimeDevice));
            if (context.isCloudEnabled)
                Task.Factory.StartNew(context.SyncCloudLogger);
        }

        private void Device_StopCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // StopAsync hands a failed stop back through the completion args: it is logged, not audited.
            if (e.Error != null)
            {
                AppendLogError(new MTDeviceError((Device)sender, e.Error.GetInnerMessage()));
                return;
            }

            var context = new DeviceStoppedContext { sender = (Device)sender, owner = this };
            this.Dispatcher.BeginInvoke(new Action(context.HandleDeviceStopped));
        }

        /// <summary>
        /// A real-time reading joins the queue that CheckImportQueue puts into the device's live
        /// dataset.
        /// </summary>
        private void Device_RealTimeReadingCompleted(object sender, RealTimeReadingsRetrievedEventArgs e)
        {
            realtimeReadingsQueue.Add(new Tuple<Device, IList<Device.ReadingValue>>((Device)sender, e.Readings));
        }

        /// <summary>
        /// A device that ended its real time (stopped, or stopped by itself) ends its real-time dataset.
        /// </summary>
        private void Device_StopRealTimeReadingCompleted(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => RemoveRealtimeDataset(RealtimeAlarming.RealtimeDatasets.FirstOrDefault(a => a.Dataset.Device.Equals((Device)sender)))));
        }

        /// <summary>
        /// An error of the device's own background work (a failed real-time reading) goes to the log.
        /// </summary>
        private void Device_ErrorThrown(object sender, Exception e)
        {
            AppendLogError(new MTDeviceError((Device)sender, e.GetInnerMessage()));
        }

        /// <summary>
        /// HandleAlarm waits for the device's configuration and then for the UI thread, so it runs
        /// off the thread that raised the alarm. A silenced alarm raises no pop-up.
        /// </summary>
        private void Device_WirelessAlarm(object sender, WirelessAlarmEventArgs e)
        {
            if (!e.Triggered)
                return;

            var context = new WirelessAlarmContext { sender = sender, e = e, owner = this };
            Task.Factory.StartNew(context.HandleAlarm);
        }

        private sealed partial class WirelessAlarmContext
        {
            public object sender;
            public WirelessAlarmEventArgs e;
            public MainWindow owner;
        }

        /// <summary>
        /// The triggered wireless alarm: shown in the real-time alarm log on the UI thread.
        /// </summary>
        private sealed class TriggeredAlarmContext
        {
            public AlarmTriggerdBoardWViewModel trigVM;

            internal void ShowInAlarmLog()
            {
                RealtimeAlarming.RuleVM.TriggeredAlarms.Add(trigVM);
                RealtimeAlarming.ShowLog();
            }
        }
    }
}
