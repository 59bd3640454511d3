/*
 * Collects how one or more devices should start and stop logging, checks those choices and writes
 * them onto a template device cloned from the first device. The constructor builds one log-time
 * row per device model and revision, keeps only the reading rates that every device supports, and
 * shows or hides panels by the features the devices share. Changes to the controls, and a
 * one-second timer that runs only while timed stop is chosen, rerun CalculateLogTime, which
 * updates each row's log time and caps the stop date picker. btnStart_Click validates the inputs,
 * copies them onto the template and sets DialogResult, while IsDelay, WriteSettings and
 * ReferenceDevice expose the results.
 */
namespace LORRIRIA
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Interaction logic for StartDialog.xaml
    /// </summary>
    public partial class StartDialog
    {
        /// <summary>
        /// The first device; its connection state and some of its features decide the checks and
        /// panels that do not look at every device.
        /// </summary>
        private VelleNix.Device currentDevice;
        private VelleNix.Device[] currentDevices;
        /// <summary>
        /// The settings being edited; bound as DataContext and replaced by the properties dialog's
        /// device when that dialog is accepted.
        /// </summary>
        private VelleNix.Device templateDevice;
        /// <summary>
        /// One row per distinct FullName and major revision, each holding a clone of that group's
        /// first device; ToList keeps the same row objects for the bound group box and for
        /// CalculateLogTime to update.
        /// </summary>
        private IEnumerable<LogTimeInfo> _logTimeInfos;
        private System.Windows.Threading.DispatcherTimer logTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Set by btnStart_Click before it validates, so it reflects the last start attempt even
        /// when that attempt was rejected.
        /// </summary>
        private bool _isDelay = false;

        public StartDialog(VelleNix.Device[] devices, bool isBatchStart)
        {
            InitializeComponent();

            currentDevices = devices;
            // devices must hold at least one device, since index 0 supplies the defaults shown in
            // the dialog.
            currentDevice = devices[0];
            templateDevice = currentDevice.Clone();
            // Cloned before the dialog edits the template, so it keeps the first device's settings
            // as they were.
            ReferenceDevice = templateDevice.Clone();
            this.DataContext = templateDevice;
            // For example, three devices where two share a name and major revision give two rows,
            // ordered by name and then revision.
            _logTimeInfos = currentDevices.GroupBy(a => new { a.FullName, a.ModelInformation.Revision.Major }).OrderBy(a => a.Key.FullName).ThenBy(a => a.Key.Major).Select(a => new LogTimeInfo(a.First().Clone())).ToList();
            grpLogTime.DataContext = _logTimeInfos;
            cbBatchWriteSettings.Visibility = isBatchStart ? Visibility.Visible : Visibility.Collapsed;

            // Create the reading rates list
            IEnumerable<VelleNix.Device.ReadingRateInfo> readingRates = currentDevice.SupportedReadingRates;

            // Check for a common reading rate amongst all devices
            foreach (VelleNix.Device device in currentDevices.Skip(1))
            {
                // Each pass narrows the sequence to rates whose Seconds the next device also
                // supports; rates {1, 10, 60} and {10, 60, 300} leave {10, 60}.
                readingRates = readingRates.Where(r => device.SupportedReadingRates.Any(i => i.Seconds == r.Seconds));
            }

            // Evaluates the chained filters once, so the combo box and the match below use the
            // same list.
            var readingRateList = readingRates.ToList();

            comboReadingRate.ItemsSource = readingRateList;

            // Default the reading rate to the supported reading rate that matches the device's existing reading rate
            var matchedRate = readingRateList.FirstOrDefault(r => r.Seconds == currentDevice.ReadingRate.Seconds);
            if (matchedRate == null)
                comboReadingRate.SelectedIndex = 0;
            else
                comboReadingRate.SelectedItem = matchedRate;

            // Defaults two minutes ahead, the minimum that the LostFocus handler and
            // btnStart_Click enforce.
            dtDelayStart.Value = DateTime.Now.AddMinutes(2);

            dtDelayStart.Format = dtTimedStop.Format = Helpers.GetDateTimeFormat();
            dtTimedStop.Value = DateTime.Today.AddDays(1);

            // Manual start, stop method and stop-on-reading appear only when every device has the
            // feature; the manual delay panel follows the first device alone, and properties
            // editing needs a single model.
            pnlManualStart.Visibility = currentDevices.All(a => a.Features.HasPushButtonStart) ? Visibility.Visible : Visibility.Collapsed;
            pnlManualDelay.Visibility = currentDevice.Features.PushbuttonType == VelleNix.Device.DevicePushbuttonType.DurationBased ? Visibility.Visible : Visibility.Collapsed;
            btnProperties.IsEnabled = currentDevices.Select(a => a.ModelInformation.Model).Distinct().Count() == 1;
            grpStopMethod.Visibility = currentDevices.All(a => a.Features.HasStopDate) ? Visibility.Visible : Visibility.Collapsed;
            pnlStopOnReading.Visibility = currentDevices.All(a => a.Features.CanStopOnReading) ? Visibility.Visible : Visibility.Collapsed;

            // Fills in the rows' log times and the stop date limit before the user changes
            // anything.
            CalculateLogTime();

            logTimer.Interval = TimeSpan.FromSeconds(1);
            logTimer.Tick += new EventHandler(logTimer_Tick);
        }

        public bool IsDelay
        {
            get { return _isDelay; }
        }

        public bool WriteSettings
        {
            get { return cbBatchWriteSettings.IsChecked.Value; }
        }

        /// <summary>
        /// The first device's settings as they were before the dialog changed its template: each
        /// device is started with its own settings and those the template changed from these.
        /// </summary>
        public VelleNix.Device ReferenceDevice { get; private set; }

        void logTimer_Tick(object sender, EventArgs e)
        {
            CalculateLogTime();
        }

        private void dtDelayStart_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty value, or one less than two minutes from now, is reset to now plus two
            // minutes.
            if (!dtDelayStart.Value.HasValue || (dtDelayStart.Value.Value - DateTime.Now).TotalMinutes < 2)
                dtDelayStart.Value = DateTime.Now.AddMinutes(2);
        }

        private void dtTimedStop_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same two-minute rule as the delayed start, measured from now and not from the start
            // date.
            if (!dtTimedStop.Value.HasValue || (dtTimedStop.Value.Value - DateTime.Now).TotalMinutes < 2)
                dtTimedStop.Value = DateTime.Now.AddMinutes(2);
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Make sure device is still connected before starting
            if (!currentDevice.COMConnected)
            {
                MessageBox.Show(Properties.Resources.DeviceDisconnected);
                return;
            }            

            _isDelay = rbStartDelay.IsChecked ?? false;
            if (_isDelay)
            {
                // A missing date becomes DateTime.MinValue, which then fails the two-minute check
                // below.
                DateTime dateValue = dtDelayStart.Value ?? DateTime.MinValue;
                if (templateDevice.Features.HasStopDate && (rbStopTimed.IsChecked ?? false))
                {
                    if ((dtTimedStop.Value ?? DateTime.MinValue) <= dateValue)
                    {
                        MessageBox.Show(Properties.Resources.StopDateMustBeAfterStartDate, Properties.Resources.DateOutOfRange);
                        return;
                    }
                }

                // Truncating first keeps the checks on the same value written to the device.
                dateValue = dateValue.TruncateMilliseconds();

                var inSeconds = (dateValue - DateTime.Now).TotalSeconds;
                // Rounding minutes up means any start more than 60 seconds away passes: 61 seconds
                // gives 2, 59 seconds gives 1 and is rejected.
                if ((int)Math.Ceiling(inSeconds / 60d) < 2)
                {
                    MessageBox.Show(Properties.StartDialogRes.StartDateTwoMinutes, Properties.Resources.DateOutOfRange);
                    return;
                }

                // MaxStartDelayInterval is compared in seconds and shown in whole days, so
                // 1,000,000 seconds is reported as 11 days.
                if (inSeconds > templateDevice.Features.MaxStartDelayInterval)
                {
                    MessageBox.Show(string.Format(Properties.StartDialogRes.StartDateDayLimitFormat, Math.Floor((double)templateDevice.Features.MaxStartDelayInterval / (24 * 60 * 60))), Properties.Resources.DateOutOfRange);
                    return;
                }

                // Set the start date, truncated to the second, as local time
                templateDevice.StartDate = new DateTime(dateValue.Ticks, DateTimeKind.Local);
            }

            if (templateDevice.Features.HasPushButtonStart)
                templateDevice.IsPushbuttonEnabled = rbStartManual.IsChecked ?? false;

            // Stop date and stop reading are reset here, and the branches below set them again for
            // timed or reading stops; manual stop keeps these values.
            if (templateDevice.Features.HasStopDate)
                templateDevice.StopDate = VelleNix.Extensions.MTEPOCH;

            if (templateDevice.Features.CanStopOnReading)
                templateDevice.StopReading = 0;

            if (rbStopTimed.IsChecked ?? false)
            {
                if (_isDelay && (dtTimedStop.Value ?? DateTime.MinValue) <= (dtDelayStart.Value ?? DateTime.MinValue))
                {
                    MessageBox.Show(Properties.Resources.StopDateMustBeAfterStartDate, Properties.Resources.DateOutOfRange);
                    return;
                }
                else if (!_isDelay && (dtTimedStop.Value ?? DateTime.MinValue) <= DateTime.Now)
                {
                    MessageBox.Show(Properties.Resources.StopDateTooEarly, Properties.Resources.DateOutOfRange);
                    return;
                }

                var startDate = !_isDelay ? DateTime.Now : dtDelayStart.Value ?? DateTime.MinValue;
                var timedLogDurationSeconds = ((dtTimedStop.Value ?? DateTime.MinValue) - startDate).TotalSeconds;
                // Warns when any row's capped log time is shorter than the timed duration, meaning
                // memory fills before the stop date unless wrap is on; answering No cancels the
                // start.
                if (_logTimeInfos.Any(a => a.LogTime.TotalSeconds < timedLogDurationSeconds) && 
                    !(cbWrapEnabled.IsChecked ?? false) && 
                    MessageBox.Show(Properties.StartDialogRes.ConfirmStartFillMemory, Properties.StartDialogRes.DeviceWillFillMemory, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }

                var date = (dtTimedStop.Value ?? DateTime.MinValue);
                templateDevice.StopDate = new DateTime(date.Ticks, DateTimeKind.Local);
                if (templateDevice.Features.CanStopOnReading)
                {
                    templateDevice.StopReading = 0;
                }
            }
            else if (rbStopReadings.IsChecked ?? false)
            {
                // A missing reading count counts as zero; only counts above the template's
                // MaxReadings are rejected.
                if ((txtStopReadings.Value.GetValueOrDefault()) > templateDevice.MaxReadings)
                {
                    MessageBox.Show(Properties.StartDialogRes.StopReadingTooHighMessage, Properties.StartDialogRes.StopReadingTooHighTitle);
                    return;
                }
                templateDevice.StopReading = (txtStopReadings.Value.GetValueOrDefault());
                templateDevice.StopDate = VelleNix.Extensions.MTEPOCH;
            }
            // A duration-based pushbutton gets the manual delay in seconds, zero when the field is
            // empty.
            if ((rbStartManual.IsChecked ?? false) && templateDevice.Features.PushbuttonType == VelleNix.Device.DevicePushbuttonType.DurationBased)
                templateDevice.SetStartDelay(tsManualDelay.Value.GetValueOrDefault().TotalSeconds);

            templateDevice.ReadingRate = (VelleNix.Device.ReadingRateInfo)comboReadingRate.SelectedItem;
            if (templateDevice.Features.HasWraparound)
                templateDevice.IsWrapEnabled = cbWrapEnabled.IsChecked ?? false;

            // The as cast yields null unless the parameter is a MiWi wireless status one, and then
            // the update interval is left alone.
            var wirelessConfig = templateDevice.ConfigParameters[VelleNix.Configuration.ConfigTypes.WirelessStatus] as VelleNix.Configuration.MiWiWirelessStatusConfigParameter;
            if (wirelessConfig != null)
            {
                wirelessConfig.SlowUpdateInterval = CalculateUpdateRate((int)templateDevice.ReadingRate.Seconds, Properties.Settings.Default.WirelessUpdateRatePercentage);
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Turns a reading rate in seconds and a 0-100 preference into an update interval: the base
        /// is 0.28 × rate + 13.6, the preference is mapped to -1..1 and moves the base toward 60 or
        /// 10, and the result is clamped to 10-60 and rounded. Rate 60 with 75 gives base 30.4,
        /// factor 0.5 and 30.4 + 29.6 × 0.5 = 45.2, so 45; rate 300 with 50 gives 97.6, clamped to
        /// 60.
        /// </summary>
        private ushort CalculateUpdateRate(double readingRate, double updatePercent)
        {
            double newRate = 0;

            // convert the update percent from a 0 - 100 scale to a -1 - 1 scale for use in the formula
            updatePercent = (updatePercent / 50f) - 1;

            double defaultRate = (readingRate * 0.28) + 13.6;

            if (updatePercent > 0)
            {
                // scale to the high limit of 60
                newRate = defaultRate + ((60f - defaultRate) * updatePercent);
            }
            else
            {
                // scale to the low limit of 10
                newRate = defaultRate + ((defaultRate - 10f) * updatePercent);
            }

            if (newRate < 10f)
                newRate = 10f;

            if (newRate > 60f)
                newRate = 60f;

            return (ushort)Math.Round(newRate, 0);
        }

        private void btnProperties_Click(object sender, RoutedEventArgs e)
        {
            // The properties dialog sees the template in place of the first device, followed by
            // the remaining devices.
            var window = new DevicePropertiesDialog(new[] { templateDevice }.Concat(currentDevices.Skip(1)).ToArray(), true);
            window.Owner = this;

            if (window.ShowDialog().GetValueOrDefault())
            {
                // Clearing first makes the bindings refresh even when the returned device is the
                // same instance.
                this.DataContext = null;
                this.DataContext = templateDevice = window.Device;

                if (templateDevice.Features.TriggerFeatures.HasTrigger)
                {
                    // Puts the template's trigger settings on every row device that has triggers,
                    // so their log times use them.
                    foreach (var device in _logTimeInfos.Select(a => a.Device).Where(a => a.Features.TriggerFeatures.HasTrigger))
                    {
                        device.TriggerSettings = templateDevice.TriggerSettings;
                    }
                }

                CalculateLogTime();
            }
        }

        private void cbWrap_Click(object sender, RoutedEventArgs e)
        {
            // Wrap and a reading-count stop cannot both be set: turning wrap on moves a reading
            // stop to manual stop and disables that option.
            if (currentDevice.Features.HasStopDate)
            {
                var isWrapEnabled = cbWrapEnabled.IsChecked.Value;
                if (isWrapEnabled)
                {
                    if (rbStopReadings.IsChecked.Value)
                        rbStopManual.IsChecked = isWrapEnabled;
                }

                rbStopReadings.IsEnabled = !isWrapEnabled;
                CalculateLogTime();
            }
        }

        private void comboReadingRate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (templateDevice.Features.HasConfigurableShockRecordingMode)
            {
                var device = templateDevice as VelleNix.IShockRecordingModeDevice;
                // At or below the peak sample interval, shock mode is forced to Instantaneous (X/Y/Z) and locked.
                if (((VelleNix.Device.ReadingRateInfo)comboReadingRate.SelectedItem).Seconds <= device.PeakSampleRate.Seconds)
                {
                    device.ShockRecordingMode = VelleNix.Configuration.ShockRecordingMode.Instantaneous;
                    comboShockMode.IsEnabled = false;
                }
                else
                {
                    comboShockMode.IsEnabled = true;
                }
            }

            CalculateLogTime();
        }

        private void CalculateLogTime()
        {
            // Returns early while templateDevice is still unset, as it is while
            // InitializeComponent runs.
            if (templateDevice == null)
                return;

            double readingRate = ((VelleNix.Device.ReadingRateInfo)comboReadingRate.SelectedItem).Seconds;
            List<TimeSpan> logTimeList = new List<TimeSpan>();
            var startDate = DateTime.Now;

            foreach (var device in _logTimeInfos)
            {
                // Row devices also get the manual start choice, so their log times use the same
                // start mode as the template.
                if (device.Device.Features.HasPushButtonStart)
                    device.Device.IsPushbuttonEnabled = rbStartManual.IsChecked.Value;

                // Longest possible log is MaxReadings × reading rate, capped below TimeSpan's
                // limit; 32,000 readings at 60 seconds give 1,920,000 seconds, about 22.2 days.
                var maxLogTime = TimeSpan.FromSeconds(Math.Min(device.Device.MaxReadings * readingRate, TimeSpan.MaxValue.TotalSeconds - 1d));
                logTimeList.Add(maxLogTime);
                if (!rbStopManual.IsChecked.Value)
                {
                    if (rbStartDelay.IsChecked.Value)
                        startDate = dtDelayStart.Value.Value;
                    else
                        startDate = DateTime.Now;

                    startDate = startDate.TruncateMilliseconds();

                    TimeSpan logTime = maxLogTime;
                    // A timed stop uses stop minus start and a reading stop uses count × rate;
                    // either is then clamped between zero and the row's maximum.
                    if (rbStopTimed.IsChecked.Value && dtTimedStop.Value.HasValue)
                        logTime = dtTimedStop.Value.Value - startDate;
                    else if (rbStopReadings.IsChecked.Value)
                        logTime = TimeSpan.FromSeconds(Math.Min((txtStopReadings.Value.GetValueOrDefault()) * readingRate, TimeSpan.MaxValue.TotalSeconds - 1d));

                    if (logTime < TimeSpan.FromSeconds(0))
                        logTime = TimeSpan.FromSeconds(0);

                    if (logTime > maxLogTime)
                        logTime = maxLogTime;

                    device.LogTime = logTime;
                }
                else
                    device.LogTime = maxLogTime;
            }

            // Longest row maximum; startDate is the last row's start, or now when stop is manual.
            var logTimeMax = logTimeList.Max();

            // Limit the maximum stop date the user can choose so Wrap mode doesn't go over max date
            if (cbWrapEnabled.IsChecked.GetValueOrDefault())
                dtTimedStop.Maximum = DateTime.MaxValue.Date.AddYears(-100);
            else
            {
                // Keeps startDate + logTimeMax from exceeding DateTime.MaxValue.
                var maxDuration = DateTime.MaxValue - startDate;
                if (logTimeMax > maxDuration)
                    logTimeMax = maxDuration - TimeSpan.FromSeconds(1);

                var newStopDate = startDate + logTimeMax;
                if (dtTimedStop.Value > newStopDate)
                    dtTimedStop.Value = newStopDate;

                // One second past the capped stop date so that date itself can still be chosen.
                dtTimedStop.Maximum = newStopDate.AddSeconds(1);
            }
        }

        private void rbStopTimed_Checked(object sender, RoutedEventArgs e)
        {
            CalculateLogTime();
            // While timed stop is chosen, the timer reruns the calculation each second, so log
            // times measured from now stay current.
            logTimer.Start();
        }

        private void rbStopTimed_Unchecked(object sender, RoutedEventArgs e)
        {
            logTimer.Stop();
            CalculateLogTime();
        }

        private void rbStartManual_CheckedToggled(object sender, RoutedEventArgs e)
        {
            CalculateLogTime();
        }

        private void txtStopReadings_ValueChanged(object sender, EventArgs e)
        {
            CalculateLogTime();
        }
    }
}
