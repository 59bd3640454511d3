/*
 * Runs a batch start from a template device. When the window loads, it logs the template name and
 * starts every attached device whose model matches the template and that passes IsMine. It also
 * listens to AttachedDevices, so devices attached later are started too. Each start runs on its
 * own BackgroundWorker, which clones the template, applies it through the device's Start, and
 * writes results to txtLog through the dispatcher. busyThreads counts workers in flight. Closing
 * stops the listening and holds the window open until that count reaches zero. For a delayed
 * start, a one-shot timer stops the listening once the template's start time arrives.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Controls;
using VelleNix;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;

namespace LORRIRIA
{
    public partial class BatchStartLogWindow : Window
    {
        /// <summary>
        /// One-shot timer, created only when delayStart is true; its callback ends the pickup of
        /// newly attached devices.
        /// </summary>
        Timer delayTimer;
        VelleNix.Device template;
        VelleNix.Device.DeviceModel templateModel;
        /// <summary>
        /// Number of start workers between DoWork entry and completion; changed only through
        /// Interlocked, and read by OnClosing and the wait loop.
        /// </summary>
        int busyThreads = 0;
        bool isDelay;
        bool writeSettings;
        /// <summary>
        /// Set by Cancel; after that, attach events are ignored and OnClosing does not cancel a
        /// second time.
        /// </summary>
        bool isCancelling = false;

        /// <summary>
        /// Initializes a new instance of the BatchStartLogWindow class.
        /// </summary>
        public BatchStartLogWindow(VelleNix.Device templateDevice, bool copySettings, bool delayStart)
        {
            InitializeComponent();
            this.template = templateDevice;
            templateModel = templateDevice.ModelInformation.Model;
            isDelay = delayStart;
            writeSettings = copySettings;

            if (isDelay == true)
            {
                // Time left until the template's start date, taken in UTC on both sides. A start
                // date already past clamps to zero, so the timer fires at once; a start 90 s ahead
                // gives 90000 ms.
                TimeSpan ts = template.StartDate.ToUniversalTime() - DateTime.UtcNow;
                if (ts < TimeSpan.Zero)
                    ts = TimeSpan.Zero;

                // The due time is passed to the timer as an int of milliseconds, so anything over
                // int.MaxValue (about 24.8 days) is capped to keep the cast below in range.
                if (ts.TotalMilliseconds > int.MaxValue)
                    ts = TimeSpan.FromMilliseconds(int.MaxValue);

                // Created disarmed and armed afterwards, because the callback uses delayTimer and
                // must not run before the field is assigned.
                delayTimer = new Timer(delayTimer_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
                delayTimer.Change((int)ts.TotalMilliseconds, Timeout.Infinite);
            }
        }

        #region Events

        /// <summary>
        /// Adds the Start method to thread pool when window is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string value = writeSettings ? BatchStartRes.AutomaticallyWritingSettingsStartingAllDevicesFormat
                : BatchStartRes.AutomaticallyStartingAllDevicesFormat;
            AddLine(string.Format(value, template.Name));

            // Subscribing before scanning the current list means a device attached during the scan
            // still gets picked up.
            DeviceManager.AttachedDevices.CollectionChanged += AttachedDevices_CollectionChanged;

            foreach (VelleNix.Device device in DeviceManager.AttachedDevices.Where(d => d.ModelInformation.Model == templateModel && d.IsMine()))
            {
                Start(device);
            }
        }

        /// <summary>
        /// Stops watching for attached devices when the delay timer elapses.
        /// </summary>
        void delayTimer_Elapsed(object value)
        {
            // Disarms the timer; -1 is Timeout.Infinite on both due time and period.
            delayTimer.Change(-1, -1);

            DeviceManager.AttachedDevices.CollectionChanged -= AttachedDevices_CollectionChanged;

            AddLine(BatchStartRes.BatchStartTimeReached);
        }

        /// <summary>
        /// Appends text to textbox.
        /// </summary>
        /// <param name="text">Line of text to add</param>
        private void AddLine(string text)
        {
            // Called from timer and worker threads, so the text change is marshalled to the UI
            // thread; Invoke blocks the caller until the line is appended.
            txtLog.Dispatcher.Invoke(new Action(() =>
                {
                    txtLog.Text = txtLog.Text + DateTime.Now.ToString() + ": " + text + Environment.NewLine;
                    txtLog.ScrollToEnd();
                }));
        }

        /// <summary>
        ///Kicks off start thread when a device is attached.
        /// </summary>
        private void AttachedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (isCancelling)
                return;

            // Only Add actions start devices; removals and resets are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (VelleNix.Device device in e.NewItems)
                    {
                        if (device.ModelInformation.Model != templateModel)
                            continue;

                        if (device.IsMine())
                            Start(device);
                    }

                    break;
            }
        }

        /// <summary>
        /// Starts the device with the specified options.
        /// </summary>
        /// <param name="device">Device to start.</param>
        private void Start(VelleNix.Device device)
        {
            // A fresh worker per device lets several devices start in parallel; its completion
            // handler balances busyThreads.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync(device);
        }

        /// <summary>
        /// Starts the attached device.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Counted before any early return, so the decrement in RunWorkerCompleted always pairs
            // with this increment.
            Interlocked.Increment(ref busyThreads);
            VelleNix.Device current = e.Argument as VelleNix.Device;
            // Checked again on the worker, because both callers already filter but a device's
            // state may change before the worker runs.
            if (current.ModelInformation.Model != templateModel || !current.IsMine())
            {
                return;
            }

            current.WaitUntilNotBusy();
            // Each device gets its own clone, so the per-device changes below never touch the
            // template.
            VelleNix.Device deviceToApply = template.Clone();

            if (current.IsRunning || current.IsArmed)
            {
                AddLine(string.Format(BatchStartRes.DeviceAlreadyRunningOrWaitingToStartFormat, current.SerialNumber, current.ID));
                return;
            }

            // When settings are not copied, the device keeps its own reading rate and, where
            // wraparound is supported, its wrap setting; the rest comes from the template.
            if (!writeSettings)
            {
                deviceToApply.ReadingRate = current.ReadingRate;

                if (current.Features.HasWraparound)
                    deviceToApply.IsWrapEnabled = current.IsWrapEnabled;
            }

            AddLine(string.Format(BatchStartRes.StartingDeviceFormat, current.SerialNumber, current.ID));
            try
            {
                // Statistics, the success line, the refresh and the audit entry happen only if
                // Start returns without throwing.
                current.Start(isDelay, deviceToApply);
                StatisticsManager.UsageStats.AppendStartStatistics(deviceToApply, UsageStatistics.UsageStatistics.StartType.BatchStart);
                AddLine(string.Format(BatchStartRes.StartedDeviceBatchFormat, current.SerialNumber, current.ID));

				current.RefreshAsync();

                Secure.WriteToAuditTrail(
                 string.Format(AuditTrailRes.StartedDeviceFormat, current.SerialNumber, current.ID));
            }
            catch (Exception startException)
            {
                // Any failure is logged with its message, and the worker then completes normally.
                AddLine(string.Format(BatchStartRes.UnableToStartDeviceFormat, current.SerialNumber, current.ID, startException.Message));
            }
        }

        /// <summary>
        /// Decrements the busy reference counter.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Interlocked.Decrement(ref busyThreads);
        }
        #endregion

        #region Control Events
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling first means OnClosing finds isCancelling already set.
            Cancel();
            this.Close();
        }
        #endregion

        /// <summary>
        /// Cancels all outstanding tasks and stops distributing devices to threads.
        /// </summary>
        private void Cancel()
        {
            // Prevents a second stop while the close is pending.
            btnStop.IsEnabled = false;
            isCancelling = true;

            DeviceManager.AttachedDevices.CollectionChanged -= AttachedDevices_CollectionChanged;
        }

        /// <summary>
        /// Waits for operations to complete.
        /// </summary>
        /// <param name="e">Arguments</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Covers closes that do not come from the stop button, such as the title bar.
            if (!isCancelling)
                Cancel();

            // While starts are still running, this close is cancelled and a worker waits for
            // busyThreads to reach zero. Its completion calls Close again, which re-enters here
            // and closes once the count is zero.
            if (busyThreads > 0)
            {
                e.Cancel = true;
                AddLine(BatchStartRes.WaitingForCurrentStartOperationsToComplete);

                var worker = new BackgroundWorker();
                worker.DoWork += busyWorker_DoWork;
                worker.RunWorkerCompleted += busyWorker_RunWorkerCompleted;
                worker.RunWorkerAsync();
                return;
            }

            base.OnClosing(e);
        }

        private void busyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Spins on a pool thread so the UI thread stays free to run the Invoke calls made by
        /// AddLine.
        /// </summary>
        private void busyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (busyThreads > 0) ;
        }
    }
}
