/*
 * Decides when the device and cloud ribbon commands are enabled, based on the device list
 * selection, user permissions, trial state and mode flags, and runs the workflow dialog and the
 * cloud claim and release of loggers. Claim and release first pass CheckAccountConnectivity, mark
 * the chosen devices in _devicesToCloud or _devicesToUncloud, then set each logger to Processing
 * in loggerphaseview on a background task. They call CloudFunctions there and marshal the result
 * back to the dispatcher, where states become Success, TrialExpired or Failed. Failed calls are
 * passed to HandleGenericCloudResult, which may queue a logout when the token is refused.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using PRIRONOR.Cloud.Common;
using MTCommon.Properties;
using ObdaLio;
using ObdaLio.Popups;
using LORRIRIA.Cloud;
using LORRIRIA.CloudTools;
using LORRIRIA.CloudTools.Status;
using LORRIRIA.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using LORRIRIA.Workflows.VMs;
using LORRIRIA.Workflows.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using GroupBox = ObdaLio.GroupBox;
using MemoryStream = System.IO.MemoryStream;
using Task = System.Threading.Tasks.Task;

namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : RibbonWindow
	{
		#region Commands

		private void ResetCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var selected = lstDevices.SelectedItems.Cast<VelleNix.Device>();
			// Count() > 0 is needed because All() is true for an empty selection, which would
			// otherwise enable the command with nothing selected; one device failing any test
			// disables it for the whole selection.
			e.CanExecute = selected.Count() > 0 &&
				Secure.CurrentUserHasPermission(UserPermissions.Resetdevice) &&
				!Secure.IsTrialExpired &&
				selected.All(a => a.IsReady && !a.IsRealtimeReading && a.IsMine());
			e.Handled = true;
		}

		private void PropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var selected = lstDevices.SelectedItems.Cast<VelleNix.Device>().ToList();

			// A device with no Stream counts as non-image; with 3 selected and 1 image device the
			// count is 1, neither 0 nor 3, so a mixed selection is disabled.
			var imageDeviceCount = selected.Count(a => a.Stream != null && a.Stream.HardwareName.Equals("Silica Gel Image"));
			// Devices reading in realtime are allowed here only when they are MiWiDevice
			// instances; no permission is checked for this command.
			e.CanExecute = selected.Count() > 0 &&
				 !Secure.IsTrialExpired &&
				 (imageDeviceCount == 0 || imageDeviceCount == selected.Count) &&
				 selected.All(a => !a.IsRealtimeReading || a is VelleNix.MiWiDevice);
			e.Handled = true;
		}

		private void ApplyEngineeringUnitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var selected = lstDevices.SelectedItems.Cast<VelleNix.Device>().ToList();

			var imageDeviceCount = selected.Count(a => a.Stream != null && a.Stream.HardwareName.Equals("Silica Gel Image"));

            // Unlike the properties command, realtime-reading devices pass when they implement
            // ILoggingConfiguration or are WaterLoggingDevice, and ModifyDeviceSettings permission
            // is required.
            e.CanExecute = Secure.CurrentUserHasPermission(UserPermissions.ModifyDeviceSettings) &&
                !Secure.IsTrialExpired &&
                (imageDeviceCount == 0 || imageDeviceCount == selected.Count) &&
                selected.Count() > 0 &&
                selected.All(a => !a.IsRealtimeReading || a is ILoggingConfiguration || a is WaterLoggingDevice);
			e.Handled = true;
		}

		/// <summary>
		/// Screenshot Command can execute handler.
		/// </summary>
		private void LCDScreenshotCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
            var device = lstDevices.SelectedItem as VelleNix.Device;

            // The SelectedItems.Count == 1 test makes SelectedItem the only selection; device is
            // null when that item is not a Device, and the null test stops the later member
            // accesses.
            e.CanExecute = IsAdvancedModeEnabled &&
                lstDevices.SelectedItems.Count == 1 && device != null && device.COMConnected && device.Features.HasDisplay && !(device is MiWiDevice) &&
                !Secure.IsTrialExpired;
			e.Handled = true;
		}

		/// <summary>
		/// Set Logger serial number
		/// </summary>
		private void ProgramSerial_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
            var device = lstDevices.SelectedItem as VelleNix.Device;

			// Only a single, COM-connected, non-wireless device is required; no permission or mode
			// flag is checked.
			e.CanExecute = lstDevices.SelectedItems.Count == 1 && device != null && device.COMConnected && !(device is MiWiDevice) &&
                !Secure.IsTrialExpired;
			e.Handled = true;
		}

		private void UpdateFirmwareManual_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var device = lstDevices.SelectedItem as VelleNix.Device;
			// Advanced mode lifts the armed and battery rules: with BatteryLife 19 and the device
			// unarmed the command is disabled, but enabled once advanced mode is on.
			e.CanExecute = IsTechSupportModeEnabled && lstDevices.SelectedItems.Count == 1 &&
						   device != null && device.COMConnected &&
						   device.Features.HasBootloader && !(device is MiWiDevice) && !device.IsRealtimeReading &&
						   (IsAdvancedModeEnabled || (!device.IsArmed && device.PowerStatus.BatteryLife >= 20)) &&
						   !Secure.IsTrialExpired;
			e.Handled = true;
		}

		private void PressureCoefficients_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var device = lstDevices.SelectedItem as VelleNix.Device;
			// The type pattern is false for null, so a non-pressure or missing device disables the
			// command before the other checks run.
			e.CanExecute = device is IPressureLinearisationDevice && IsTechSupportModeEnabled && lstDevices.SelectedItems.Count == 1 &&
						   device != null && device.COMConnected && !Secure.IsTrialExpired;
			e.Handled = true;
		}

		private void Claim_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// OfType keeps only wireless devices, so other selected devices are ignored and claim
			// is enabled when every wireless one is connected, idle and not yet owned.
			var devices = lstDevices.SelectedItems.OfType<MiWiDevice>();

			e.CanExecute = Secure.CurrentUserHasPermission(UserPermissions.ClaimReleaseWireless) &&
						   devices.Count() > 0 && devices.All(a => a.COMConnected && !a.IsBusy && !a.IsMine) &&
						   !Secure.IsTrialExpired;
			e.Handled = true;
		}

		private void Release_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var devices = lstDevices.SelectedItems.OfType<MiWiDevice>();

			// Any() makes release available when at least one selected wireless device is
			// connected and owned, even if others are not.
			e.CanExecute = Secure.CurrentUserHasPermission(UserPermissions.ClaimReleaseWireless) &&
						   devices.Count() > 0 && devices.Any(a => a.COMConnected && a.IsMine) &&
						   !Secure.IsTrialExpired;
			e.Handled = true;
		}

		private void Locate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var devices = lstDevices.SelectedItems.OfType<Device>();
			// At least one selected device must be connected, owned, idle and implement
			// ILocatableDevice.
			e.CanExecute = devices.Count() > 0 && devices.Any(a => a.COMConnected && a.IsMine() && !a.IsBusy && a is ILocatableDevice) &&
						   !Secure.IsTrialExpired;
			e.Handled = true;
		}

		/// <summary>
		/// Edits the workflow settings
		/// </summary>
		private void ManageWorkflows_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Owner ties the modal dialog to the main window.
			var dlg = new WorkflowManagementDialog() { Owner = this };
			var vm = new WorkflowManagementVM(new ViewService(dlg));
			dlg.DataContext = vm;
			dlg.ShowDialog();

			// The ShowDialog result is not checked, so the view model's defaults are written back
			// to preferences however the dialog closes.
			Preferences.DefaultWorkflowSettings = vm.DefaultSettings.ToSettings();
		}

		#endregion

		#region Cloud Interaction

		private bool CheckAccountConnectivity()
		{
			if (CloudManager.Manager.IsLoggedIn)
				return true;

			// When not logged in, the result of the login dialog decides whether the calling cloud
			// command continues.
			return DisplayCloudLogin();
		}

		private bool DisplayCloudLogin()
		{
			// The session and stored configuration are cleared before prompting, so the user logs
			// in from an empty state.
			CloudManager.Manager.Logout();
			CloudManager.ClearConfiguration(false);

			MessageBox.Show(this, CloudRes.MustBeLoggedIn, CloudRes.LoginRequired);
			var dlg = new SettingsDialog();
			dlg.CloudTab.IsSelected = true;
			// The settings dialog opens on its cloud tab; its result becomes this method's return
			// value.
			return this.ShowOptionsDialog(dlg);
		}

		private void CloudAddDevice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var hasPermission = Secure.CurrentUserHasPermission(UserPermissions.AddRemoveCloudDevices);

			var selected = lstDevices.SelectedItems.Cast<VelleNix.Device>();
			// When logged in, devices already pending or already claimed by the account are
			// excluded; when logged out, any owned, connected device qualifies, since the claimed
			// list is not consulted.
			e.CanExecute = PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService && !Secure.IsTrialExpired &&
				hasPermission &&
				selected.Any(d => d.IsMine() && d.COMConnected && (CloudManager.Manager.IsLoggedIn ? !_devicesToCloud.Contains(d) && !CloudManager.Manager.LoggersClaimedByMyAccount.Contains(d.SerialNumber) : true));

			// The footer text is updated from the permission alone, whatever the other conditions
			// give.
			DeviceCommands.CloudAddDevice.UpdateFooterTextFromPermission(hasPermission);
		}

		private void CloudAddDevice_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (!CheckAccountConnectivity())
				return;

			// The selection and the two counts are read once, before the claim; the quota message
			// shows the counts.
			var args = new
			{
				selected = lstDevices.SelectedItems.Cast<VelleNix.Device>().Where(a => a.COMConnected && a.IsMine() && !CloudManager.Manager.LoggersClaimedByMyAccount.Contains(a.SerialNumber)).ToArray(),
				currentDeviceCount = CloudManager.Manager.LoggersClaimedByMyAccount.Length,
				maxDeviceCount = CloudManager.Manager.MaximumAllowedLoggers
			};

			// Marking these devices before the task starts makes CloudAddDevice_CanExecute skip
			// them while the claim is in flight. Entries leave the set when the response lists
			// their serial number, or all of them when the claim fails.
			_devicesToCloud.AddMany(args.selected);

			// The claim runs off the UI thread; loggerphaseview is updated from this background
			// task.
			Task.Factory.StartNew(() =>
			{
				var deviceArray = args.selected.ToArray();

				foreach (var device in deviceArray)
				{
					loggerphaseview.UpdateUploadState(device.SerialNumber, Status.Processing);
				}

				// ClaimLoggers is a blocking call with every selected serial number at once.
				var result = CloudFunctions.ClaimLoggers(deviceArray.Select(d => d.SerialNumber).ToArray());

				// Results are applied through the dispatcher, so the pending set and message boxes
				// are handled on the UI thread.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					if (result.Success)
					{
						// Keys are serial numbers; if two selected devices share one, the later
						// device wins.
						var claimedDevices = new Dictionary<string, VelleNix.Device>();
						foreach (VelleNix.Device d in args.selected)
							claimedDevices[d.SerialNumber] = d;

						// Loggers in the response that were not selected are skipped.
						foreach (var claimedLogger in result.Response.ClaimedLoggers)
						{
							VelleNix.Device device = null;

							if (claimedDevices.TryGetValue(claimedLogger.SerialNumber, out device))
							{
								_devicesToCloud.Remove(device);
								// The comparison ignores case, so "claimed" also counts as
								// success; any other state is TrialExpired when the trial has
								// ended, otherwise Failed.
								if (claimedLogger.State.Equals("CLAIMED", StringComparison.CurrentCultureIgnoreCase))
								{
									loggerphaseview.UpdateUploadState(claimedLogger.SerialNumber, Status.Success);
								}
								else if (Secure.IsTrialExpired)
								{
									loggerphaseview.UpdateUploadState(claimedLogger.SerialNumber, Status.TrialExpired);
								}
								else
								{
									loggerphaseview.UpdateUploadState(claimedLogger.SerialNumber, Status.Failed);
								}
							}
						}
					}
					else if (result.Code == CloudResult.ExceededCloudCapacity)
					{
						_devicesToCloud.RemoveMany(args.selected);
						// The counts come from before the claim, for example 5 of a maximum 5
						// loggers.
						string errorMessage = String.Format(MTCommon.Properties.Resources.CheckDataUploadQuotaMessage, args.currentDeviceCount, args.maxDeviceCount);
						DebugOut.WriteLine("Main.cs", "Exceeded Claim Quota - " + errorMessage);

						// No is the default button; Yes opens the account page in the browser.
						if (Message.Show(this, errorMessage, MTCommon.Properties.Resources.CheckDataUploadQuota, MTMessageBoxButton.YesNo, MessageBoxImage.Information, MTMessageBoxResult.No) == MTMessageBoxResult.Yes)
						{
							Helpers.OpenBrowser(PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.AccountUrl);
						}
					}
					else
					{
						_devicesToCloud.RemoveMany(args.selected);
						if (Secure.IsTrialExpired)
						{
							// UpdateAllUploadState sets the state of every row in the view, not
							// only the selected loggers.
							loggerphaseview.UpdateAllUploadState(Status.TrialExpired);
						}
						else
						{
							loggerphaseview.UpdateAllUploadState(Status.Failed);
						}

						// The handler's return value is not used here.
						HandleGenericCloudResult(result.Code);
					}
				}), null);
			});
		}

		private void CloudRemoveDevice_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var hasPermission = Secure.CurrentUserHasPermission(UserPermissions.AddRemoveCloudDevices);

			var selected = lstDevices.SelectedItems.Cast<VelleNix.Device>();
			// Unlike adding, removing requires being logged in, and each qualifying device must be
			// owned, not pending release and listed as claimed by the account.
			e.CanExecute = PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService && CloudManager.Manager.IsLoggedIn && !Secure.IsTrialExpired &&
				hasPermission &&
				selected.Any(d => d.IsMine() && !_devicesToUncloud.Contains(d) && CloudManager.Manager.LoggersClaimedByMyAccount.Contains(d.SerialNumber));

			DeviceCommands.CloudRemoveDevice.UpdateFooterTextFromPermission(hasPermission);
		}

		private void CloudRemoveDevice_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (!CheckAccountConnectivity())
				return;

			// Only owned devices the account has claimed are sent for release.
			var args = new
			{
				selected = lstDevices.SelectedItems.Cast<VelleNix.Device>().Where(a => a.IsMine() && CloudManager.Manager.LoggersClaimedByMyAccount.Contains(a.SerialNumber)).ToArray()
			};

			// Marking these devices makes CloudRemoveDevice_CanExecute skip them until the
			// response lists their serial number, or the release fails.
			_devicesToUncloud.AddMany(args.selected);

			Task.Factory.StartNew(() =>
			{
				var deviceArray = args.selected.ToArray();
				foreach (var device in deviceArray)
				{
					loggerphaseview.UpdateUploadState(device.SerialNumber, Status.Processing);
				}

				// UnclaimLoggers blocks this background task until the cloud answers.
				var result = CloudFunctions.UnclaimLoggers(deviceArray.Select(d => d.SerialNumber).ToArray());

				Dispatcher.BeginInvoke(new Action(() =>
				{
					if (result.Success)
					{
						var unclaimedDevices = new Dictionary<string, VelleNix.Device>();
						foreach (VelleNix.Device d in args.selected)
							unclaimedDevices[d.SerialNumber] = d;

						foreach (var unclaimedLogger in result.Response.UnclaimedLoggers)
						{
							VelleNix.Device device = null;

							if (unclaimedDevices.TryGetValue(unclaimedLogger.SerialNumber, out device))
							{
								_devicesToUncloud.Remove(device);
								// A case-insensitive "UNCLAIMED" state means success; other states
								// become TrialExpired or Failed as in the claim path.
								if (unclaimedLogger.State.Equals("UNCLAIMED", StringComparison.CurrentCultureIgnoreCase))
								{
									loggerphaseview.UpdateUploadState(unclaimedLogger.SerialNumber, Status.Success);
								}
								else if (Secure.IsTrialExpired)
								{
									loggerphaseview.UpdateUploadState(unclaimedLogger.SerialNumber, Status.TrialExpired);
								}
								else
								{
									loggerphaseview.UpdateUploadState(unclaimedLogger.SerialNumber, Status.Failed);
								}
							}
						}
					}
					else
					{
						// Release has no quota branch, so every failure clears the whole pending
						// set and sets all view rows to one state.
						_devicesToUncloud.RemoveMany(args.selected);
						if (Secure.IsTrialExpired)
						{
							loggerphaseview.UpdateAllUploadState(Status.TrialExpired);
						}
						else
						{
							loggerphaseview.UpdateAllUploadState(Status.Failed);
						}

						HandleGenericCloudResult(result.Code);
					}
				}), null);
			});
		}

		/// <summary>
		/// Handles cloud communication results that are generic for most cases
		/// </summary>
		/// <param name="result">CloudResult from cloud operation</param>
		/// <param name="notifyOnException">If the user should be notified when an exception is thrown during cloud operation</param>
		/// <returns>True if handled, false if caller should handle</returns>
		private bool HandleGenericCloudResult(PRIRONOR.Cloud.Common.CloudResult result, bool notifyOnException = true)
		{
			// A success code returns true at once and shows nothing.
			if (result.IsSuccess())
				return true;

			switch (result)
			{
				case PRIRONOR.Cloud.Common.CloudResult.InvalidToken:
					// The logout is queued on the dispatcher, so it runs after the current UI
					// work; true tells the caller the result is handled.
					Dispatcher.BeginInvoke(new Action(ProcessDeactivatedCloudAccount));
					return true;
				case PRIRONOR.Cloud.Common.CloudResult.SoftwareOutdated:
					DebugOut.WriteLine("Main.cs", "Cloud functions detected an outdated version of VelleNix software");
					// The message is queued and false returned, leaving further handling to the
					// caller.
					Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(this, CloudRes.SoftwareUpdateRequiredMessage, CloudRes.UpdateRequired)));
					return false;
				case PRIRONOR.Cloud.Common.CloudResult.ConnectionError:
				case PRIRONOR.Cloud.Common.CloudResult.Exception:
					DebugOut.WriteLine("Main.cs", "Cloud Connection Error: {0}", result);
					// notifyOnException only controls whether an MTError is added to the log; the
					// debug line is written either way.
					if (notifyOnException)
					{
						var errorMessage = new MTError(CloudRes.UnableToConnectToCloud.AddCloudResultCode(result), null, null, string.Empty);
						AppendLogError(errorMessage);
					}
					return false;
				default:
					// Any other failing code is only written to the debug output.
					DebugOut.WriteLine("Main.cs", "Unknown Cloud Connection Error: {0}", result);
					return false;
			}
		}

		/// <summary>
		/// The cloud refused the account's token: the session, the stored key and the account's
		/// logger list are cleared, and the user is told the account was deactivated.
		/// </summary>
		private void ProcessDeactivatedCloudAccount()
		{
			CloudManager.Manager.Logout();
			CloudManager.ClearConfiguration(false);
			// Clearing CloudDevices drops the cached list of loggers claimed by the account.
			CloudDevices = null;

			MessageBox.Show(this, CloudRes.LoggedOutDeactivated, CloudRes.AccountDeactivated);
		}

		private void CloudViewData_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Viewing data depends only on the label offering a cloud service; login, permission
			// and trial state are not checked.
			e.CanExecute = PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService;
		}

		private void CloudViewData_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The summary page opens in the external browser.
			Helpers.OpenBrowser(PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.SummaryUrl);
		}

		private void CloudDownloadData_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			var hasPermission = Secure.CurrentUserHasPermission(UserPermissions.DownloadData);
			// Downloading requires the permission and an unexpired trial but not an active login.
			e.CanExecute = PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService && !Secure.IsTrialExpired && hasPermission;
			DeviceCommands.CloudDownloadData.UpdateFooterTextFromPermission(hasPermission);
		}

		#endregion
	}
}
