/*
 * Edits the settings of one or more loggers through a working clone of the first device. The
 * constructor clones it twice: the window binds to one copy, and the other is kept as a reference
 * snapshot that Apply and OK compare against with GetChangedConfigParameters to decide what to
 * write. HasChangedFromReference also records trigger-edge and engineering-unit changes in fields
 * that ApplySettings, WriteSettings and CopyClonedSettingsToDevice read later, so it must run
 * before a write. CopyClonedSettingsToDevice overlays only the changed parameters onto a clone of
 * each real device, and after a successful write RefreshDevice re-snapshots the reference so
 * nothing shows as pending. The two-point slider handlers clamp the four trigger setpoints into a
 * fixed order inside the sensor range, guarded by a flag against re-entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions;
using VelleNix.Units;
using LORRIRIA.Cloud;
using LORRIRIA.Printing.DeviceProperties;
using LORRIRIA.Security;
using LORRIRIA.Wizards;
using MTCommon.Extensions;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using System.IO;
using System.ComponentModel;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA
{
	/// <remarks>
	/// Interaction logic for DevicePropertiesDialog.xaml
	/// </remarks>
	public partial class DevicePropertiesDialog : Window
	{
		#region Dependency Properties
		/// <summary>
		/// Dependency properties back the flags below so XAML bindings update when they change.
		/// Only CanCalibrate and DisplayCalibrationDue default to true. The constructor sets all of
		/// them before InitializeComponent, and sets MultipleDevices only when more than one device
		/// is passed.
		/// </summary>
		public static readonly DependencyProperty MultipleDevicesProperty = DependencyProperty.Register("MultipleDevices", typeof(bool), typeof(Window), new UIPropertyMetadata(false));
		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(Window), new UIPropertyMetadata(false));
		public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected", typeof(bool), typeof(Window), new UIPropertyMetadata(false));
		public static readonly DependencyProperty TemplatesProperty = DependencyProperty.Register("Templates", typeof(ObservableCollection<DevTemplate>), typeof(Window), new UIPropertyMetadata(null));
		public static readonly DependencyProperty TriggerChannelProperty = DependencyProperty.Register("TriggerChannel", typeof(Channel), typeof(Window), new UIPropertyMetadata(null));
		public static readonly DependencyProperty IsDeviceIdEditableProperty = DependencyProperty.Register("IsDeviceIdEditable", typeof(bool), typeof(Window), new UIPropertyMetadata(false));
		public static readonly DependencyProperty AreAlarmsEditableProperty = DependencyProperty.Register("AreAlarmsEditable", typeof(bool), typeof(Window), new UIPropertyMetadata(false));
		public static readonly DependencyProperty CanCalibrateProperty = DependencyProperty.Register("CanCalibrate", typeof(bool), typeof(Window), new PropertyMetadata(true));
		public static readonly DependencyProperty DisplayCalibrationDueProperty = DependencyProperty.Register("DisplayCalibrationDue", typeof(bool), typeof(Window), new PropertyMetadata(true));

		/// <summary>
		/// Gets a collection that contains the <see cref="Channel"/>s of the <see cref="Device"/> and the collection of <see cref="EngineeringUnit"/>s that can be applied to it.
		/// </summary>
		public ObservableCollection<ChannelUnitPair> ChannelUnits { get { return this.channelUnits; } }

		/// <summary>
		/// Gets the first <see cref="ChannelUnitPair"/>, if any.
		/// </summary>
		public ChannelUnitPair SingleChannelUnit { get { return channelUnits.FirstOrDefault(); } }

		/// <summary>
		/// Determines whether more than one device is being shown.
		/// </summary>
		public bool MultipleDevices
		{
			// Set only by the constructor. When true, the diagnostics tab stays hidden, and
			// ApplySettings lists every disconnected logger by ID and serial number instead of
			// showing the single-device message.
			get { return (bool)GetValue(MultipleDevicesProperty); }
			private set { SetValue(MultipleDevicesProperty, value); }
		}

		/// <summary>
		/// Determines whether or not the device can be edited.
		/// </summary>
		public bool IsEditable
		{
			// True only when the user may modify settings, every device is either in passive mode
			// or connected and owned, and no device is armed, running or reading in real time. It
			// gates the Apply command and the engineering-unit assignment done on OK.
			get { return (bool)GetValue(IsEditableProperty); }
			private set { SetValue(IsEditableProperty, value); }
		}

		public bool IsDeviceIdEditable
		{
			// Looser than IsEditable: it needs the modify permission and, unless passive, every
			// device connected and owned, but it does not care whether a device is running.
			get { return (bool)GetValue(IsDeviceIdEditableProperty); }
			set { SetValue(IsDeviceIdEditableProperty, value); }
		}

		public bool AreAlarmsEditable
		{
			// Like IsEditable, except that a MiWiDevice counts as editable even while armed,
			// running or reading in real time.
			get { return (bool)GetValue(AreAlarmsEditableProperty); }
			set { SetValue(AreAlarmsEditableProperty, value); }
		}

		/// <summary>
		/// Determines whether or not the device is connected.
		/// </summary>
		public bool IsConnected
		{
			// True only if every device reported a COM connection when the dialog was built. It
			// also feeds DisplayCalibrationDue.
			get { return (bool)GetValue(IsConnectedProperty); }
			private set { SetValue(IsConnectedProperty, value); }
		}

		/// <summary>
		/// A collection of the multiple templates available.
		/// </summary>
		public ObservableCollection<DevTemplate> Templates
		{
			// Filled by LoadTemplates from the templates available for the working clone. It is
			// cleared and refilled after a new template is saved.
			get { return (ObservableCollection<DevTemplate>)GetValue(TemplatesProperty); }
			private set { SetValue(TemplatesProperty, value); }
		}

		/// <summary>
		/// The channel that is selected for trigger programming.
		/// </summary>
		public Channel TriggerChannel
		{
			// Starts as the clone's first channel that has a trigger, or null if none does. The
			// two-point slider handlers read its sensor range as their clamp limits.
			get { return (Channel)GetValue(TriggerChannelProperty); }
			set { SetValue(TriggerChannelProperty, value); }
		}

		public bool CanCalibrate
		{
			// Defaults to true, but the constructor replaces it with the user's calibrate
			// permission. btnCalibrate_Click still checks the permission itself.
			get { return (bool)GetValue(CanCalibrateProperty); }
			set { SetValue(CanCalibrateProperty, value); }
		}

		public bool DisplayCalibrationDue
		{
			// Shown only when all devices were connected at construction and the
			// calibration-interval setting is on.
			get { return (bool)GetValue(DisplayCalibrationDueProperty); }
			set { SetValue(DisplayCalibrationDueProperty, value); }
		}

		/// <summary>
		/// Gets a clone of the <see cref="Device"/> who's settings will be written to the currently
		/// connected device if the user selects OK.
		/// </summary>
		public Device Device
		{
			get
			{
				// Returns the working clone, not a real device. After OK with IsEditable set, its
				// engineering-unit channels already hold the unit picked on the tab. In passive
				// mode OK writes nothing, so callers take the edited settings from here.
				return this.cloneDevice;
			}
		}

		/// <summary>
		/// Gets a command that shows the Manage Engineering Units dialog.
		/// </summary>
		public RelayCommand ManageEngineeringUnitsCommand
		{
			// Runs ManageEngineeringUnits, which shows the units dialog and then rebuilds
			// ChannelUnits.
			get { return this.manageEngineeringUnitsCommand; }
		}

		#endregion

		#region Private Members
		/// <summary>
		/// The working copy bound as DataContext, so every edit lands here. It is replaced
		/// wholesale after a calibration, a calibration-date write or a template selection.
		/// </summary>
		private Device cloneDevice;
		/// <summary>
		/// The real devices passed in. Only the first is cloned for display, but connection checks,
		/// password prompts and writes in ApplySettings cover each of them.
		/// </summary>
		private Device[] currentDevices;
		/// <summary>
		/// Snapshot of the clone taken at load or at the last RefreshDevice. Diffing the clone
		/// against it defines what counts as a change.
		/// </summary>
		private Device referenceDevice;
		private List<string> changes = new List<string>();
		/// <summary>
		/// These three flags are set as a side effect of HasChangedFromReference and passed on to
		/// CopyClonedSettingsToDevice, so they hold whatever the last check found.
		/// </summary>
		private bool triggerEdgeChanged;
		private bool engUnitStatusChanged;
		private bool engUnitChanged;
		private ObservableCollection<ChannelUnitPair> channelUnits = new ObservableCollection<ChannelUnitPair>();
		private readonly RelayCommand manageEngineeringUnitsCommand;
		/// <summary>
		/// When true, OK keeps the edits only on the clone and writes nothing to the devices, and
		/// the Apply button is hidden.
		/// </summary>
		private bool _passiveApplySettings;
		/// <summary>
		/// Set by the wireless-family path of ApplySettings when the radio channel changed.
		/// ApplyCommand_Executed then clears it and closes the dialog.
		/// </summary>
		private bool _wroteBoardWChannel;
		/// <summary>
		/// Set after the ID-only path has written new IDs. btnOK_Click reads it so that the old ID
		/// from the clone is not written back.
		/// </summary>
		private bool _justWroteID;
		/// <summary>
		/// The user's answer to the reset prompt. WriteSettings reads it on worker threads.
		/// </summary>
		private bool _resetBeforeWrite;
		/// <summary>
		/// Re-entry guard shared by the trigger slider handlers; while it is true they leave the
		/// setpoints alone.
		/// </summary>
		private bool validatingTrigger;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DevicePropertiesDialog"/> class.
		/// </summary>
		/// <param name="devices">The devices to display the information for.</param>
		/// <param name="passiveApplySettings">Whether the settings are only kept and not written to the devices.</param>
		public DevicePropertiesDialog(Device[] devices, bool passiveApplySettings)
		{
			_passiveApplySettings = passiveApplySettings;
			currentDevices = devices;
			// Only the first device is shown and edited. With several devices, the diff against
			// referenceDevice is later overlaid on each one, so all receive the same changes but
			// keep their own other settings.
			cloneDevice = currentDevices[0].Clone();
			referenceDevice = cloneDevice.Clone();

			if (devices.Length > 1)
			{
				MultipleDevices = true;
			}

			// In passive mode the connection and ownership checks are skipped for all three
			// editability flags.
			IsDeviceIdEditable = (Secure.CurrentUserHasPermission(UserPermissions.ModifyDeviceSettings) &&
				(passiveApplySettings || devices.All(a => a.COMConnected && a.IsMine())));
			AreAlarmsEditable = (Secure.CurrentUserHasPermission(UserPermissions.ModifyDeviceSettings) && devices.All(a => (passiveApplySettings || (a.COMConnected && a.IsMine())) && (a is MiWiDevice || (!a.IsArmed && !a.IsRunning && !a.IsRealtimeReading))));

			IsEditable = (Secure.CurrentUserHasPermission(UserPermissions.ModifyDeviceSettings)) && devices.All((a) => (passiveApplySettings || (a.COMConnected && a.IsMine())) && !a.IsArmed && !a.IsRunning && !a.IsRealtimeReading);

			CanCalibrate = Secure.CurrentUserHasPermission(UserPermissions.CalibrateDevice);
			IsConnected = devices.All(a => a.COMConnected);
			DisplayCalibrationDue = IsConnected && Properties.Settings.Default.CalIntervalEnabled;
			Templates = new ObservableCollection<DevTemplate>();

			TriggerChannel = cloneDevice.Channels.FirstOrDefault(a => a.HasTrigger);
			
			InitializeComponent();

			//advanced view.
			if (!MultipleDevices && Helpers.IsTechSupportModeEnabled)
				tiDiagnostics.Visibility = Visibility.Visible;

			// Passive mode hides Apply. With several devices it also disables the ID box.
			if (passiveApplySettings)
			{
				//Hide
				btnApply.Visibility = Visibility.Collapsed;
				//Disable
				if (currentDevices.Length > 1)
					txtID.IsEnabled = false;
			}

			this.manageEngineeringUnitsCommand = new RelayCommand(ManageEngineeringUnits);
			// Bindings read and write the clone, so edits reach currentDevices only when a write
			// copies them over.
			this.DataContext = this.cloneDevice;
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Called when the Forms has finished loading.
		/// </summary>
		private void dlg_Initialized(object sender, EventArgs e)
		{
			// Templates load for every device. Slider ranges and the trigger-mode radios are set
			// up only when the clone has a trigger; any stored mode other than TwoPoint selects
			// window mode.
			LoadTemplates();

			if (cloneDevice.Features.TriggerFeatures.HasTrigger)
			{
				InitializeSliderRanges();

				if (cloneDevice.TriggerSettings.Status.TriggerMode == TriggerMode.TwoPoint)
					rbTwoPointMode.IsChecked = true;
				else
					rbWindowMode.IsChecked = true;
			}

			// The unit list must exist before HasChangedFromReference, ApplySettings or
			// AssignEngineeringUnitToClone read SingleChannelUnit.
			if (cloneDevice.Features.HasEngineeringUnits)
				LoadEngineeringUnits();
		}

		private void dlg_ContentRendered(object sender, EventArgs e)
		{
			// The warning appears only for a mixed selection. If every device is running, or none
			// is, nothing is shown here.
			int numRunning = currentDevices.Count(a => a.IsRunning);

			if (numRunning > 0)
			{
				if (numRunning < currentDevices.Length)
					MessageBox.Show(Properties.Resources.OneOrMoreRunningCannotChangeProperties, Properties.Resources.CannotChangeProperties, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}

		#endregion

		#region Private Methods

		private void LoadTemplates()
		{
			Templates.Clear();
			DevTemplate[] templates = DeviceTemplate.GetTemplates(this.cloneDevice);
			// A null result from GetTemplates leaves the list empty.
			if (templates != null)
			{
				foreach (DevTemplate template in templates)
					this.Templates.Add(template);
			}
		}

		/// <summary>
		/// Initializes the slider ranges.
		/// </summary>
		private void InitializeSliderRanges()
		{
			// Only the Standard trigger type gets computed ranges. That path casts the clone to
			// PRTrans1000 and uses its first channel.
			if (cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				Channel triggerChannel = ((PRTrans1000)this.cloneDevice).Channels[0];
				Unit preferenceUnit = UnitConverter.GetPreferenceUnit(triggerChannel, false, false);

				// clampDelta is a fixed fraction of the sensor maximum. With a maximum of 512 it
				// is 5, so before rounding the slider range runs from the minimum minus 10 to the
				// maximum plus 10.
				double step = 0.009765625;
				double clampDelta = step * triggerChannel.SensorRange.Maximum;

				double newVal = triggerChannel.SensorRange.Minimum - 2 * clampDelta;
				double maxVal = triggerChannel.SensorRange.Maximum + 2 * clampDelta;

				// Both ends are rounded the way the device stores trigger values, then converted
				// from the sensor unit to the preferred display unit. The three sliders therefore
				// share identical limits.
				newVal = ((PRTrans1000)this.cloneDevice).RoundTriggerSetting(newVal);
				maxVal = ((PRTrans1000)this.cloneDevice).RoundTriggerSetting(maxVal);
				this.slTrigger.Minimum = this.slTriggerTPStart.Minimum = this.slTriggerTPStop.Minimum = triggerChannel.SensorUnit.Convert(newVal, preferenceUnit);
				this.slTrigger.Maximum = this.slTriggerTPStart.Maximum = this.slTriggerTPStop.Maximum = triggerChannel.SensorUnit.Convert(maxVal, preferenceUnit);

				// Ignoring rounding, a range of 0 to 512 spans -10 to 522, which is 532. tickCount
				// is (int)(532/5) = 106, so ticks are 532/106, about 5.02 sensor units, before
				// conversion. The two-point handlers use this spacing as the minimum gap between
				// setpoints.
				int tickCount = (int)((maxVal - newVal) / clampDelta);
				this.slTrigger.TickFrequency = this.slTriggerTPStart.TickFrequency = this.slTriggerTPStop.TickFrequency = triggerChannel.SensorUnit.Convert((maxVal - newVal) / tickCount, preferenceUnit);
			}
		}

		/// <summary>
		/// Loads the engineering units.
		/// </summary>
		private void LoadEngineeringUnits()
		{
			// Rebuilt from the clone each time. A pick made on the tab but not yet assigned to the
			// clone is replaced by the channel's stored unit.
			channelUnits.Clear();

			foreach (Channel channel in this.cloneDevice.Channels.Where(a => a.HasEngineeringUnits))
			{
				// Index 0 always points at the default placeholder string, so Index 0 means no
				// engineering unit is chosen.
				ChannelUnitPair pair = new ChannelUnitPair();
				pair.Channel = channel;
				pair.Index = 0;

				pair.Units = new List<object>();
				pair.Units.Add(Properties.Resources.DefaultBrackets);
				// Only saved units whose reference unit type matches the channel's display unit
				// type are offered.
				pair.Units.AddRange(Preferences.EngineeringUnits.Where(a => a.ReferenceUnit.Type == channel.DisplayUnit.Type).Cast<Object>());

				bool found = false;
				EngineeringUnit channelEngUnit = channel.EngineeringUnit;
				// A unit with a blank short description or label is treated as none and leaves
				// Index at 0.
				if (channelEngUnit != null
					&& !String.IsNullOrWhiteSpace(channelEngUnit.ShortDescription)
					&& !String.IsNullOrWhiteSpace(channelEngUnit.Label))
				{
					// The search starts at 1 to skip the placeholder. For Units [Default, A, B]
					// and a channel unit similar to B, Index becomes 2. If nothing matches, the
					// channel's unit is appended as entry 3 and selected.
					for (int i = 1; i < pair.Units.Count; i++)
					{
						if ((pair.Units[i] as EngineeringUnit).IsSimilar(channelEngUnit, false))
						{
							pair.Index = i;
							found = true;
							break;
						}
					}

					if (!found)
					{
						pair.Units.Add(channelEngUnit);
						pair.Index = pair.Units.Count - 1;
					}
				}

				channelUnits.Add(pair);
			}
		}

		/// <summary>
		/// Visually refreshes the contents of the dialog box to display any new information.
		/// </summary>
		private void RefreshDevice()
		{
			// Re-snapshotting makes the current clone the new baseline, so settings just written
			// no longer count as changes.
			referenceDevice = cloneDevice.Clone();
			// Clearing DataContext first forces every binding to re-read. Assigning the same
			// object again would not raise a change.
			this.DataContext = null;
			this.DataContext = cloneDevice;
		}

		/// <summary>
		/// Shows a modal dialog that allows the user to pick a calibration date, then resets the device and writes the date to it.
		/// </summary>
		private void PickAndWriteCalDate()
		{
			CalibrationDateDialog calDateDialog = new CalibrationDateDialog();
			calDateDialog.Owner = this;

			// Nothing happens unless a date is picked and the reset is confirmed.
			if (calDateDialog.ShowDialog() == true)
			{
				if (MessageBox.Show(Properties.Resources.ConfirmResetDeviceWritingCalibrationDate,
					Properties.Resources.ConfirmResetDeviceTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					ProgressDialog progressDialog = new ProgressDialog(Properties.Resources.WritingCalibrationDateEllipsis, true);
					progressDialog.Owner = this;
					progressDialog.IsIndeterminate = true;
					progressDialog.SupportsCancellation = false;

					DateTime date = calDateDialog.SelectedDate;
					// The worker resets the real first device and then writes the date. Success is
					// read from the progress dialog's DialogResult, and a failure message from its
					// Error.
					progressDialog.RunWorkerThreadShowDialog(delegate (Object obj, DoWorkEventArgs args)
					{
						currentDevices[0].Reset();
						currentDevices[0].WriteCalibration(date);
					});

					if (progressDialog.DialogResult == true)
					{
						Secure.WriteToAuditTrail(String.Format(AuditTrailRes.WroteCalibrationDateToDeviceFormat, date.ToString(Helpers.GetShortDateFormat()), cloneDevice.SerialNumber, cloneDevice.ID));
						// The clone is rebuilt from the device so the new date shows, and
						// RefreshDevice makes it the baseline.
						cloneDevice = currentDevices[0].Clone();
						RefreshDevice();
					}
					else
					{
						MessageBox.Show(String.Format(Properties.Resources.UnableToWriteCalibrationDateColonFormat, progressDialog.Error.Message), Properties.Resources.UnableToWriteCalibrationDate);
					}
				}
			}
		}

		private void btnCalibrate_Click(object sender, RoutedEventArgs e)
		{
			// Checks run in order: feature, permission, then the device password. Any failing step
			// ends the click.
			if (!cloneDevice.Features.RequiresCalibration)
			{
				MessageBox.Show(Properties.Resources.CalibrationNotRequired);
				return;
			}

			if (!Secure.CurrentUserHasPermission(UserPermissions.CalibrateDevice))
			{
				MessageBox.Show(SecurityRes.NoPermissionCalibrate);
				return;
			}

			if (!PromptPassword(currentDevices[0], this))
				return;

			// Advanced mode makes the reset step optional in the wizard.
			bool advanced = (System.Windows.Application.Current.MainWindow as MainWindow).IsAdvancedModeEnabled;

			// Holding exactly Alt and Shift skips the wizard and only writes a calibration date.
			if (Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Shift))
			{
				this.PickAndWriteCalDate();
			}
			else
			{
				CalibrationWizard wizard = new CalibrationWizard(currentDevices[0]) { IsResetOptional = advanced, Owner = this };
				wizard.ShowDialog();
				// On success the clone is rebuilt from the calibrated device, which drops any
				// unapplied edits made in the dialog.
				if (wizard.DialogResult.Value)
				{
					Secure.WriteToAuditTrail(String.Format(AuditTrailRes.CalibratedDeviceFormat, cloneDevice.SerialNumber, cloneDevice.ID));
					cloneDevice = currentDevices[0].Clone();
					RefreshDevice();
				}
			}
		}

		private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
		{
			// Saves whatever object is bound, which after a template switch is the template-based
			// clone.
			Device device = this.DataContext as Device;
			if (device == null)
				return;

			// With an existing template selected, it is saved again under its own name, and its
			// cached Device is set to the bound object.
			if (cbTemplates.SelectedItem is DevTemplate)
			{
				DevTemplate template = ((DevTemplate)cbTemplates.SelectedItem);
				DeviceTemplate.SaveTemplate(device, template.Name);
				template.Device = device;
				cbTemplates.SelectedItem = template;
			}
			else
			{
				string name = String.Empty;
				bool valid = false;

				// Loops until the name is non-blank and has no invalid file-name characters.
				// Cancelling the input dialog ends the click without saving.
				while (!valid)
				{
					InputDialog dlg = new InputDialog(Properties.Resources.SpecifyANameForYourTemplateColon, Properties.Resources.TemplateName);
					dlg.Owner = this;
					if (!dlg.ShowDialog().Value)
						return;

					name = dlg.Input;
					valid = !String.IsNullOrWhiteSpace(name) && !Path.GetInvalidFileNameChars().Any(a => name.Contains(a));

					if (!valid)
						MessageBox.Show(Properties.Resources.PleaseEnterAValidFileName);
				}

				// A clone of the device is saved. The list is then reloaded and the new entry
				// selected by matching name.
				DeviceTemplate.SaveTemplate(device.Clone(), name);
				LoadTemplates();
				cbTemplates.SelectedItem = Templates.Where((a) => { return a.Name == name; }).FirstOrDefault();
			}
		}

		private void cbTemplates_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Ignores selections that are not templates, such as a cleared selection.
			if (!(cbTemplates.SelectedItem is DevTemplate))
				return;

			// Before the switch, the template's device takes this logger's ID, calibration date,
			// serial number, start date, address, reading rate, stop date, wrap choice and launch
			// time zone. Only the template's other settings change what is shown.
			Device selectedDevice = ((DevTemplate)cbTemplates.SelectedItem).Device;
			selectedDevice.ID = cloneDevice.ID;
			selectedDevice.CalibrationDate = cloneDevice.CalibrationDate;
			selectedDevice.SerialNumber = cloneDevice.SerialNumber;

			// Channel calibrations are copied by index, so the template device must have no more
			// channels than the clone.
			for (int i = 0; i < selectedDevice.Channels.Count; i++)
			{
				selectedDevice.Channels[i].Calibration = cloneDevice.Channels[i].Calibration;
			}

			selectedDevice.StartDate = cloneDevice.StartDate;

			selectedDevice.SetAddress(cloneDevice.Address);

			selectedDevice.ReadingRate = cloneDevice.ReadingRate;

			if (selectedDevice.Features.HasStopDate)
				selectedDevice.StopDate = cloneDevice.StopDate;

			if (selectedDevice.Features.HasWraparound)
				selectedDevice.IsWrapEnabled = cloneDevice.IsWrapEnabled;

			((LaunchDateTimeZoneConfigParameter)selectedDevice.ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone =
				((LaunchDateTimeZoneConfigParameter)cloneDevice.ConfigParameters[ConfigTypes.LaunchDateTimeZone]).TimeZone;

			// referenceDevice is not re-snapshotted here, so every difference the template brings
			// counts as a change for Apply and OK. The new clone keeps later edits off the
			// template's device object.
			this.DataContext = null;
			this.DataContext = this.cloneDevice = selectedDevice.Clone();
		}
		private static bool PromptPassword(Device device, Window owner)
		{
			// Devices without a password pass at once. Otherwise the result is the password
			// dialog's answer, which is false on cancel.
			if (device.IsPasswordSet)
			{

				PasswordDialog passwordDialog = new PasswordDialog(device, true) { Owner = owner };
				passwordDialog.ShowDialog();
				if (!passwordDialog.DialogResult.Value)
					return false;
			}

			return true;
		}

		private void btnPassword_Click(object sender, RoutedEventArgs e)
		{
			// Captured before the dialog so the audit entry can say whether a password was set or
			// changed.
			bool wasPasswordSet = currentDevices[0].IsPasswordSet;

			PasswordDialog passwordDialog = new PasswordDialog(currentDevices[0], false) { Owner = this };

			passwordDialog.ShowDialog();
			if (!passwordDialog.DialogResult.Value)
				return;
			MessageBox.Show(Properties.Resources.PasswordSuccessfullyWritten);

			// The clone's password is replaced with a copy of the real device's parameter, keeping
			// the two in step.
			cloneDevice.Password = ((ConfigurationParameter)currentDevices[0].Password).Clone() as PasswordConfigParameter;

			string message;
			if (wasPasswordSet)
				message = string.Format(AuditTrailRes.ChangedPasswordOfDeviceFormat, currentDevices[0].SerialNumber, currentDevices[0].ID);
			else
				message = string.Format(AuditTrailRes.SetPasswordForDeviceFormat, currentDevices[0].SerialNumber, currentDevices[0].ID);

			Secure.WriteToAuditTrail(message);
		}

		private void btnClearPassword_Click(object sender, RoutedEventArgs e)
		{
			// Checks the clone's password state; with no password set, nothing happens.
			if (!cloneDevice.IsPasswordSet)
			{
				return;
			}
			// Advanced and tech-support modes need only a yes/no confirmation. Otherwise the
			// current password must be entered in the dialog.
			bool clearPassword = Helpers.IsAdvancedModeEnabled || Helpers.IsTechSupportModeEnabled;

			if (!clearPassword)
			{
				PasswordDialog passwordDialog = new PasswordDialog(currentDevices[0], true) { Owner = this };
				passwordDialog.ShowDialog();
				clearPassword = passwordDialog.DialogResult.Value;
			}
			else
			{
				clearPassword = MessageBox.Show(Properties.Resources.ConfirmClearPasswordMessage, Properties.Resources.ConfirmClearPasswordTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
			}

			if (clearPassword)
			{
				ProgressDialog progressDialog = new ProgressDialog(Properties.Resources.ClearingPasswordEllipsis, true);
				progressDialog.Owner = this;
				progressDialog.IsIndeterminate = true;
				progressDialog.SupportsCancellation = false;

				// The clear runs on the progress worker against the real first device. On success
				// the clone takes the device's updated password parameter and an audit entry is
				// written.
				progressDialog.RunWorkerThreadShowDialog(delegate (Object obj, DoWorkEventArgs args)
				{
					currentDevices[0].ClearPassword();
				});

				if (progressDialog.DialogResult.Value == false)
				{
					MessageBox.Show(String.Format(Properties.Resources.UnableToClearPasswordColonFormat, progressDialog.Error.Message), Properties.Resources.UnableToClearPassword, MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else
				{
					MessageBox.Show(Properties.Resources.PasswordCleared);
					cloneDevice.Password = ((ConfigurationParameter)currentDevices[0].Password).Clone() as PasswordConfigParameter;
					Secure.WriteToAuditTrail(String.Format(AuditTrailRes.ClearedPasswordOfDeviceFormat, currentDevices[0].SerialNumber, currentDevices[0].ID));
				}
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// Passive mode or an unchanged clone skips writing. HasChangedFromReference also
			// refreshes the three change flags tested just below.
			if (!_passiveApplySettings && HasChangedFromReference())
			{
				// If any device is disconnected, the user is told nothing was applied, and the
				// dialog still closes with a true result.
				if (!currentDevices.All(a => a.COMConnected))
				{
					MessageBox.Show(Properties.Resources.OneOrMoreDevicesDisconnectedChangesNotApplied, Properties.Resources.UnableToWriteSettings);
				}
				//if ID was saved already dont attempt to write again or it will go back to the old ID
				else if (!_justWroteID || triggerEdgeChanged || engUnitStatusChanged || engUnitChanged ||
					cloneDevice.GetChangedConfigParameters(referenceDevice).Any(a => !(a is DeviceIDConfigParameter) && (a.UpdateOn == UpdateOn.Configuration || a.UpdateOn == UpdateOn.WhileRunning)))
				{
					//If settings failed to apply, don't allow user to dialog to be closed
					if (!ApplySettings(false))
						return;
				}
			}

			// The unit picked on the tab is put on the clone so callers reading Device see it.
			// When the dialog is not editable, the clone keeps its units.
			if (this.IsEditable)
			{
				AssignEngineeringUnitToClone();
			}

			DialogResult = true;
		}

		private void ApplyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// WPF re-queries CanExecute often, so this also keeps the change flags current while
			// the user edits.
			e.CanExecute = IsEditable && HasChangedFromReference();
		}

		private bool HasChangedFromReference()
		{
			if (cloneDevice == null)
				return false;

			// Only parameters marked UpdateOn Configuration or WhileRunning count as changes.
			bool configChanged = cloneDevice.GetChangedConfigParameters(referenceDevice).Any(a => a.UpdateOn == UpdateOn.Configuration || a.UpdateOn == UpdateOn.WhileRunning);

			if (cloneDevice.Features.HasTriggerEdge)
			{
				// A reference that is not the offline wireless type is treated as having a rising
				// edge. The clone is cast to that type, so any device reporting HasTriggerEdge
				// must be one.
				TriggerEdge refTriggerEdge = TriggerEdge.Rising;

				BoardWMiWiDeviceOffline boardW = referenceDevice as BoardWMiWiDeviceOffline;
				if (boardW != null)
				{
					refTriggerEdge = boardW.TriggerEdge;
				}

				triggerEdgeChanged = refTriggerEdge != (cloneDevice as BoardWMiWiDeviceOffline).TriggerEdge;
			}
			else
			{
				triggerEdgeChanged = false;
			}
			if (cloneDevice.Features.HasEngineeringUnits)
			{
				// Only the first engineering-unit channel is compared, against the unit selected
				// in SingleChannelUnit. If the reference has no such channel, both unit flags keep
				// their previous values.
				Channel referenceChannel = referenceDevice.Channels.FirstOrDefault(a => a.HasEngineeringUnits);

				if (referenceChannel != null)
				{
					engUnitStatusChanged = cloneDevice.EngineeringUnitStatus.Enabled != referenceDevice.EngineeringUnitStatus.Enabled;

					// When the placeholder is selected, the choice is compared to a blank unit
					// with gain 1 and offset 0. Choosing Default therefore counts as a change only
					// if the reference channel held a real unit.
					EngineeringUnit engUnit = SingleChannelUnit.Units[SingleChannelUnit.Index] as EngineeringUnit;
					if (engUnit != null)
					{
						engUnitChanged = !engUnit.IsSimilar(referenceChannel.EngineeringUnit, true);
					}
					else
					{
						EngineeringUnit emptyEngUnit = new EngineeringUnit(referenceChannel.DisplayUnit.Base) { Description = String.Empty, Label = String.Empty, Gain = 1, Offset = 0 };
						engUnitChanged = !referenceChannel.EngineeringUnit.Equals(emptyEngUnit);
					}
				}
			}
			else
			{
				engUnitStatusChanged = false;
				engUnitChanged = false;
			}
			return configChanged || triggerEdgeChanged || engUnitStatusChanged || engUnitChanged;
		}

		private bool RequiresResetBeforeConfig()
		{
			// Finds the real device equal to the clone. If none is found a reset is assumed
			// necessary; otherwise that device decides from the clone's settings.
			Device referenceDevice = currentDevices.FirstOrDefault(d => d.Equals(cloneDevice));
			return (referenceDevice == null || referenceDevice.RequiresResetBeforeWriteSettings(cloneDevice));
		}

		private void ApplyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The result is ignored. The dialog stays open unless the asynchronous wireless path
			// wrote a radio-channel change, in which case it closes.
			ApplySettings(true);
			if (_wroteBoardWChannel)
			{
				_wroteBoardWChannel = false;
				DialogResult = true; //close dialog box
			}
		}

		private void FinalizeClone()
		{
			if (cloneDevice.Features.TriggerFeatures.HasTrigger)
			{
				// A visible mode group means window and two-point modes are offered; when it is
				// hidden, the device uses simple mode.
				if (gbTriggerMode.Visibility == Visibility.Visible)
				{
					if (rbTwoPointMode.IsChecked.Value)
						cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.TwoPoint;
					else
						cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.Window;
				}
				else
					cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.Simple;

				// In window or simple mode with fill-on-first-trigger set, the sample count
				// becomes the device's maximum reading count.
				if (cloneDevice.TriggerSettings.Status.TriggerMode == TriggerMode.Window || cloneDevice.TriggerSettings.Status.TriggerMode == TriggerMode.Simple)
					if (cloneDevice.TriggerSettings.Status.FillMemoryOnFirstTrigger)
						cloneDevice.TriggerSettings.Samples = (int)cloneDevice.MaxReadings;

				// Shock triggers are symmetric: a High of 5 on an axis sets its Low to -5.
				if (VelleNix.Extensions.IsShock(cloneDevice.Features.TriggerFeatures.TriggerType))
				{
					cloneDevice.TriggerSettings.XAxis.Low = -cloneDevice.TriggerSettings.XAxis.High;
					cloneDevice.TriggerSettings.YAxis.Low = -cloneDevice.TriggerSettings.YAxis.High;
					cloneDevice.TriggerSettings.ZAxis.Low = -cloneDevice.TriggerSettings.ZAxis.High;
				}
			}
		}

		private bool ApplySettings(bool waitForCompletion)
		{
			// Resets the ID flag so that only a run of the ID-only path leaves it set.
			changes.Clear();
			_justWroteID = false;

			string message = string.Empty;
			// Every device must be connected; if even one is not, no device is written.
			List<Device> notConnectedDevices = new List<Device>(currentDevices.Where((a) =>
			{
				return !a.COMConnected;
			}));

			if (notConnectedDevices.Count > 0)
			{
				if (!MultipleDevices)
				{
					message = Properties.Resources.DeviceDisconnected;
				}
				else
				{
					message = Properties.Resources.MultipleDevicesDisconnectedFormta;
					string connectedDeviceList = string.Empty;

					foreach (Device dev in notConnectedDevices)
					{
						// Each missing device adds one line with its ID and serial number to the
						// formatted message.
						connectedDeviceList += String.Format(
							"logger {0} s/n {1}\n",
							dev.ID,
							dev.SerialNumber);
					}

					message = String.Format(message, connectedDeviceList);
				}

				MessageBox.Show(message, Properties.Resources.UnableToWriteSettings);
				return false;
			}

			if (cloneDevice.Features.HasEngineeringUnits)
			{
				// With engineering units enabled, the placeholder selection is rejected because a
				// real unit must be chosen.
				if ((cloneDevice.EngineeringUnitStatus.Enabled) && (!((SingleChannelUnit.Units[SingleChannelUnit.Index] as EngineeringUnit) != null)))
				{
					MessageBox.Show(Properties.Resources.EngineeringUnitMustBeSelectedMessage, Properties.Resources.EngineeringUnitMustBeSelectedTitle);
					return false;
				}
			}

			// Every device with a password is prompted in turn, and the first cancel stops the
			// whole apply.
			if (currentDevices.Any(d => !PromptPassword(d, this)))
				return false;

			// This diff is taken before FinalizeClone, so the trigger-mode and shock adjustments
			// made there are not in it. CopyClonedSettingsToDevice recomputes its own diff
			// afterwards.
			ReadOnlyCollection<ConfigurationParameter> changedParams = cloneDevice.GetChangedConfigParameters(referenceDevice);

			//If only change is ID, write that on all connected WiFi devices and return
			if (changedParams.Count == 1 && changedParams[0] is DeviceIDConfigParameter && currentDevices.OfType<MiWiDevice>().Any(d => d.Equals(this.cloneDevice)))
			{
				// The new ID comes from the text box. Each MiWiDevice in the selection gets it,
				// with its own audit entry.
				string newID = txtID.Text;
				string oldID = String.Empty;
				foreach (MiWiDevice dev in currentDevices.OfType<MiWiDevice>())
				{
					oldID = dev.ID;
					dev.UpdateDeviceID(newID);
					Secure.WriteToAuditTrail(String.Format(AuditTrailRes.ChangedDeviceIDFormat, oldID, newID, dev.SerialNumber));
				}
				RefreshDevice();
				_justWroteID = true;
				return true;
			}

			if (cloneDevice.Features.HasToggleableChannels)
			{
				// Devices with switchable channels need at least one channel enabled.
				if (!cloneDevice.Channels.Any(a => a.Enabled))
				{
					MessageBox.Show(Properties.Resources.OneChannelMustBeEnabled, Properties.Resources.NoChannelsEnabled);
					return false;
				}
			}

			// Stored for WriteSettings, which resets a device only after this confirmation and
			// only if that device needs it.
			_resetBeforeWrite = RequiresResetBeforeConfig();
			if (_resetBeforeWrite)
			{
				message = Properties.Resources.ConfirmResetDevicesApplyChanges;
				string title = Properties.Resources.ConfirmResetSelectedDevicesTitle;
				if (MessageBox.Show(message, title, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
					return false;
			}

			// Puts the radio-chosen trigger mode and the derived trigger values on the clone just
			// before it is copied to the devices.
			FinalizeClone();

			// Wireless-family devices skip the progress dialog when OK calls this or when the
			// radio channel changes. Each is written with WriteSettingsAsync, and the method
			// returns true without waiting.
			if (cloneDevice is BoardWMiWiDeviceOffline && changedParams != null && currentDevices.All(d => d is BoardWMiWiDevice))
			{
				var param = changedParams.OfType<MiWiBoardWWirelessStatusConfigParameter>().FirstOrDefault();
				// The channel counts as changed when the new wireless status differs in channel
				// from that of any selected device.
				bool wroteBoardWChannel = param != null && currentDevices.OfType<BoardWMiWiDevice>().Any((a) => a.WirelessStatus is MiWiBoardWWirelessStatusConfigParameter && ((MiWiBoardWWirelessStatusConfigParameter)a.WirelessStatus).Channel != param.Channel);
				if (!waitForCompletion || wroteBoardWChannel)
				{
					foreach (BoardWMiWiDevice realDevice in currentDevices)
					{
						// A busy device is written only if some change takes effect immediately,
						// with UpdateOn.WhileRunning.
						if (realDevice.IsRunning || realDevice.IsArmed || realDevice.IsRealtimeReading || realDevice.IsBusy)
							if (!cloneDevice.GetChangedConfigParameters(referenceDevice).Any((a) => { return a.UpdateOn == UpdateOn.WhileRunning; }))
								continue;
						// Each device receives its own clone with the changes overlaid, keeping
						// its ID and other settings.
						Device writeDevice = CopyClonedSettingsToDevice(cloneDevice, referenceDevice, realDevice, triggerEdgeChanged, engUnitStatusChanged, engUnitChanged);

						realDevice.WriteSettingsAsync(writeDevice);
						Secure.WriteToAuditTrail(String.Format(AuditTrailRes.ModifiedSettingsOnDeviceFormat, realDevice.SerialNumber, realDevice.ID));
						// Cloud-enabled loggers have their info pushed on a background task that
						// is not awaited.
						if (realDevice.IsCloudEnabled())
						{
							Task.Factory.StartNew(() =>
							{
								DebugOut.WriteLine(LORRIRIA.Cloud.Debugging.ModuleNames.Cloud_Info, "DevicePropertiesDialog - Attempting Device Info Update", realDevice.SerialNumber);
								CloudManager.Manager.UpdateLoggerInfo(realDevice, false, true);
							});
						}
					}
					_wroteBoardWChannel = wroteBoardWChannel;
					return true;
				}
				
			}

			// Other devices, and Apply on the wireless family without a channel change, go through
			// WriteSettings on a progress worker, followed by a refresh on success.
			ProgressDialog progressDialog = new ProgressDialog(Properties.Resources.WritingSettingsEllipsis, true);
			progressDialog.Owner = this;
			progressDialog.IsIndeterminate = true;
			progressDialog.SupportsCancellation = false;
			progressDialog.RunWorkerThreadShowDialog(this.WriteSettings);

			if (progressDialog.DialogResult.Value == false)
			{
				MessageBox.Show(String.Format(Properties.Resources.UnableToWriteSettingsColonFormat, progressDialog.Error.Message), Properties.Resources.UnableToWriteSettings);
			}
			else
			{
				RefreshDevice();
				return true;
			}

			return false;
		}

		private void WriteSettings(Object sender, DoWorkEventArgs e)
		{
			// Runs on the progress dialog's worker. It first puts the selected unit on the clone
			// so the overlay can carry it.
			AssignEngineeringUnitToClone();

			Task task = Task.Factory.StartNew(() =>
			{

				// Worker and pool threads get the app's localisation culture, so resource messages
				// raised during writes use the user's language.
				System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
				ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
				// Devices are written in parallel and every failure is queued, so one logger's
				// error does not stop the others.
				Parallel.ForEach<Device>(this.currentDevices, (a) =>
				{
					System.Threading.Thread.CurrentThread.CurrentUICulture = LocalizeDictionary.Instance.Culture;
					try
					{
						if (a.IsRunning || a.IsArmed || a.IsRealtimeReading || a.IsBusy)
							if (!cloneDevice.GetChangedConfigParameters(referenceDevice).Any((o) => { return o.UpdateOn == UpdateOn.WhileRunning; }))
								return;
						// A busy device is skipped unless some change has UpdateOn.WhileRunning,
						// the same rule as the asynchronous path.
						Device writeDevice = CopyClonedSettingsToDevice(cloneDevice, referenceDevice, a, triggerEdgeChanged, engUnitStatusChanged, engUnitChanged);

						// The reset the user chose comes first; a logger that cannot be emptied fails here with its error.
						if (_resetBeforeWrite && a.RequiresResetBeforeWriteSettings(writeDevice))
							a.Reset();
						a.WriteSettings(writeDevice);
						Secure.WriteToAuditTrail(String.Format(AuditTrailRes.ModifiedSettingsOnDeviceFormat, a.SerialNumber, a.ID));
					}
					catch (Exception ex)
					{
						exceptions.Enqueue(ex);
					}
				});

				// Throwing after the loop reports all failures together.
				if (exceptions.Count > 0) throw new AggregateException(exceptions);
			});

			try
			{
				task.Wait();
			}
			catch (AggregateException ex)
			{
				// With one failed device, GetBaseException on the flattened aggregate yields that
				// device's own exception, so the progress dialog's Error names it. With several
				// failures it stays an aggregate.
				throw ex.Flatten().GetBaseException();
			}
		}

		
		private void AssignEngineeringUnitToClone()
		{
			if (!cloneDevice.Features.HasEngineeringUnits) return;

			// Defaults to a blank unit with gain 1 and offset 0, used when the placeholder is
			// selected.
			EngineeringUnit emptyEngUnit = new EngineeringUnit(false) { Description = string.Empty, Label = string.Empty, Gain = 1, Offset = 0 };

			object engUnitItem = SingleChannelUnit.Units[SingleChannelUnit.Index];
			if (engUnitItem is EngineeringUnit)
				emptyEngUnit = engUnitItem as EngineeringUnit;

			// The same unit object goes on every engineering-unit channel, although only the first
			// pair's selection is read.
			foreach (var channel in cloneDevice.Channels.Where(a => a.HasEngineeringUnits))
				channel.EngineeringUnit = emptyEngUnit;
		}

		/// <summary>
		/// Builds the object written to one device: a clone of that device with only the changed
		/// parameters overlaid by type, so its own ID and other untouched settings survive. The
		/// starts (<paramref name="start"/>) build each device's settings with it too, with the
		/// parameters written at start.
		/// </summary>
		internal static Device CopyClonedSettingsToDevice(Device cloneDevice, Device referenceDevice, Device device, bool triggerEdgeChanged = false, bool engUnitStatusChanged = false, bool engUnitChanged = false, bool start = false)
		{
			// Without start, only Configuration and WhileRunning parameters carry over; start adds
			// the Start parameters.
			var changedParams = cloneDevice.GetChangedConfigParameters(referenceDevice).Where(a => a.UpdateOn == UpdateOn.Configuration || a.UpdateOn == UpdateOn.WhileRunning || (start && a.UpdateOn == UpdateOn.Start));

			// Working on a clone leaves the passed device untouched until the caller writes the
			// result.
			Device devReal = device.Clone();

			foreach (var param in changedParams)
			{
				// Each changed parameter is matched by exact runtime type against the device's
				// parameters of the same update classes.
				var paramReal = devReal.ConfigParameters.Where(
					a => a != null && (a.UpdateOn == UpdateOn.Configuration || a.UpdateOn == UpdateOn.WhileRunning || (start && a.UpdateOn == UpdateOn.Start)) &&
						a.GetType() == param.GetType());

				foreach (var realParam in paramReal)
				{
					// Trigger settings are carried over as the settings object itself. Other
					// parameters are copied through their config bytes and then re-encoded with
					// UpdateBytes.
					if (realParam is TriggerSettingsConfigParameter)
					{
						var triggerParameter = changedParams.FirstOrDefault(a => a is TriggerSettingsConfigParameter);
						if (triggerParameter != null)
						{
							((TriggerSettingsConfigParameter)realParam).Settings = ((TriggerSettingsConfigParameter)triggerParameter).Settings;
						}
					}
					else
					{
						var cloneParam = changedParams.FirstOrDefault(a => a.GetType() == realParam.GetType());
						if (cloneParam != null)
						{
							realParam.Update(cloneParam.ConfigBytes);
							realParam.UpdateBytes();
						}
					}
				}
			}

			devReal.UpdateConfigurationParameters();

			// The wrap choice is a status flag, not a parameter: a changed one is carried too.
			if (cloneDevice.IsWrapEnabled != referenceDevice.IsWrapEnabled)
				devReal.IsWrapEnabled = cloneDevice.IsWrapEnabled;

			if (devReal.Features.AlarmFeatures.HasAlarm)
			{
				// Alarm settings are copied for every channel by index whether or not they
				// changed, so the clone must have at least as many channels as the device.
				for (int i = 0; i < devReal.Channels.Count; i++)
					devReal.Channels[i].AlarmSettingsConfigParameter = cloneDevice.Channels[i].AlarmSettingsConfigParameter;
			}

			// These three flags come from the dialog's HasChangedFromReference and default to
			// false for other callers.
			if (triggerEdgeChanged)
			{
				(devReal as BoardWMiWiDeviceOffline).TriggerEdge = (cloneDevice as BoardWMiWiDeviceOffline).TriggerEdge;
			}

			if (engUnitStatusChanged)
			{
				devReal.EngineeringUnitStatus.Enabled = cloneDevice.EngineeringUnitStatus.Enabled;
			}
			if (engUnitChanged)
			{
				// Only the first engineering-unit channel on each side is copied.
				Channel realChannel = devReal.Channels.FirstOrDefault(a => a.HasEngineeringUnits);
				Channel cloneChannel = cloneDevice.Channels.FirstOrDefault(a => a.HasEngineeringUnits);

				if (realChannel != null && cloneChannel != null)
				{
					realChannel.EngineeringUnit = cloneChannel.EngineeringUnit;
				}
			}

			return devReal;
		}
		private void ManageEngineeringUnits(object a)
		{
			// Opens modally. The unit list is rebuilt after it closes, which resets the tab's
			// selection to the clone's stored units.
			Window editUnitsDialog = new EngineeringUnitsDialog();
			editUnitsDialog.Owner = this;
			editUnitsDialog.ShowDialog();
			LoadEngineeringUnits(); //to update the units on the engineering units tab.
		}

		private void cbCustomName_Unchecked(object sender, RoutedEventArgs e)
		{
			Channel cloneChannel = (sender as FrameworkElement).DataContext as Channel;
			if (cloneChannel == null)
				return;

			// Unchecking leaves the channel on the clone with an empty name.
			cloneChannel.Name = String.Empty;
		}

		private void cbCustomName_Checked(object sender, RoutedEventArgs e)
		{
			Channel cloneChannel = (sender as FrameworkElement).DataContext as Channel;
			if (cloneChannel == null)
				return;

			// Channels are paired with the reference by index. Re-checking restores the name the
			// channel had at the last snapshot, if it had one.
			int index = cloneDevice.Channels.IndexOf(cloneChannel);
			if (index < 0)
				return;

			Channel referenceChannel = referenceDevice.Channels[index];
			if (String.IsNullOrEmpty(referenceChannel.Name))
				return;

			cloneChannel.Name = referenceChannel.Name;
		}
		#endregion

		private void triggerValue_SourceUpdated(object sender, DataTransferEventArgs e)
		{
			if (cloneDevice.Features.TriggerFeatures.HasTrigger && cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				// Skipped while a slider handler is clamping; those handlers call
				// UpdateTriggerSettings themselves for this trigger type.
				if (!validatingTrigger)
					cloneDevice.UpdateTriggerSettings(rbTwoPointMode.IsChecked == true ? TriggerMode.TwoPoint : TriggerMode.Window);
			}
		}

		/// <summary>
		/// Handles the UpperValueChanged event of the slTriggerTPStart control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void slTriggerTPStart_UpperValueChanged(object sender, RoutedEventArgs e)
		{
			// Ignored until the window is loaded, laid out and visible, so values pushed during
			// the first binding pass are not clamped.
			if (!this.IsLoaded || !this.IsArrangeValid || !this.IsMeasureValid || !this.IsVisible) return;
			if (!this.cloneDevice.Features.TriggerFeatures.HasTrigger || !this.cloneDevice.TriggerSettings.Status.IsHighTriggerEnabled ||
			    this.validatingTrigger)
				return;

			// Set before any setpoint is written, so any slider handler entered while this one
			// runs returns at once.
			this.validatingTrigger = true;
			// The slider's tick spacing is the minimum gap kept between neighbouring setpoints.
			var tick = this.slTriggerTPStart.TickFrequency;
			TriggerSettings ts = this.cloneDevice.TriggerSettings;
			double minValue = this.TriggerChannel.SensorRange.Minimum,
			       maxValue = this.TriggerChannel.SensorRange.Maximum;

			// All four values are trimmed with RemoveExtraDigits against the tick before clamping.
			double startHigh = ts.StartSetpoint.High.RemoveExtraDigits(tick), startLow = ts.StartSetpoint.Low.RemoveExtraDigits(tick), stopHigh = ts.StopSetpoint.High.RemoveExtraDigits(tick), stopLow = ts.StopSetpoint.Low.RemoveExtraDigits(tick);
			double upperMax, lowerMin = minValue;

			//start high never
			upperMax = Math.Max(startHigh - tick, minValue);
			// Start high is the moved value and is kept. Working down from it, stop high, stop low
			// and start low are each pushed at least a tick under the one above, never below the
			// sensor minimum.
			stopHigh = Math.Min(stopHigh, upperMax);

			//stop high never
			upperMax = Math.Max(stopHigh - tick, minValue);

			if (ts.Status.IsLowTriggerEnabled)
			{
				stopLow = Math.Min(stopLow, upperMax);
				upperMax = Math.Max(stopLow - tick, minValue);

				startLow = Math.Min(startLow, upperMax);
				startLow = Math.Max(startLow, minValue);
				lowerMin = Math.Min(startLow + tick, maxValue);
				stopLow = Math.Max(stopLow, lowerMin);
				lowerMin = Math.Min(stopLow + tick, maxValue);
			}

			// Working back up, each value is pushed at least a tick above the one below, and start
			// high is capped at the maximum. With range 0 to 100 and tick 5, moving start high to
			// 50 with stop high 60, stop low 30 and start low 20 gives 20, 30, 45, 50.
			upperMax = maxValue;
			stopHigh = Math.Max(stopHigh, lowerMin);
			lowerMin = Math.Min(stopHigh + tick, maxValue);

			startHigh = Math.Max(startHigh, lowerMin);
			startHigh = Math.Min(startHigh, upperMax);

			// For the Standard type, the four values are rounded to what the device stores, and
			// UpdateTriggerSettings runs before they are written back below.
			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				var t = (PRTrans1000)this.cloneDevice;
				startHigh = t.RoundTriggerSetting(startHigh);

				startLow = t.RoundTriggerSetting(startLow);

				stopHigh = t.RoundTriggerSetting(stopHigh);

				stopLow = t.RoundTriggerSetting(stopLow);

				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked.Value ? TriggerMode.TwoPoint : TriggerMode.Window);
			}

			// Low setpoints are stored only when the low trigger is enabled; the high pair is
			// stored on every pass that reaches here.
			ts.StartSetpoint.High = startHigh.RemoveExtraDigits(tick);
			ts.StopSetpoint.High = stopHigh.RemoveExtraDigits(tick);

			if (ts.Status.IsLowTriggerEnabled)
			{
				ts.StartSetpoint.Low = startLow.RemoveExtraDigits(tick);
				ts.StopSetpoint.Low = stopLow.RemoveExtraDigits(tick);
			}

			this.validatingTrigger = false;
		}

		/// <summary>
		/// Handles the UpperValueChanged event of the slTriggerTPStop control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void slTriggerTPStop_UpperValueChanged(object sender, RoutedEventArgs e)
		{
			if (!this.IsLoaded || !this.IsArrangeValid || !this.IsMeasureValid || !this.IsVisible) return;
			if (!this.cloneDevice.Features.TriggerFeatures.HasTrigger || !this.cloneDevice.TriggerSettings.Status.IsHighTriggerEnabled ||
				this.validatingTrigger)
				return;

			this.validatingTrigger = true;
			// Uses the start slider's tick, which InitializeSliderRanges sets equal to the stop
			// slider's.
			var tick = this.slTriggerTPStart.TickFrequency;
			TriggerSettings ts = this.cloneDevice.TriggerSettings;
			double minValue = this.TriggerChannel.SensorRange.Minimum,
			       maxValue = this.TriggerChannel.SensorRange.Maximum;

			double startHigh = ts.StartSetpoint.High.RemoveExtraDigits(tick), startLow = ts.StartSetpoint.Low.RemoveExtraDigits(tick), stopHigh = ts.StopSetpoint.High.RemoveExtraDigits(tick), stopLow = ts.StopSetpoint.Low.RemoveExtraDigits(tick);
			double upperMax, lowerMin;

			//stop high never
			lowerMin = Math.Max(stopHigh - tick, minValue);

			// Stop high is the moved value. Below it, stop low and then start low are pushed down
			// by at least a tick.
			if (ts.Status.IsLowTriggerEnabled)
			{
				stopLow = Math.Min(stopLow, lowerMin);
				lowerMin = Math.Max(stopLow - tick, minValue);

				startLow = Math.Min(startLow, lowerMin);
			}

			//start high never
			upperMax = Math.Min(stopHigh + tick, maxValue);

			// Start high is pushed at least a tick above stop high and then capped at the sensor
			// maximum.
			startHigh = Math.Max(startHigh, upperMax);
			upperMax = Math.Min(startHigh + tick, maxValue);

			lowerMin = maxValue;
			startHigh = Math.Min(startHigh, lowerMin);
			lowerMin = Math.Max(startHigh - tick, minValue);

			// From the bottom, the low pair is lifted upward from the sensor minimum, each a tick
			// above the one before.
			upperMax = minValue;
			if (ts.Status.IsLowTriggerEnabled)
			{
				startLow = Math.Max(startLow, upperMax);
				upperMax = Math.Min(startLow + tick, maxValue);

				stopLow = Math.Max(stopLow, upperMax);
				upperMax = Math.Min(stopLow + tick, maxValue);
			}

			// Stop high ends between the ceiling from the low side and a tick under start high,
			// restoring start low < stop low < stop high < start high.
			stopHigh = Math.Max(stopHigh, upperMax);
			stopHigh = Math.Min(stopHigh, lowerMin);

			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				var t = (PRTrans1000)this.cloneDevice;
				startHigh = t.RoundTriggerSetting(startHigh);

				startLow = t.RoundTriggerSetting(startLow);

				stopHigh = t.RoundTriggerSetting(stopHigh);

				stopLow = t.RoundTriggerSetting(stopLow);

				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked.Value ? TriggerMode.TwoPoint : TriggerMode.Window);
			}

			ts.StartSetpoint.High = startHigh.RemoveExtraDigits(tick);
			ts.StopSetpoint.High = stopHigh.RemoveExtraDigits(tick);
			if (ts.Status.IsLowTriggerEnabled)
			{
				ts.StartSetpoint.Low = startLow.RemoveExtraDigits(tick);
				ts.StopSetpoint.Low = stopLow.RemoveExtraDigits(tick);
			}

			this.validatingTrigger = false;
		}

		/// <summary>
		/// Handles the LowerValueChanged event of the slTriggerTPStart control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void slTriggerTPStart_LowerValueChanged(object sender, RoutedEventArgs e)
		{
			if (!this.IsLoaded || !this.IsArrangeValid || !this.IsMeasureValid || !this.IsVisible) return;
			if (!this.cloneDevice.Features.TriggerFeatures.HasTrigger || !this.cloneDevice.TriggerSettings.Status.IsLowTriggerEnabled ||
				this.validatingTrigger)
				return;

			this.validatingTrigger = true;
			var tick = this.slTriggerTPStart.TickFrequency;
			TriggerSettings ts = this.cloneDevice.TriggerSettings;
			double minValue = this.TriggerChannel.SensorRange.Minimum,
			       maxValue = this.TriggerChannel.SensorRange.Maximum;

			double startHigh = ts.StartSetpoint.High.RemoveExtraDigits(tick), startLow = ts.StartSetpoint.Low.RemoveExtraDigits(tick), stopHigh = ts.StopSetpoint.High.RemoveExtraDigits(tick), stopLow = ts.StopSetpoint.Low.RemoveExtraDigits(tick);
			double upperMax, lowerMin;

			//start low never
			upperMax = maxValue;
			// Start low is the moved value. Working up from it, stop low is lifted to at least a
			// tick above it.
			lowerMin = Math.Min(startLow + tick, maxValue);

			stopLow = Math.Max(stopLow, lowerMin);
			lowerMin = Math.Min(stopLow + tick, maxValue);

			// With the high trigger on, stop high and start high are lifted above stop low, and
			// start high is capped at the maximum. The walk then comes back down so stop high, and
			// the ceiling for stop low, sit a tick under the value above.
			if (ts.Status.IsHighTriggerEnabled)
			{
				stopHigh = Math.Max(stopHigh, lowerMin);
				lowerMin = Math.Min(stopHigh + tick, maxValue);

				startHigh = Math.Max(startHigh, lowerMin);
				startHigh = Math.Min(startHigh, upperMax);
				upperMax = Math.Max(startHigh - tick, minValue);
				stopHigh = Math.Min(stopHigh, upperMax);
				upperMax = Math.Max(stopHigh - tick, minValue);
			}

			//stop low never
			stopLow = Math.Min(stopLow, upperMax);
			upperMax = Math.Max(stopLow - tick, minValue);

			//start low as low as possible
			lowerMin = minValue;
			// Start low is finally held between the sensor minimum and a tick under stop low. A
			// start low moved near the top of the range is pushed back down here.
			startLow = Math.Max(startLow, lowerMin);
			startLow = Math.Min(startLow, upperMax);

			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				var t = (PRTrans1000)this.cloneDevice;
				startHigh = t.RoundTriggerSetting(startHigh);

				startLow = t.RoundTriggerSetting(startLow);

				stopHigh = t.RoundTriggerSetting(stopHigh);

				stopLow = t.RoundTriggerSetting(stopLow);

				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked.Value ? TriggerMode.TwoPoint : TriggerMode.Window);
			}

			ts.StartSetpoint.Low = startLow.RemoveExtraDigits(tick);
			ts.StopSetpoint.Low = stopLow.RemoveExtraDigits(tick);
			if (ts.Status.IsHighTriggerEnabled)
			{
				ts.StartSetpoint.High = startHigh.RemoveExtraDigits(tick);
				ts.StopSetpoint.High = stopHigh.RemoveExtraDigits(tick);
			}

			this.validatingTrigger = false;
		}

		/// <summary>
		/// Handles the LowerValueChanged event of the slTriggerTPStop control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void slTriggerTPStop_LowerValueChanged(object sender, RoutedEventArgs e)
		{
			if (!this.IsLoaded || !this.IsArrangeValid || !this.IsMeasureValid || !this.IsVisible) return;
			if (!this.cloneDevice.Features.TriggerFeatures.HasTrigger || !this.cloneDevice.TriggerSettings.Status.IsLowTriggerEnabled ||
				this.validatingTrigger)
				return;

			this.validatingTrigger = true;
			var tick = this.slTriggerTPStart.TickFrequency;
			TriggerSettings ts = this.cloneDevice.TriggerSettings;
			double minValue = this.TriggerChannel.SensorRange.Minimum,
			       maxValue = this.TriggerChannel.SensorRange.Maximum;

			double startHigh = ts.StartSetpoint.High.RemoveExtraDigits(tick), startLow = ts.StartSetpoint.Low.RemoveExtraDigits(tick), stopHigh = ts.StopSetpoint.High.RemoveExtraDigits(tick), stopLow = ts.StopSetpoint.Low.RemoveExtraDigits(tick);
			double upperMax, lowerMin;

			//stop low never
			lowerMin = Math.Max(stopLow - tick, minValue);

			// Stop low is the moved value, and start low is pushed at least a tick under it.
			startLow = Math.Min(startLow, lowerMin);
			lowerMin = Math.Max(startLow - tick, minValue);

			upperMax = Math.Min(stopLow + tick, maxValue);

			// Upward from stop low, stop high and then start high are each lifted a tick above the
			// value below when the high trigger is on.
			if (ts.Status.IsHighTriggerEnabled)
			{
				stopHigh = Math.Max(stopHigh, upperMax);
				upperMax = Math.Min(stopHigh + tick, maxValue);

				startHigh = Math.Max(startHigh, upperMax);
				upperMax = Math.Min(startHigh + tick, maxValue);
			}

			//start low never
			lowerMin = maxValue;

			// Coming back down from the sensor maximum, start high and then stop high are capped
			// so each stays a tick under the one above.
			if (ts.Status.IsHighTriggerEnabled)
			{
				startHigh = Math.Min(startHigh, lowerMin);
				lowerMin = Math.Max(startHigh - tick, minValue);

				stopHigh = Math.Min(stopHigh, lowerMin);
				lowerMin = Math.Max(stopHigh - tick, minValue);
			}

			// Start low is held at or above the minimum. Stop low ends between start low plus a
			// tick and the high-side ceiling, or the maximum when high is off.
			startLow = Math.Max(startLow, minValue);
			upperMax = Math.Min(startLow + tick, maxValue);
			stopLow = Math.Max(stopLow, upperMax);
			stopLow = Math.Min(stopLow, lowerMin);

			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
			{
				var t = (PRTrans1000)this.cloneDevice;
				startHigh = t.RoundTriggerSetting(startHigh);

				startLow = t.RoundTriggerSetting(startLow);

				stopHigh = t.RoundTriggerSetting(stopHigh);

				stopLow = t.RoundTriggerSetting(stopLow);

				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked.Value ? TriggerMode.TwoPoint : TriggerMode.Window);
			}

			ts.StartSetpoint.Low = startLow.RemoveExtraDigits(tick);
			ts.StopSetpoint.Low = stopLow.RemoveExtraDigits(tick);
			if (ts.Status.IsHighTriggerEnabled)
			{
				ts.StartSetpoint.High = startHigh.RemoveExtraDigits(tick);
				ts.StopSetpoint.High = stopHigh.RemoveExtraDigits(tick);
			}

			this.validatingTrigger = false;
		}

		private void rbTriggerMode_Unchecked(object sender, RoutedEventArgs e)
		{
			// Sets the clone's mode the same way FinalizeClone does, so the mode follows the
			// radios as soon as one is unchecked.
			if (cloneDevice.Features.TriggerFeatures.HasTrigger)
			{
				if (gbTriggerMode.Visibility == Visibility.Visible)
				{
					if (rbTwoPointMode.IsChecked.Value)
						cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.TwoPoint;
					else
						cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.Window;
				}
				else
					cloneDevice.TriggerSettings.Status.TriggerMode = TriggerMode.Simple;
			}
		}

		private void slTrigger_UpperValueChanged(object sender, RoutedEventArgs e)
		{
			// Unlike the two-point handlers, this recalculates for every trigger type and does no
			// clamping of its own.
			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && !this.validatingTrigger)
			{
				this.validatingTrigger = true;
				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked == true ? TriggerMode.TwoPoint : TriggerMode.Window);
				this.validatingTrigger = false;
			}
		}

		private void slTrigger_LowerValueChanged(object sender, RoutedEventArgs e)
		{
			// Same guarded recalculation for the lower thumb.
			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && !this.validatingTrigger)
			{
				this.validatingTrigger = true;
				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked == true ? TriggerMode.TwoPoint : TriggerMode.Window);
				this.validatingTrigger = false;
			}
		}

		private void slTriggerAxis_UpperValueChanged(object sender, RoutedEventArgs e)
		{

		}

		private void cbToggleTriggerHigh_Click(object sender, RoutedEventArgs e)
		{
			var source = sender as CheckBox;
			if (source == null) return;
			// Turning the high trigger on clamps the setpoints as if start high had moved, so the
			// re-enabled values fit the order.
			if (source.IsChecked.Value)
				this.slTriggerTPStart_UpperValueChanged(this.slTriggerTPStart, new RoutedEventArgs());

			// For the Standard type, turning high off forces low on, so at least one side stays
			// enabled.
			if (!source.IsChecked.Value && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
				this.cloneDevice.TriggerSettings.Status.IsLowTriggerEnabled = true;
		}

		private void cbToggleTriggerLow_Click(object sender, RoutedEventArgs e)
		{
			var source = sender as CheckBox;
			if (source == null) return;
			// Turning the low trigger on clamps the setpoints as if start low had moved.
			if (source.IsChecked.Value)
				this.slTriggerTPStart_LowerValueChanged(this.slTriggerTPStart, new RoutedEventArgs());

			// For the Standard type, turning low off forces high on.
			if (!source.IsChecked.Value && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
				this.cloneDevice.TriggerSettings.Status.IsHighTriggerEnabled = true;
		}

		private void txtSampleCount_LostFocus(object sender, RoutedEventArgs e)
		{
			// A changed sample count is folded into the trigger settings when the box loses focus,
			// for the Standard type only.
			if (this.cloneDevice.Features.TriggerFeatures.HasTrigger && this.cloneDevice.Features.TriggerFeatures.TriggerType == VelleNix.Device.DeviceTriggerType.Standard)
				this.cloneDevice.UpdateTriggerSettings(this.rbTwoPointMode.IsChecked == true ? TriggerMode.TwoPoint : TriggerMode.Window);
		}

		/// <summary>
		/// Handles the Click event of the btnPrint control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			var printDlg = new PrintDialog();

			// Nothing prints if the print dialog is cancelled.
			if (printDlg.ShowDialog().GetValueOrDefault())
			{
				try
				{
					// The imageable area of the chosen printer and ticket becomes the page
					// rectangle, keeping content out of the non-printable margins.
					var pageCapabilities = printDlg.PrintQueue.GetPrintCapabilities(printDlg.PrintTicket).PageImageableArea;
					var printableSize = new Size(pageCapabilities.ExtentWidth, pageCapabilities.ExtentHeight);
					var position = new Point(pageCapabilities.OriginWidth, pageCapabilities.OriginHeight);
					var rect = new Rect(position, printableSize);

					// Each page is titled with its own device's ID, every selected device adds its
					// pages, and the job is named after the first device.
					var generator = new DevicePropertiesDocumentGenerator(rect, (a) => { return string.Format(Properties.Resources.PropertiesTitleFormatSingle, a.ID); });
					foreach (Device logger in this.currentDevices)
						generator.AddPagesFromSource(logger);

					FixedDocument document = generator.GenerateDocument();

					printDlg.PrintDocument(document.DocumentPaginator, string.Format(Properties.Resources.PropertiesTitleFormatSingle, currentDevices.First().ID));
				}
				catch (Exception ex)
				{
					// Any failure while measuring, generating or printing is shown with its inner
					// message instead of escaping the handler.
					MessageBox.Show(Properties.Resources.UnableToPrint + Environment.NewLine + Environment.NewLine + ex.GetInnerMessage(), Properties.Resources.UnableToPrint);
				}
			}
		}
	}
}
