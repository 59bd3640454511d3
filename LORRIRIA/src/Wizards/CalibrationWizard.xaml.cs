/*
 * Walks the user through calibrating a device's channels in a wizard window, then writes the
 * result to the device. Channel rows are built in the constructor. Leaving the channel page turns
 * the selected rows into calibration models on the shared calWizardInfo object. The high/low or
 * gain/offset choice then sets each model's unit and mode. After the confirm page's prompt,
 * entering the applying page runs the reset and write on a BackgroundWorker, and its completion
 * either moves to the finish page or offers a retry.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Wizard;
using VelleNix;
using VelleNix.Channels;
using MTCommon;
using ObdaLio;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using VelleNix.Helpers;
using System.Windows;
using System.Windows.Controls;
using MTC = ObdaLio;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Interaction logic for CalibrationWizard.xaml
    /// </summary>
    public partial class CalibrationWizard : Window
    {
        #region Fields (3)

        /// <summary>
        /// Shared state for the whole wizard, holding the device, the mode and one model per
        /// selected channel; it is also stored in the wizard's Tag.
        /// </summary>
        private CalWizardInfo calibrationInfo;
        /// <summary>
        /// True from the start of Calibrate until the worker completes, and used by the Closing
        /// handler to keep the window open mid-write.
        /// </summary>
        private bool isWriting;
        private bool isResetOptional;

        /// <summary>
        /// When true, the confirm page shows the date picker, the prompt offers Yes/No/Cancel so
        /// reset can be skipped, and the chosen date is passed to the write.
        /// </summary>
        public bool IsResetOptional
        {
            get { return isResetOptional; }
            set { isResetOptional = value; }
        }

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationWizard"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public CalibrationWizard(Device device)
        {
            this.InitializeComponent();

            // Setup the selectedChannelTable
            this.calibrationInfo = new CalWizardInfo();
            this.calibrationInfo.Device = device;
            this.wizard.Tag = this.calibrationInfo;

            // One row per device channel, all preselected, with ChannelIndex numbered from 1, so
            // the third channel gets index 3.
            ObservableCollection<ChannelCalibration> selectChannelCol = new ObservableCollection<ChannelCalibration>();

            for (int i = 0; i < device.Channels.Count; i++)
            {
                selectChannelCol.Add(new ChannelCalibration() { Channel = device.Channels[i], ChannelIndex = i + 1, IsSelected = true });
            }

            this.lstSelectedChannels.ItemsSource = selectChannelCol;

            // With a single channel there is nothing to choose, so the wizard starts on the input
            // method page and Back is disabled to keep the user from reaching the channel page.
            if (selectChannelCol.Count == 1)
            {
                wizard.SelectedPage = this.inputMethodPage;
                this.inputMethodPage.BackButtonEnabled = false;
            }
        }

        /// <summary>
        /// Stays true unless the optional-reset prompt is answered No, so the non-optional path
        /// always resets.
        /// </summary>
        private bool resetBeforeCal = true;

        #endregion Constructors

        #region Methods (17)

        // Private Methods (17) 

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            ToggleSelectedChannels(true);
        }

        private void UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            ToggleSelectedChannels(false);
        }

        /// <summary>
        /// Setting IsSelected raises change notification, so bound check boxes update with each
        /// row.
        /// </summary>
        private void ToggleSelectedChannels(bool select)
        {
            foreach (ChannelCalibration calChan in this.lstSelectedChannels.ItemsSource as ObservableCollection<ChannelCalibration>)
            {
                calChan.IsSelected = select;
            }
        }

        private void Channel_SelectedChanged(object sender, RoutedEventArgs e)
        {
            // Next is enabled only while at least one row is selected.
            this.channelSelectionPage.NextButtonEnabled = (lstSelectedChannels.ItemsSource as ObservableCollection<ChannelCalibration>).Where(a => a.IsSelected).Count() > 0;
        }

        private void channelSelectionPage_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            CalibrationSetting setting;

            var channels = (this.lstSelectedChannels.ItemsSource as ObservableCollection<ChannelCalibration>);

            // The settings are rebuilt from scratch each time this page is left, so any earlier
            // list is replaced rather than appended to.
            calibrationInfo.CalibrationSettings.Clear();

            foreach (var cal in channels.Where(a => a.IsSelected))
            {
                setting = new CalibrationSetting();

                if (cal.Channel.HasThermocouple) setting.ThermocoupleType = ((cal.Channel as IThermocoupleChannel).ThermocoupleType);

                // Thermocouple channels use the display unit unless Helpers.IsNetworkInternal is
                // set; every other case uses the sensor unit.
                setting.Unit = (cal.Channel.HasThermocouple && !Helpers.IsNetworkInternal) ? cal.Channel.DisplayUnit : cal.Channel.SensorUnit;

                // ensure thermocouple high;low is 0;100
                if (cal.Channel.HasThermocouple && cal.Channel.DisplayUnit.Type != VelleNix.Units.UnitType.Temperature)
                {
                    setting.ExpectedScale.Low = setting.ActualScale.Low = 0;
                    setting.ExpectedScale.High = setting.ActualScale.High = 100;
                }
                else
                {
                    // Expected and actual scales start out equal, taken from the sensor range, so
                    // an unchanged pair yields no correction.
                    setting.ExpectedScale.Low = setting.ActualScale.Low = cal.Channel.SensorRange.Minimum;
                    setting.ExpectedScale.High = setting.ActualScale.High = cal.Channel.SensorRange.Maximum;
                }

                // IsFirstOfUnitType is computed before the model is added. If the selected
                // channels' sensor unit types run A, A, B, the flags come out true, false, true.
                this.calibrationInfo.CalibrationSettings.Add(new CalibrationModel()
                {
                    ChannelNumber = cal.ChannelIndex,
                    IsFirstOfUnitType = this.calibrationInfo.CalibrationSettings.Count(a => a.ReferenceChannel.SensorUnit.Type == cal.Channel.SensorUnit.Type) == 0,
                    ReferenceChannel = cal.Channel,
                    Setting = setting
                });
            }
        }

        private void HighLow_Click(object sender, RoutedEventArgs e)
        {
            this.calibrationInfo.IsGainOffset = false;

            foreach (var setting in this.calibrationInfo.CalibrationSettings)
            {
                // Current loop anlaysis requires different high low points
                setting.Setting.Unit = setting.ReferenceChannel.DisplayUnit;
                // Only current-based units have their scale points replaced, with 4 and 7 for both
                // expected and actual. Other units keep the range set on the channel page.
                if (setting.Setting.Unit.Base == VelleNix.Units.UnitBase.Amperes)
                {
                    setting.Setting.ExpectedScale.Low = setting.Setting.ActualScale.Low = 4;
                    setting.Setting.ExpectedScale.High = setting.Setting.ActualScale.High = 7;
                }

                setting.IsGainOffset = false;
            }
        }

        private void GainOffset_Click(object sender, RoutedEventArgs e)
        {
            this.calibrationInfo.IsGainOffset = true;

            foreach (var setting in this.calibrationInfo.CalibrationSettings)
            {
                // Gain/offset values are entered in the sensor unit, while the high/low path above
                // switches to the display unit.
                setting.Setting.Unit = setting.ReferenceChannel.SensorUnit;
                setting.IsGainOffset = true;
            }
        }

        private void confirmPage_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // The date defaults to today each time the page is entered. The picker is only made
            // visible when reset is optional.
            this.dtpCalibrationDate.Value = DateTime.Today;
            if (IsResetOptional)
            {
                this.dpCalibrationDate.Visibility = Visibility.Visible;
            }
            this.wizard.NextButtonText = LORRIRIA.Properties.Resources.Write;

        }

        private void confirmPage_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // The prompt runs only when moving forward; going back just restores the Next button
            // text.
            if ((e.SelectionFlags & WizardSelectionFlags.MovingNext) == WizardSelectionFlags.MovingNext)
            {
                bool proceed = false;
                if (IsResetOptional)
                {
                    MessageBoxResult result = MessageBox.Show(WizardRes.AskResetDeviceBeforeCal,
                                            LORRIRIA.Properties.Resources.ConfirmResetDeviceTitle, MessageBoxButton.YesNoCancel);
                    // Yes means reset then write, No means write without reset, and Cancel stays
                    // on the page.
                    proceed = result != MessageBoxResult.Cancel;
                    resetBeforeCal = result == MessageBoxResult.Yes;
                }
                else
                {
                    proceed = (MessageBox.Show(WizardRes.ConfirmResetDeviceCalibration,
                                            LORRIRIA.Properties.Resources.ConfirmResetDeviceTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
                }

                if (!proceed)
                {
                    // Cancelling the change keeps the wizard on the confirm page with the Next
                    // button still reading Write.
                    e.Cancel = true;
                    e.Handled = true;
                    return;
                }

                this.wizard.NextButtonText = LORRIRIA.Properties.Resources.NextButtonText;
            }
            else
            {
                this.wizard.NextButtonText = LORRIRIA.Properties.Resources.NextButtonText;
            }
        }

        private void applyingPage_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // Entering the applying page starts the write immediately, so the prompt above is the
            // last chance to stop it.
            Calibrate();
        }

        private void Calibrate()
        {
            isWriting = true;
            Device device = this.calibrationInfo.Device;
            // A missing date falls back to today. The value is only relabelled as UTC, not
            // converted from local time.
            DateTime calibrationDate = DateTime.SpecifyKind(this.dtpCalibrationDate.Value.GetValueOrDefault(DateTime.Today), DateTimeKind.Utc);

            // Subscribed on every run and removed in the completion handler, so a retry leaves
            // only one subscription at a time.
            device.ProgressChanged += device_ProgressChanged;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler((object a, DoWorkEventArgs b) =>
            {
                // The confirmed reset empties the logger before the entered values are set, as it
                // reads the logger's configuration back.
                if (!IsResetOptional || resetBeforeCal)
                {
                    device.Reset();
                }

                foreach (CalibrationModel setting in this.calibrationInfo.CalibrationSettings)
                {
                    if (setting.IsGainOffset)
                    {
                        // In gain/offset mode the entered offset goes to coefficient 0, and the
                        // gain to coefficient 1 only if the channel has a second coefficient.
                        setting.ReferenceChannel.Calibration[0] = setting.Setting.Offset;
                        if (setting.ReferenceChannel.Calibration.Count > 1)
                        {
                            setting.ReferenceChannel.Calibration[1] = setting.Setting.Gain;
                        }
                        continue;
                    }
                    else
                    {
                        // The scales are converted back to the sensor unit first, since high/low
                        // may have been entered in the display unit.
                        setting.Setting.ConvertScaleUnit(setting.ReferenceChannel.SensorUnit);
                        if (setting.ReferenceChannel.Calibration.Count > 1)
                        {
                            setting.ReferenceChannel.Calibration[0] = setting.Setting.Offset;
                            setting.ReferenceChannel.Calibration[1] = setting.Setting.Gain;
                        }
                        else
                        {
                            // A channel with a single coefficient gets only a shift: with actual
                            // low 2.5 and expected low 2.0 it stores 0.5.
                            setting.ReferenceChannel.Calibration[0] = setting.Setting.ActualScale.Low - setting.Setting.ExpectedScale.Low;
                        }
                    }
                }

                // The date is passed only when reset is optional. Otherwise the date picker's value
                // is ignored.
                if (IsResetOptional)
                {
                    device.WriteCalibration(calibrationDate);
                }
                else
                {
                    device.WriteCalibration();
                }

                // The device is returned as the result, but the completion handler reads it from
                // calibrationInfo instead.
                b.Result = device;
            });
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void device_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress may be raised on the worker thread during reset and write, so the bar is
            // updated through its dispatcher.
            this.progressWrite.Dispatcher.Invoke(new Action(() =>
            {
                this.progressWrite.Value = e.ProgressPercentage;
            }));
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            isWriting = false;
            Device device = this.calibrationInfo.Device;
            // The handler is detached on both success and failure, before the error check.
            device.ProgressChanged -= device_ProgressChanged;
            if (e.Error != null)
            {
                string msg = string.Empty;

                // A lost COM connection is reported as device-not-found rather than with the
                // exception text.
                if (!device.COMConnected)
                    msg = LORRIRIA.Properties.Resources.DeviceNotFound;
                else
                    msg = e.Error.Message;

                this.txtWriteStatus.Text = string.Format(WizardRes.UnableToWriteCalibrationSettingsFormat, msg);
                this.btnRetry.Visibility = Visibility.Visible;

                // After a failure, Back and Cancel are enabled again so the user can leave; Retry
                // re-runs the full reset and write.
                this.applyingPage.BackButtonEnabled = true;
                this.applyingPage.CancelButtonEnabled = true;

                return;
            }

            wizard.SelectedPage = this.finishPage;
        }

        private void wizard_Finish(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void wizard_SelectedPageChanging(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // When moving forward, the page just left is recorded as the new page's previous page,
            // so Back returns to the page actually visited even after pages were skipped.
            if (e.NewSelectedPage != null 
                && e.OldSelectedPage != null 
                && (e.SelectionFlags & WizardSelectionFlags.MovingNext) == WizardSelectionFlags.MovingNext)
            {
                // Set previous page
                e.NewSelectedPage.PreviousPage = e.OldSelectedPage;
            }
        }

        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            this.txtWriteStatus.Text = LORRIRIA.Properties.Resources.WritingCalibrationSettings;
            this.btnRetry.Visibility = Visibility.Collapsed;
            // Back and Cancel are disabled again while the retried write runs, matching the state
            // of the first attempt.
            this.applyingPage.BackButtonEnabled = false;
            this.applyingPage.CancelButtonEnabled = false;

            Calibrate();
        }

        private void AeroWizardWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.isWriting)
            {
                // Closing is refused while a write is in progress, so the worker is never left
                // running behind a closed window.
                e.Cancel = true;
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// A row in the channel selection list. IsSelected and Channel raise property change
    /// notifications, but ChannelIndex does not; it is set once when the row is created.
    /// </summary>
    public class ChannelCalibration : NotifyPropertyChangedBase
    {
        #region Fields (3) 

        private bool _isSelected;
        private int _channelIndex;
        private VelleNix.Channels.Channel _channel;

        #endregion Fields 

        #region Properties (3) 

        public int ChannelIndex
        {
            get { return _channelIndex; }
            set { _channelIndex = value; }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public VelleNix.Channels.Channel Channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                this.OnPropertyChanged("Channel");
            }
        }
        #endregion
    }
}
