/*
 * Starts logging on every attached device that is compatible with the template and owned by this
 * process, and on such devices attached later while the window is open, writing timestamped lines
 * to a text log. The constructor can arm a one-shot timer for the template's start date; once it
 * fires, newly attached devices are no longer handled. Each start runs on its own
 * BackgroundWorker, and busyThreads counts the ones in flight. Closing is put off until that count
 * reaches zero: a second worker polls it and then calls Close again.
 */
using VelleNix;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for BatchStartLogWindow.xaml
    /// </summary>
    public partial class BatchStartLogWindow : Window
    {
        private Timer delayTimer;
        private Device template;
        private Device reference;
        private Device.DeviceModel templateModel;
        private int busyThreads;
        private bool isDelay;
        private bool writeSettings = false;
        private bool isCancelling;
        private volatile bool startTimeReached;
        
        public BatchStartLogWindow(Device templateDevice, Device referenceDevice, bool copySettings, bool delayStart)
        {
            InitializeComponent();
            template = templateDevice;
            reference = referenceDevice;
            templateModel = templateDevice.ModelInformation.Model;
            isDelay = delayStart;
            writeSettings = copySettings;

            if (isDelay == true)
            {
                // A delayed start is timed from the template's start date, compared in UTC. A date
                // one hour ahead gives 3,600,000 ms; a past date is clamped to zero, so the timer
                // fires at once.
                TimeSpan timeToDelay = template.StartDate.ToUniversalTime() - DateTime.UtcNow;

                if (timeToDelay < TimeSpan.Zero)
                {
                    timeToDelay = TimeSpan.Zero;
                }
                // Timer.Change takes an int due time, so waits longer than Int32.MaxValue ms
                // (about 24.8 days) are capped there.
                if (timeToDelay.TotalMilliseconds > (double)Int32.MaxValue)
                {
                    timeToDelay = TimeSpan.FromMilliseconds((double)Int32.MaxValue);
                }
                // The timer is created with due time -1 (never) and scheduled afterwards, so the
                // field is assigned before the callback, which uses delayTimer, can run.
                delayTimer = new Timer(delayTimer_Elapsed, null, -1, -1);
                delayTimer.Change((int)timeToDelay.TotalMilliseconds, -1);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> devices = new List<string>();
            devices.Add(template.FullName);
            // The template's own model is listed by FullName; other compatible models appear only
            // if the supported-devices list has a display name for them.
            foreach (var model in template.CompatibleModels.Except(new[] { template.ModelInformation.Model }))
            {
                string displayName;
                if (PrivateLabel.PrivateLabel.LabelingInformation.GetSupportedDevicesList().TryGetValue(model, out displayName))
                {
                    devices.Add(displayName);
                }
            }
            string startText = writeSettings ? Properties.BatchStartRes.AutomaticallyWritingSettingsStartingAllDevicesFormat : Properties.BatchStartRes.AutomaticallyStartingAllDevicesFormat;

            // Names are joined with the UI culture's list separator plus a space, for example "A,
            // B".
            AddLine(string.Format(startText, String.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ", devices)));
            DeviceManager.AttachedDevices.CollectionChanged += AttachedDevices_CollectionChanged;
            // The timer may already have fired before the window loaded; in that case the
            // subscription just made is dropped again.
            if (startTimeReached)
                DeviceManager.AttachedDevices.CollectionChanged -= AttachedDevices_CollectionChanged;
            // Devices already attached are started here; later ones are handled by
            // AttachedDevices_CollectionChanged.
            foreach (var device in DeviceManager.AttachedDevices.Where(d => template.IsCompatibleWithDevice(d) && d.IsMine()))
            {
                Start(device);
            }
        }

        private void delayTimer_Elapsed(object value)
        {
            delayTimer.Change(-1, -1);
            startTimeReached = true;
            DeviceManager.AttachedDevices.CollectionChanged -= AttachedDevices_CollectionChanged;
            AddLine(Properties.BatchStartRes.BatchStartTimeReached);
        }

        private void AddLine(string text)
        {
            // Invoke runs the update synchronously on the UI thread, because this is called from
            // worker threads and from the timer thread.
            txtLog.Dispatcher.Invoke(new Action(() =>
            {
                txtLog.Text = txtLog.Text + DateTime.Now + @": " + text + "\r\n";
                txtLog.ScrollToEnd();
            }
            ));
        }

        private void AttachedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change event already in progress is ignored once cancelling has begun.
            if (isCancelling)
                return;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only additions are handled; a removed device needs no action.
                foreach (Device newDevice in e.NewItems)
                {
                    if (!template.IsCompatibleWithDevice(newDevice))
                        continue;
                    if (newDevice.IsMine())
                    {
                        Start(newDevice);
                    }
                }
            }
        }

        private void Start(Device device)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync(device);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The count is raised so that OnClosing waits for this start to finish.
            Interlocked.Increment(ref busyThreads);
            Device device = e.Argument as Device;
            // Ownership is checked again on the worker thread before the device is touched.
            if (!device.IsMine()) { return; }
            device.WaitUntilNotBusy();
            // The device's own settings with those the start dialog changed in the template, as the
            // properties dialog writes them; the per-device overrides below never change the template.
            Device configDevice = DevicePropertiesDialog.CopyClonedSettingsToDevice(template, reference, device, start: true);
            // A device that is already running or armed is logged and skipped, and its settings
            // are left unchanged.
            if (device.IsRunning || device.IsArmed)
            {
                AddLine(String.Format(Properties.BatchStartRes.DeviceAlreadyRunningOrWaitingToStartFormat, device.SerialNumber, device.ID));
                return;
            }

            // Without copying settings, the device keeps its own reading rate and, only where it
            // supports wraparound, its wrap setting.
            if (!writeSettings)
            {
                configDevice.ReadingRate = device.ReadingRate;
                if (device.Features.HasWraparound)
                {
                    configDevice.IsWrapEnabled = device.IsWrapEnabled;
                }
            }
            AddLine(String.Format(Properties.BatchStartRes.StartingDeviceFormat, device.SerialNumber, device.ID));
            try
            {
                // Any exception from the start or from the statistics, refresh and audit-trail
                // steps after it is logged as a failure to start this device.
                device.Start(isDelay, configDevice);
                UsageStatistics.StatisticsManager.UsageStats.AppendStartStatistics(configDevice, UsageStatistics.UsageStatistics.StartType.BatchStart);
                AddLine(String.Format(Properties.BatchStartRes.StartedDeviceBatchFormat, device.SerialNumber, device.ID));
                device.RefreshAsync();
                Security.Secure.WriteToAuditTrail(String.Format(Properties.AuditTrailRes.StartedDeviceFormat, device.SerialNumber, device.ID));
                
            }
            catch (Exception ex)
            {
                AddLine(String.Format(Properties.BatchStartRes.UnableToStartDeviceFormat, device.SerialNumber, device.ID, ex.Message));
            }
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted also runs after an early return from DoWork, so each increment is
            // matched here.
            Interlocked.Decrement(ref busyThreads);
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
            Close();
        }

        /// <summary>
        /// Disables the stop button, sets the flag that the change handler checks, and stops
        /// listening for new devices.
        /// </summary>
        private void Cancel()
        {
            btnStop.IsEnabled = false;
            isCancelling = true;
            DeviceManager.AttachedDevices.CollectionChanged -= AttachedDevices_CollectionChanged;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancel runs once; a repeated close skips it.
            if (!isCancelling)
                Cancel();

            // We need to wait for busy threads to complete before closing.
            if (busyThreads > 0)
            {
                // The close is cancelled while starts are in flight. busyWorker_RunWorkerCompleted
                // calls Close again, and with the count at zero that second pass reaches
                // base.OnClosing.
                e.Cancel = true;
                AddLine(Properties.BatchStartRes.WaitingForCurrentStartOperationsToComplete);
                var worker = new BackgroundWorker();
                worker.DoWork += busyWorker_DoWork;
                worker.RunWorkerCompleted += busyWorker_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            else
                base.OnClosing(e);
        }

        private void busyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after the polling worker sees zero busy starts; this re-enters OnClosing.
            Close();
        }

        /// <summary>
        /// Spins until every start worker has finished; Volatile.Read makes each pass read the
        /// current count.
        /// </summary>
        private void busyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (Volatile.Read(ref busyThreads) > 0) ;
        }
    }
}
