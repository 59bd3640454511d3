/*
 * Nested helper classes of MainWindow that carry captured state into callbacks, predicates and
 * dispatcher actions. EnableCloudForDevices waits for the cloud's supported unit types and sorts
 * the selected devices by whether every channel's sensor unit is supported. It then adds
 * compatible devices to the account and keeps OwnerWindow._devicesToCloud pruned on every exit
 * path. Other classes forward cloud account events to the window, run the Excel export on the UI
 * dispatcher, show failure messages, and match datasets, devices and reports by key or equality.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Cloud;
using LORRIRIA.Exporters;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using PRIRONOR.Cloud.DB.API;
using PRIRONOR.Cloud.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
namespace LORRIRIA
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : RibbonWindow
	{
		private sealed partial class EnableCloudClosure
		{
			/// <summary>
			/// Blocks with Thread.Sleep and sends every dialog through
			/// OwnerWindow.Dispatcher.Invoke. No cloud call happens unless at least one device is
			/// compatible and the device limit check passes.
			/// </summary>
			internal void EnableCloudForDevices()
			{
				UnitListSource unitListSource = new UnitListSource();
				unitListSource.GetUnitList = DelegateCache.Instance.FormatUnitList;
				IEnumerable<Device> devices = selected;
				// The poll gives up after at most 20 attempts of 100 ms each; waited counts only
				// sleep time, not the time spent in GetSupportedUnitTypes.
				int timeout = 2000;
				int interval = 100;
				int waited = 0;
				UnitType[] supportedTypes = null;
				while (waited < timeout)
				{
					supportedTypes = CloudManager.Manager.GetSupportedUnitTypes();
					if (supportedTypes != null && supportedTypes.Length != 0)
					{
						break;
					}
					Thread.Sleep(interval);
					waited += interval;
				}
				// A null result after timeout is replaced so the Contains check below cannot fail
				// on null; an empty array is kept as is.
				if (supportedTypes == null)
				{
					supportedTypes = new UnitType[0];
				}
				List<Tuple<Device, List<Unit>>> incompatible = new List<Tuple<Device, List<Unit>>>();
				List<Device> compatible = new List<Device>();
				foreach (Device device in devices)
				{
					List<Unit> unsupportedUnits = new List<Unit>();
					foreach (Channel channel in device.Channels)
					{
						Unit unit = channel.SensorUnit;
						// If the poll above timed out with no list, supportedTypes is empty and
						// every unit counts as unsupported.
						if (!supportedTypes.Contains(unit.Type))
						{
							unsupportedUnits.Add(unit);
						}
					}
					if (CollectionHelpers.ListAny(unsupportedUnits))
					{
						incompatible.Add(new Tuple<Device, List<Unit>>(device, unsupportedUnits));
					}
					else
					{
						compatible.Add(device);
					}
				}
				// Incompatible devices leave the pending set before any cloud work starts.
				OwnerWindow._devicesToCloud.RemoveMany(incompatible.Select(t => t.Item1));
				// With no compatible device, only the distinct unsupported units are reported and
				// nothing is sent to the cloud.
				if (!CollectionHelpers.ListAny(compatible))
				{
					UnitReportState state = new UnitReportState();
					state.Source = unitListSource;
					state.units = incompatible.SelectMany(t => t.Item2).Distinct();
					OwnerWindow.Dispatcher.Invoke(new Action(state.ShowUnsupportedUnits));
					OwnerWindow._devicesToCloud.RemoveMany(devices);
					return;
				}
				// The limit counts every selected device, incompatible ones included: with 8
				// current, 3 selected (one incompatible) and a maximum of 10, 8 + 3 = 11 > 10
				// refuses them all.
				if (currentDeviceCount + devices.Count() > maxDeviceCount)
				{
					OwnerWindow.Dispatcher.Invoke(ShowLimitMessage ?? (ShowLimitMessage = new Action(ShowDeviceLimitMessage)));
					OwnerWindow._devicesToCloud.RemoveMany(devices);
					return;
				}
				// Each device is tried on its own, so an error result or exception for one does
				// not stop the rest; finally removes it from the pending set either way.
				foreach (Device device in compatible)
				{
					try
					{
						DebugOut.WriteLine(StringResolver.GetString(1311457423), StringResolver.GetString(1311442234), device.SerialNumber);
						CloudResult result = CloudManager.Manager.AddLoggerToMyAccount(device);
						if (result.IsSuccess())
						{
							Secure.WriteToAuditTrail(string.Format(AuditTrailRes.EnabledCloudForDeviceFormat, AppExtensions.ToDisplayString(device)));
						}
						else if (!OwnerWindow.HandleGenericCloudResult(result, true))
						{
							DebugOut.WriteLine(StringResolver.GetString(1311457423), StringResolver.GetString(1311442262), device.SerialNumber, result);
							string details = string.Empty;
							if (result == CloudResult.DeviceLimitExceeded)
							{
								details = CloudRes.DeviceLimitExceeded;
							}
							MTError error = new MTError(CloudExtensions.AddCloudResultCode(string.Format(CloudRes.UnableToEnableCloudFormat, AppExtensions.ToDisplayString(device)), result), (Exception)null, (string)null, details);
							OwnerWindow.AppendLogError(error);
						}
					}
					catch (Exception ex)
					{
						DebugOut.WriteLine(StringResolver.GetString(1311457423), StringResolver.GetString(1311442262), device.SerialNumber, AppExtensions.GetInnerMessage(ex));
						MTError error = new MTError(string.Format(CloudRes.UnableToEnableCloudFormat, AppExtensions.ToDisplayString(device)), ex, string.Empty, AppExtensions.GetInnerMessage(ex));
						OwnerWindow.AppendLogError(error);
					}
					finally
					{
						OwnerWindow._devicesToCloud.Remove(device);
					}
				}
				// Reached only when at least one device was compatible, so the mixed case still
				// lists the devices that were skipped.
				if (CollectionHelpers.ListAny(incompatible))
				{
					IncompatibleDeviceReport report = new IncompatibleDeviceReport();
					report.incompatibleDeviceList = string.Join(Environment.NewLine, incompatible.Select(t => unitListSource.FormatIncompatibleDevice(t)));
					OwnerWindow.Dispatcher.Invoke(new Action(report.ShowReport));
				}
				OwnerWindow._devicesToCloud.RemoveMany(devices);
			}

			/// <summary>
			/// Modal dialog owned by the main window that states maxDeviceCount as the limit.
			/// </summary>
			internal void ShowDeviceLimitMessage()
			{
				CloudAccountMessageBox messageBox = new CloudAccountMessageBox
				{
					Owner = OwnerWindow
				};
				CloudAccountMessageVM viewModel = new CloudAccountMessageVM(new ViewService(messageBox), CloudRes.CannotEnableCloudMonitoring, string.Format(CloudRes.CannotCloudEnableCountExceededFormat, maxDeviceCount));
				messageBox.DataContext = viewModel;
				messageBox.ShowDialog();
			}
		}

		/// <summary>
		/// Callbacks for cloud account events that update OwnerWindow.CloudDevices or run the
		/// window's deactivation and stop/reconnect steps.
		/// </summary>
		private sealed class CloudAccountHandlers
		{
			public MainWindow OwnerWindow;

			public MT4Api.ApiPropertyChangedEventArgs PropertyChange;

			internal void ClearCloudDevices()
			{
				OwnerWindow.CloudDevices = null;
			}

			internal void LoadCloudDevices()
			{
				OwnerWindow.CloudDevices = CloudManager.Manager.LoggersClaimedByMyAccount;
			}

			internal void ProcessDeactivatedAccount()
			{
				OwnerWindow.ProcessDeactivatedCloudAccount();
			}

			internal void StopAndCheckAccount()
			{
				// Cloud is stopped before account connectivity is checked.
				OwnerWindow.StopCloud();
				OwnerWindow.CheckAccountConnectivity();
			}

			internal void OnCloudDevicesChanged()
			{
				// Makes WPF re-query command CanExecute so commands reflect the new device list;
				// NewValue must be a string[] or the cast throws.
				CommandManager.InvalidateRequerySuggested();
				OwnerWindow.CloudDevices = (string[])PropertyChange.NewValue;
			}
		}

		/// <summary>
		/// Matches datasets by DatabaseKey through IHaveDatabaseKey; both datasets must implement
		/// it or the cast throws.
		/// </summary>
		private sealed class DatasetKeyMatcher
		{
			public Dataset TargetDataset;

			internal bool MatchesDatabaseKey(Dataset dataset)
			{
				return ((IHaveDatabaseKey)TargetDataset).DatabaseKey == ((IHaveDatabaseKey)dataset).DatabaseKey;
			}
		}

		/// <summary>
		/// Export settings are set on the fields before the handler runs.
		/// </summary>
		private sealed class ExcelExportHandler
		{
			public MainWindow OwnerWindow;

			public int maxRows;

			public bool displayChart;

			public bool crop;

			public Action ExportAction;

			internal void ExportOnBackground(object sender, DoWorkEventArgs e)
			{
				// Although this is a DoWork handler, Invoke runs the export on the UI thread at
				// Background priority, and the worker waits until it finishes.
				OwnerWindow.Dispatcher.Invoke(ExportAction ?? (ExportAction = new Action(ExportToExcel)), DispatcherPriority.Background);
			}

			internal void ExportToExcel()
			{
				try
				{
					new ExcelExporter(OwnerWindow.CurrentReport)
					{
						MaxRowsPerWorksheet = maxRows,
						GenerateChart = displayChart,
						CropToSelected = crop
					}.Export();
					Secure.WriteToAuditTrail(string.Format(AuditTrailRes.CopiedDataToExcelFormat, OwnerWindow.CurrentReport.Title));
				}
				catch (Exception ex)
				{
					MessageBox.Show(string.Format(Resources.UnableToExportToExcelFormat, ex.Message), Resources.UnableToExport);
				}
			}
		}

		private sealed class ErrorMessageDisplay
		{
			public Exception FailureException;

			internal void ShowFailure()
			{
				// Shows the innermost message of FailureException.
				MessageBox.Show(string.Format(StringResolver.GetString(1311442272), AppExtensions.GetInnerMessage(FailureException)), StringResolver.GetString(1311442360));
			}
		}

		private sealed class OfflineDeviceMatcher
		{
			public MiWiDeviceOffline offlineDevice;

			internal bool MatchesOfflineDevice(MiWiDevice device)
			{
				// Both sides are cast to Device so Device's equality decides the match.
				return ((Device)device).Equals((Device)offlineDevice);
			}
		}

		/// <summary>
		/// Holds one device or dataset and the predicates built around it, with lazily cached
		/// delegates in its Func and Action fields.
		/// </summary>
		private sealed class DeviceFilterClosure
		{
			public MainWindow OwnerWindow;

			public Dataset dataset;

			public Device device;

			public Action ReportDatasetAction;

			public Func<RealtimeDataset, bool> RealtimeDatasetFilter;

			public Func<Dataset, bool> DatasetFilter;

			public Action AddDownloadedDataAction;

			public Func<DatasetViewState, bool> ViewStateFilter;

			public Func<Pair<Device, bool>, bool> DevicePairFilter;

			public Func<List<Pair<Device, bool>>, bool> PairListFilter;

			public Func<Pair<Device, bool>, bool> DevicePairFilterCopy;

			public Func<Dataset, bool> DatasetMatchFilter;

			internal void AddDownloadedDataToReport()
			{
				OwnerWindow.FindAndAddDownloadedDataToReport(dataset);
			}

			/// <summary>
			/// For a MiWiDevice, equal devices with different StartDate values do not match; any
			/// other device matches on equality alone.
			/// </summary>
			internal bool MatchesRealtimeDataset(RealtimeDataset realtimeDataset)
			{
				if (!realtimeDataset.Dataset.Device.Equals(device))
				{
					return false;
				}
				if (!(device is MiWiDevice))
				{
					return true;
				}
				return realtimeDataset.Dataset.Device.StartDate == device.StartDate;
			}

			/// <summary>
			/// Same rule as MatchesRealtimeDataset, applied to a Dataset.
			/// </summary>
			internal bool MatchesDataset(Dataset other)
			{
				if (!other.Device.Equals(device))
				{
					return false;
				}
				if (!(device is MiWiDevice))
				{
					return true;
				}
				return other.Device.StartDate == device.StartDate;
			}

			internal void StartLoggerSeriesOnCloud()
			{
				// The result goes to the generic handler only; it is not checked here.
				OwnerWindow.HandleGenericCloudResult(CloudManager.Manager.StartLoggerSeries(device), true);
			}

			internal bool AnyPairMatchesDevice(List<Pair<Device, bool>> pairs)
			{
				// The pair predicate is created once and reused on later calls.
				return pairs.Any(DevicePairFilter ?? (DevicePairFilter = new Func<Pair<Device, bool>, bool>(PairMatchesDevice)));
			}

			internal bool PairMatchesDevice(Pair<Device, bool> pair)
			{
				return pair.First.Equals(device);
			}

			/// <summary>
			/// Unlike MatchesDataset, this ignores StartDate even for a MiWiDevice.
			/// </summary>
			internal bool DatasetMatchesDevice(Dataset other)
			{
				return other.Device.Equals(device);
			}
		}

		private sealed class ReportKeyMatcher
		{
			public MTReport report;

			/// <summary>
			/// Matches an open report window whose item has the same DatabaseKey as report.
			/// </summary>
			internal bool MatchesReportKey(ReportWindow reportWindow)
			{
				return reportWindow.ReportItem.DatabaseKey == report.DatabaseKey;
			}
		}

		private sealed class SenderDeviceMatcher
		{
			public Device sender;

			/// <summary>
			/// Matches by device equality alone, with no StartDate check.
			/// </summary>
			internal bool MatchesSenderDevice(RealtimeDataset realtimeDataset)
			{
				return realtimeDataset.Dataset.Device.Equals(sender);
			}
		}
	}
}
