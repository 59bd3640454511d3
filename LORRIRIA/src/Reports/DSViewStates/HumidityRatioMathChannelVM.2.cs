/*
 * Backs an editor for a humidity ratio math channel. It lets the user choose dry-bulb and wet-bulb
 * temperature inputs and an optional pressure input. Each choice is written straight into the
 * wrapped math channel's input slots: 0 for dry bulb, 1 for wet bulb, 2 for pressure. Filtered,
 * device-grouped views over the report channels feed the pickers. The constructor rebuilds the
 * current selections from the channel's stored slots. Temperatures come either from two chosen
 * channels or from one chosen LCSPlus device, and pressure comes either from a channel or from a
 * value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using VelleNix;
using VelleNix.Units;

namespace LORRIRIA.Reports.DSViewStates
{
	public class HumidityRatioMathChannelVM : MathChannelVM<HumidityRatioMathChannel>
	{
		#region Members

		private DatasetViewState _selectedDryBulbChannel;
		private DatasetViewState _selectedWetBulbChannel;
		private DatasetViewState _selectedPressureChannel;
		private Device _selectedLCSDevice;
		/// <summary>
		/// Three separate views over the same report channels, so each picker keeps its own filter,
		/// grouping and current item.
		/// </summary>
		private readonly ICollectionView dryBulbChannelsView;
		private readonly ICollectionView wetBulbChannelsView;
		private readonly ICollectionView pressureChannelsView;
		private readonly ICollectionView pressureUnitsView;
		private readonly IEnumerable<Device> lcsDevices;

		#endregion

		#region Constructor

		public HumidityRatioMathChannelVM(HumidityRatioMathChannel mathChannel, IEnumerable<DatasetViewState> channels)
			: base(mathChannel, channels)
		{
			dryBulbChannelsView = new CollectionViewSource { Source = this.ReportChannels }.View;
			wetBulbChannelsView = new CollectionViewSource { Source = this.ReportChannels }.View;
			pressureChannelsView = new CollectionViewSource { Source = this.ReportChannels }.View;
			// Dry Bulb Temp
			this.DryBulbChannelsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(DatasetViewState.Dataset.Device)));
			// Wet Bulb Temp
			this.WetBulbChannelsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(DatasetViewState.Dataset.Device)));
			ICollectionView dryBulbChannels = this.DryBulbChannelsView;
			ICollectionView wetBulbChannels = this.WetBulbChannelsView;
			// Used by both temperature pickers. It accepts a channel only if its base unit can
			// convert to temperature; anything that is not a DatasetViewState is rejected.
			Predicate<object> validUnitFilter = a =>
			{
				if (a is DatasetViewState ds)
				{
					return ds.ViewBaseUnit.ConversionTypes.Contains(UnitType.Temperature);
				}
				return false;
			};
			wetBulbChannels.Filter = validUnitFilter;
			dryBulbChannels.Filter = validUnitFilter;
			// Pressure
			this.PressureChannelsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(DatasetViewState.Dataset.Device)));
			var temp = this.PressureChannelsView;
			// Accepts channels whose base unit type is itself Pressure or PressureDifferential.
			// Being convertible to pressure is not enough here, unlike the unit list below.
			temp.Filter = a =>
			{
				UnitType[] temps = { UnitType.Pressure, UnitType.PressureDifferential };
				var ds = a as DatasetViewState;
				UnitType type = ds?.ViewBaseUnit.Type ?? default;
				return temps.Contains(type);
			};
			// Set LCS Devices
			IEnumerable<Device> datasets = ReportChannels.Select(a => a.Dataset).Distinct().Select(a => a.Device);
			this.lcsDevices = datasets.Where(a => a.ModelInformation.Model == DeviceType.LCSPlus).ToList();
			// Pressure Units
			CollectionView source = (CollectionView)CollectionViewSource.GetDefaultView(Unit.AllUnits.Where(a =>
			{
				if (a.Type == UnitType.Pressure) return true;
				return a.ConversionTypes.Contains(UnitType.Pressure);
			}).ToList());
			this.pressureUnitsView = source;
			this.PressureUnitsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(Unit.AbstractUnitType)));

			// Restores slots 0 and 1 by matching both dataset and channel index. Only channels
			// that pass the temperature filter are searched, so a stored input that no longer
			// qualifies restores as null.
			_selectedDryBulbChannel = DryBulbChannelsView.OfType<DatasetViewState>().FirstOrDefault(ds => ds.Dataset == MathChannel.Datasets[0]
			                                                                                         && ds.ChannelIndex == MathChannel.ChannelIndices[0]);
			_selectedWetBulbChannel = DryBulbChannelsView.OfType<DatasetViewState>().FirstOrDefault(ds => ds.Dataset == MathChannel.Datasets[1]
			                                                                                         && ds.ChannelIndex == MathChannel.ChannelIndices[1]);
			// Device mode needs a device, taken from the restored dry-bulb channel or else the
			// wet-bulb one. If neither is found, the mode falls back to Channels without raising a
			// property change.
			if (TemperatureSource == TemperatureSource.Device)
			{
				_selectedLCSDevice = _selectedDryBulbChannel?.Dataset.Device ?? _selectedWetBulbChannel?.Dataset.Device ?? default;
				if (_selectedLCSDevice == null)
					MathChannel.TemperatureSource = TemperatureSource.Channels;
			}
			// Slot 2 is looked up among all report channels, not the filtered pressure view. If
			// nothing matches, pressure falls back to Value.
			if (PressureSource == PressureSource.Channel)
			{
				_selectedPressureChannel = ReportChannels.FirstOrDefault(ds => ds.Dataset == MathChannel.Datasets[2]
				                                                               && ds.ChannelIndex == MathChannel.ChannelIndices[2]);
				if (_selectedPressureChannel == null)
					MathChannel.PressureSource = PressureSource.Value;
			}
		}

		#endregion

		#region Properties

		public ICollectionView DryBulbChannelsView => this.dryBulbChannelsView;

		public ICollectionView WetBulbChannelsView => this.wetBulbChannelsView;

		public ICollectionView PressureChannelsView => this.pressureChannelsView;

		public ICollectionView PressureUnitsView => this.pressureUnitsView;

		public IEnumerable<Device> LCSDevices => this.lcsDevices;

		/// <summary>
		/// Switching to Device immediately overwrites slots 0 and 1 from the selected device.
		/// Switching to Channels leaves both slots as they were.
		/// </summary>
		public TemperatureSource TemperatureSource
		{
			get => MathChannel.TemperatureSource;
			set
			{
				if (MathChannel.TemperatureSource == value) return;
				MathChannel.TemperatureSource = value;
				if (value == TemperatureSource.Device)
				{
					UpdateTemperatureChannelsFromDevice();
				}
				OnPropertyChanged(nameof(TemperatureSource));
			}
		}

		public PressureSource PressureSource
		{
			get => MathChannel.PressureSource;
			set
			{
				if (MathChannel.PressureSource == value) return;
				// Entering Channel mode writes the current pressure selection into slot 2 (null
				// dataset and index -1 if nothing is selected). Any other mode clears slot 2. The
				// slot is updated before the mode is stored.
				if (value != PressureSource.Value && value == PressureSource.Channel)
				{
					MathChannel.AssignDataset(_selectedPressureChannel?.Dataset, _selectedPressureChannel?.ChannelIndex ?? -1, 2);
				}
				else
				{
					MathChannel.ClearDataset(2);
				}

				MathChannel.PressureSource = value;
				OnPropertyChanged(nameof(PressureSource));
			}
		}

		public DatasetViewState SelectedDryBulbChannel
		{
			get => this._selectedDryBulbChannel;
			set
			{
				// Setting null stores a null dataset with channel index -1 in slot 0.
				if (Equals(_selectedDryBulbChannel, value)) return;
				_selectedDryBulbChannel = value;
				OnPropertyChanged();
				// Re-runs the other temperature view's filter and grouping after the selection
				// changes.
				this.WetBulbChannelsView.Refresh();
				MathChannel.AssignDataset(_selectedDryBulbChannel?.Dataset, _selectedDryBulbChannel?.ChannelIndex ?? -1, 0);
			}
		}

		public DatasetViewState SelectedWetBulbChannel
		{
			get => this._selectedWetBulbChannel;
			set
			{
				if (Equals(_selectedWetBulbChannel, value)) return;
				_selectedWetBulbChannel = value;
				OnPropertyChanged();
				this.DryBulbChannelsView.Refresh();
				MathChannel.AssignDataset(_selectedWetBulbChannel?.Dataset, _selectedWetBulbChannel?.ChannelIndex ?? -1, 1);
			}
		}

		public DatasetViewState SelectedPressureChannel
		{
			get => this._selectedPressureChannel;
			set
			{
				// Ignored unless pressure comes from a channel, so a pick made in Value mode is
				// dropped rather than remembered.
				if (Equals(_selectedPressureChannel, value) || MathChannel.PressureSource != PressureSource.Channel) return;
				_selectedPressureChannel = value;
				OnPropertyChanged();
				MathChannel.AssignDataset(_selectedPressureChannel?.Dataset, _selectedPressureChannel?.ChannelIndex ?? -1, 2);
			}
		}

		public Device SelectedLCSDevice
		{
			get => _selectedLCSDevice;
			set
			{
				// Ignored unless temperatures come from a device. When accepted, it replaces both
				// temperature selections.
				if (Equals(_selectedLCSDevice, value) || MathChannel.TemperatureSource != TemperatureSource.Device) return;
				_selectedLCSDevice = value;
				OnPropertyChanged();
				UpdateTemperatureChannelsFromDevice();
			}
		}

		#endregion

		/// <summary>
		/// Maps the device's channel index 0 to dry bulb and index 1 to wet bulb. It goes through
		/// the public setters, so notifications, view refreshes and slot writes all happen. With no
		/// device, or no matching channel, the affected slots get null and -1.
		/// </summary>
		private void UpdateTemperatureChannelsFromDevice()
		{
			if (_selectedLCSDevice != null)
			{
				this.SelectedDryBulbChannel = this.ReportChannels.FirstOrDefault(c => c.ChannelIndex == 0 && c.Dataset.Device == this._selectedLCSDevice);
				this.SelectedWetBulbChannel = this.ReportChannels.FirstOrDefault(c => c.ChannelIndex == 1 && c.Dataset.Device == this._selectedLCSDevice);
			}
			else
			{
				this.SelectedWetBulbChannel = null;
				this.SelectedDryBulbChannel = null;
			}
		}
	}
}
