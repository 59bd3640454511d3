/*
 * Backs the editor for a humidity-ratio math channel, whose model holds three input slots: 0 for
 * dry bulb, 1 for wet bulb and 2 for pressure. The constructor builds filtered, device-grouped
 * views of the report channels and restores the selections from the model's slots. If a saved
 * LCS-device or pressure-channel choice can't be matched, it falls back to separate channels or a
 * fixed value. Selection setters write straight through to the model with AssignDataset. Picking
 * an LCS device fills both temperature slots from that device's channel indices 0 and 1.
 */
using VelleNix;
using VelleNix.Units;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace LORRIRIA.Reports.DSViewStates
{
    public class HumidityRatioMathChannelVM : MathChannelVM<HumidityRatioMathChannel>
    {
        private readonly ICollectionView _dryBulbChannelsView;
        private readonly ICollectionView _wetBulbChannelsView;
        private readonly ICollectionView _pressureChannelsView;

        private DatasetViewState _selectedDryBulbChannel;
        private DatasetViewState _selectedWetBulbChannel;
        private DatasetViewState _selectedPressureChannel;

        private Device _selectedLCSDevice;
        private readonly IEnumerable<Device> _lcsDevices;
        private readonly ICollectionView _pressureUnitsView;

        public HumidityRatioMathChannelVM(HumidityRatioMathChannel mathChannel,
            IEnumerable<DatasetViewState> channels)
            : base(mathChannel, channels)
        {
            // Three separate views over the same channels, so each picker keeps its own filter,
            // grouping and current item.
            _dryBulbChannelsView = new CollectionViewSource { Source = ReportChannels }.View;
            _wetBulbChannelsView = new CollectionViewSource { Source = ReportChannels }.View;
            _pressureChannelsView = new CollectionViewSource { Source = ReportChannels }.View;
            _dryBulbChannelsView.GroupDescriptions.Add(new PropertyGroupDescription("Dataset.Device"));
            _wetBulbChannelsView.GroupDescriptions.Add(new PropertyGroupDescription("Dataset.Device"));
            _pressureChannelsView.GroupDescriptions.Add(new PropertyGroupDescription("Dataset.Device"));
            // Both temperature pickers accept any channel whose base unit can convert to
            // temperature.
            _dryBulbChannelsView.Filter = _wetBulbChannelsView.Filter = a => a is DatasetViewState channel && channel.ViewBaseUnit.ConversionTypes.Contains(UnitType.Temperature);
            // The pressure picker matches on the unit's own type rather than its conversion list,
            // so it lists absolute-pressure and relative-humidity channels.
            _pressureChannelsView.Filter = a => new[] { UnitType.AbsolutePressure, UnitType.RelativeHumidity }.Contains((a as DatasetViewState)?.ViewBaseUnit.Type ?? 0);

            var devices = ReportChannels
                .Select(a => a.Dataset).Distinct()
                .Select(a => a.Device);
            // Only LCS140 devices can be picked as a temperature source.
            _lcsDevices = devices.Where(a => a.ModelInformation.Model == Device.DeviceModel.LCS140).ToList();
            // Units offered for a fixed pressure value: absolute-pressure units plus any unit
            // convertible to absolute pressure, grouped by type below.
            _pressureUnitsView = CollectionViewSource.GetDefaultView(Unit.AllUnits
                .Where(a => a.Type == UnitType.AbsolutePressure || a.ConversionTypes.Contains(UnitType.AbsolutePressure))
                .ToList());
            _pressureUnitsView.GroupDescriptions.Add(new PropertyGroupDescription("Type"));

            // Restores the saved selections by matching model slots 0 and 1, so both slots must
            // exist. Both lookups use the temperature-filtered view. A saved channel that is
            // absent from the report leaves its selection null.
            _selectedDryBulbChannel = DryBulbChannelsView.OfType<DatasetViewState>().FirstOrDefault(ds =>
                ds.Dataset == MathChannel.Datasets[0] && ds.ChannelIndex == MathChannel.ChannelIndices[0]);
            _selectedWetBulbChannel = DryBulbChannelsView.OfType<DatasetViewState>().FirstOrDefault(ds =>
                ds.Dataset == MathChannel.Datasets[1] && ds.ChannelIndex == MathChannel.ChannelIndices[1]);
            // A saved LCS source is kept only if its device can be recovered from a restored
            // temperature channel, with dry bulb tried first. Otherwise the model is switched to
            // separate channels.
            if (MathChannel.TemperatureSource == TemperatureSource.LCSDevice)
            {
                _selectedLCSDevice = _selectedDryBulbChannel?.Dataset.Device ?? _selectedWetBulbChannel?.Dataset.Device;
                if (_selectedLCSDevice == null)
                    MathChannel.TemperatureSource = TemperatureSource.Channels;
            }

            // Slot 2 is read only in channel mode. If that channel is no longer in the report, the
            // model switches to a fixed pressure value.
            if (MathChannel.PressureSource == PressureSource.Channel)
            {
                _selectedPressureChannel = ReportChannels.FirstOrDefault(ds =>
                    ds.Dataset == MathChannel.Datasets[2] && ds.ChannelIndex == MathChannel.ChannelIndices[2]);

                if (_selectedPressureChannel == null) MathChannel.PressureSource = PressureSource.Value;
            }
        }

        public ICollectionView DryBulbChannelsView => _dryBulbChannelsView;

        public ICollectionView WetBulbChannelsView => _wetBulbChannelsView;

        public ICollectionView PressureChannelsView => _pressureChannelsView;

        public ICollectionView PressureUnitsView => _pressureUnitsView;

        public IEnumerable<Device> LCSDevices => _lcsDevices;

        /// <summary>
        /// Switching to LCSDevice refills both temperature slots from the selected device.
        /// Switching back to channels keeps the current selections as they are.
        /// </summary>
        public TemperatureSource TemperatureSource
        {
            get => MathChannel.TemperatureSource;
            set
            {
                if (MathChannel.TemperatureSource == value)
                    return;

                MathChannel.TemperatureSource = value;
                if (value == TemperatureSource.LCSDevice)
                    UpdateTemperatureChannelsFromDevice();
                OnPropertyChanged(nameof(TemperatureSource));
            }
        }
        public PressureSource PressureSource
        {
            get => MathChannel.PressureSource;
            set
            {
                if (MathChannel.PressureSource == value)
                    return;

                // Slot 2 is written before the source itself changes. Entering channel mode
                // reassigns the remembered channel, using index -1 when there is none. Leaving
                // channel mode clears slot 2.
                if (value == PressureSource.Channel)
                    MathChannel.AssignDataset(_selectedPressureChannel?.Dataset, _selectedPressureChannel?.ChannelIndex ?? -1, 2);
                else
                    MathChannel.ClearDataset(2);
                MathChannel.PressureSource = value;
                OnPropertyChanged(nameof(PressureSource));
            }
        }
        public DatasetViewState SelectedDryBulbChannel
        {
            get => _selectedDryBulbChannel;
            set
            {
                if (Equals(_selectedDryBulbChannel, value))
                    return;
                _selectedDryBulbChannel = value;
                OnPropertyChanged(nameof(SelectedDryBulbChannel));
                // Re-applies the wet-bulb view's filter and grouping after the dry-bulb choice
                // changes.
                WetBulbChannelsView.Refresh();
                // A null selection is stored in slot 0 with a null dataset and index -1.
                MathChannel.AssignDataset(_selectedDryBulbChannel?.Dataset, _selectedDryBulbChannel?.ChannelIndex ?? -1, 0);
            }
        }
        public DatasetViewState SelectedWetBulbChannel
        {
            get => _selectedWetBulbChannel;
            set
            {
                if (Equals(_selectedWetBulbChannel, value))
                    return;
                _selectedWetBulbChannel = value;
                OnPropertyChanged(nameof(SelectedWetBulbChannel));
                DryBulbChannelsView.Refresh();
                MathChannel.AssignDataset(_selectedWetBulbChannel?.Dataset, _selectedWetBulbChannel?.ChannelIndex ?? -1, 1);
            }
        }
        public DatasetViewState SelectedPressureChannel
        {
            get => _selectedPressureChannel;
            set
            {
                // Choices made while pressure comes from a value are ignored. The field therefore
                // keeps the last channel picked in channel mode, ready for the PressureSource
                // setter to reassign.
                if (Equals(_selectedPressureChannel, value) || MathChannel.PressureSource != PressureSource.Channel)
                    return;
                _selectedPressureChannel = value;
                OnPropertyChanged(nameof(SelectedPressureChannel));
                MathChannel.AssignDataset(_selectedPressureChannel?.Dataset, _selectedPressureChannel?.ChannelIndex ?? -1, 2);
            }
        }
        public Device SelectedLCSDevice
        {
            get => _selectedLCSDevice;
            set
            {
                // A device choice is ignored unless the temperature source is LCSDevice.
                if (Equals(_selectedLCSDevice, value) || MathChannel.TemperatureSource != TemperatureSource.LCSDevice)
                    return;
                _selectedLCSDevice = value;
                OnPropertyChanged(nameof(SelectedLCSDevice));
                UpdateTemperatureChannelsFromDevice();
            }
        }
        /// <summary>
        /// Goes through the public setters, so each slot gets its notification, view refresh and
        /// AssignDataset call. For example, a device whose report channels include indices 0 and 1
        /// yields dry bulb = index 0 and wet bulb = index 1. A missing index sets that selection to
        /// null. A null device clears both selections.
        /// </summary>
        private void UpdateTemperatureChannelsFromDevice()
        {
            if (_selectedLCSDevice != null)
            {
                SelectedDryBulbChannel =
                    ReportChannels.FirstOrDefault(c => c.ChannelIndex == 0 && c.Dataset.Device == _selectedLCSDevice);
                SelectedWetBulbChannel =
                    ReportChannels.FirstOrDefault(c => c.ChannelIndex == 1 && c.Dataset.Device == _selectedLCSDevice);
            }
            else
            {
                SelectedWetBulbChannel = null;
                SelectedDryBulbChannel = null;
            }
        }
    }
}
