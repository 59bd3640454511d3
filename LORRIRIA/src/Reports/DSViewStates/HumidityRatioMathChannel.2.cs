using VelleNix;
using VelleNix.Units;
using MTCommon.Extensions;
using LORRIRIA.Reports.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using static VelleNix.Units.Unit;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Base class for Humidity Ratio calculations
    /// </summary>
    [Serializable]
    public abstract class HumidityRatioMathChannel : DSViewStateMultiMathChannel
    {
        /// <summary>
        /// These names are the serialized keys; renaming any of them stops older saved channels
        /// from restoring that field.
        /// </summary>
        private const string PressureValueSerializationName = "Pressurevalue";
        private const string PressureUnitSerializationName = "PressureUnit";
        private const string TemperatureSourceSerializationName = "TemperatureSource";
        private const string PressureSourceSerializationName = "PressureSource";

        /// <summary>
        /// -1 marks a slot with no channel chosen and is also what ClearDataset assigns.
        /// </summary>
        private const int DefaultChannelIndex = -1;

        /// <summary>
        /// The clamp range for both bulb temperatures before the psychrometric call; readings
        /// outside it are pinned to the bounds rather than rejected.
        /// </summary>
        private const double MinDryBulbTemperatureCelsius = -100.0;
        private const double MaxDryBulbTemperatureCelsius = 200.0;

        /// <summary>
        /// Indicates the index into <see cref="DSViewStateMathChannel.Datasets"/> containing the Dry Bulb temperature
        /// </summary>
        public const int DryBulbIndex = 0;

        /// <summary>
        /// Indicates the index into <see cref="DSViewStateMathChannel.Datasets"/> containing the Wet Bulb temperature
        /// </summary>
        public const int WetBulbIndex = 1;

        /// <summary>
        /// Indicates the index into <see cref="DSViewStateMathChannel.Datasets"/> containing the Pressure
        /// </summary>
        public const int PressureIndex = 2;

        /// <summary>
        /// Cached wrapper over channelIndices, created on first access so it reflects later
        /// in-place changes.
        /// </summary>
        private ReadOnlyCollection<int> _readOnlyChannelIndices;

        private double _pressureValue;
        private Unit _pressureUnit;
        private TemperatureSource _temperatureSource;
        private PressureSource _pressureSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="HumidityRatioMathChannel" /> class.
        /// </summary>
        public HumidityRatioMathChannel()
        {
            TemperatureSource = TemperatureSource.Channels;
            PressureSource = PressureSource.Value;
            PressureUnit = PascalsA.Instance;
            // The default is one atmosphere converted into pascals, so the value and unit start
            // consistent.
            PressureValue = AtmospheresA.Instance.Convert(1, PressureUnit);
            // Three fixed slots, dry bulb, wet bulb and pressure, must exist before any
            // AssignDataset call, because that method ignores indices beyond the count.
            _Datasets.AddMany(Enumerable.Repeat((Dataset)null, 3));
            channelIndices.AddRange(Enumerable.Repeat(DefaultChannelIndex, 3));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HumidityRatioMathChannel"/> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        protected HumidityRatioMathChannel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Keys are matched by name, so missing entries leave the field at its default and
            // unknown entries are skipped.
            foreach (SerializationEntry field in info)
            {
                switch (field.Name)
                {
                    case TemperatureSourceSerializationName:
                        _temperatureSource = (TemperatureSource)info.GetValue(field.Name, typeof(TemperatureSource));
                        break;
                    case PressureSourceSerializationName:
                        _pressureSource = (PressureSource)info.GetValue(field.Name, typeof(PressureSource));
                        break;
                    case PressureValueSerializationName:
                        _pressureValue = info.GetDouble(field.Name);
                        break;
                    case PressureUnitSerializationName:
                        // A null unit is never written, so a saved channel without a unit restores
                        // with _pressureUnit null.
                        _pressureUnit = Unit.GetUnitFromBase((UnitBase)info.GetValue(field.Name, typeof(UnitBase)));
                        break;
                }
            }
            // Values are rebuilt from the restored settings, then Modified is cleared so loading
            // does not count as an edit.
            Recalculate();
            Modified = false;
        }

        /// <summary>
        /// Gets or sets the atmosheric pressure value.
        /// </summary>
        /// <value>The atmosheric pressure value.</value>
        public double PressureValue
        {
            get { return _pressureValue; }
            set
            {
                if (_pressureValue == value)
                    return;
                _pressureValue = value;
                OnPropertyChanged(nameof(PressureValue));
                // A fixed pressure change only matters when the value is the pressure source; in
                // channel mode no recalculation is needed.
                if (PressureSource == PressureSource.Value)
                    Recalculate();
                Modified = true;
            }
        }

        /// <summary>
        /// Gets or sets the atmosheric pressure units.
        /// </summary>
        /// <value>The atmosheric pressure units.</value>
        public Unit PressureUnit
        {
            get { return _pressureUnit; }
            set
            {
                if (_pressureUnit == value)
                    return;
                _pressureUnit = value;
                OnPropertyChanged(nameof(PressureUnit));
                if (PressureSource == PressureSource.Value)
                    Recalculate();
                Modified = true;
            }
        }

        /// <summary>
        /// Specifies where to find the temperature measurement in the channels collections.
        /// </summary>
        /// <value>The temperature source.</value>
        public TemperatureSource TemperatureSource
        {
            get { return _temperatureSource; }
            set
            {
                if (_temperatureSource == value)
                    return;
                _temperatureSource = value;
                OnPropertyChanged(nameof(TemperatureSource));
                Recalculate();
                Modified = true;
            }
        }

        /// <summary>
        /// Specifies where to find the pressure measurement in the channels collections.
        /// </summary>
        /// <value>The pressure source.</value>
        public PressureSource PressureSource
        {
            get { return _pressureSource; }
            set
            {
                if (_pressureSource == value)
                    return;
                _pressureSource = value;
                OnPropertyChanged(nameof(PressureSource));
                Recalculate();
                Modified = true;
            }
        }

        internal ReadOnlyCollection<int> ChannelIndices
        {
            get
            {
                // Lazily built once; the wrapper is read-only, but it tracks channelIndices as
                // those entries change.
                return _readOnlyChannelIndices ??
                    (_readOnlyChannelIndices = new ReadOnlyCollection<int>(channelIndices));
            }
        }

        /// <summary>
        /// Determines whether the specified dataset has been selected
        /// </summary>
        /// <param name="dataset">The dataset to check.</param>
        /// <param name="channelIndex">Index of the channel to check.</param>
        /// <param name="dataIndex">Index of the data set to check.</param>
        /// <returns><c>true</c> if the specified dataset has been selected; otherwise, <c>false</c>.</returns>
        public bool HasDataset(Dataset dataset, int channelIndex, int dataIndex)
        {
            // Both the dataset and the channel must match, since one dataset can supply several
            // channels.
            return dataIndex < _Datasets.Count && _Datasets[dataIndex] == dataset &&
                channelIndices[dataIndex] == channelIndex;
        }

        /// <summary>
        /// Assigns the specified dataset to the specified index.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <param name="channelIndex">Index of the channel to check.</param>
        /// <param name="dataIndex">Index of the data set to check.</param>
        public void AssignDataset(Dataset dataset, int channelIndex, int dataIndex)
        {
            // Out-of-range indices are silently ignored.
            if (dataIndex >= _Datasets.Count)
                return;
            var dsrdDs = _Datasets[dataIndex];
            var chIndex = channelIndices[dataIndex];
            if (dsrdDs == dataset && chIndex == channelIndex)
                return;
            // Unhook the old dataset before hooking the new one so updates never fire twice or
            // keep a stale source live.
            if (dsrdDs != null)
                dsrdDs.DataPointsAdded -= set_DataPointAdded;
            if (dataset != null)
                dataset.DataPointsAdded += set_DataPointAdded;
            _Datasets[dataIndex] = dataset;
            channelIndices[dataIndex] = channelIndex;
            // Changing the pressure slot while the fixed value is in use does not affect results,
            // so the recalculation is skipped.
            if (dataIndex != PressureIndex || PressureSource == PressureSource.Channel)
                Recalculate();
        }

        /// <summary>
        /// Clears the specified dataset assignment.
        /// </summary>
        /// <param name="dataIndex">Index of the data.</param>
        public void ClearDataset(int dataIndex)
        {
            AssignDataset(null, DefaultChannelIndex, dataIndex);
        }

        /// <summary>
        /// Gets the unit of the specified dataset index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Unit.</returns>
        protected override Unit GetUnit(int index)
        {
            // Any index other than the three slots falls back to the channel's own unit.
            var returnUnit = Unit;
            switch (index)
            {
                case DryBulbIndex:
                case WetBulbIndex:
                    returnUnit = TemperatureC.Instance;
                    break;
                case PressureIndex:
                    switch (PressureSource)
                    {
                        default:
                            returnUnit = PascalsA.Instance;
                            break;
                        case PressureSource.Channel:
                            var channelIndex = channelIndices[PressureIndex];
                            // A missing pressure dataset falls back to absolute pascals, matching
                            // the fixed-value case.
                            returnUnit = Datasets[PressureIndex]?.Device.Channels[channelIndex].DisplayUnit ?? PascalsA.Instance;
                            break;
                    }
                    break;
            }
            return returnUnit;
        }

        /// <summary>
        /// Returns the minimum length of the source datasets
        /// </summary>
        /// <returns>System.Int32.</returns>
        protected override int GetSetLength()
        {
            // Without both temperatures no point can be computed, so the result is empty; pressure
            // is only required in channel mode.
            if (Datasets[DryBulbIndex] == null || Datasets[WetBulbIndex] == null)
                return 0;
            if (PressureSource == PressureSource.Channel && Datasets[PressureIndex] == null)
                return 0;
            return base.GetSetLength();
        }

        /// <inheritdoc />
        protected override bool CanAddChannel(Dataset d, int channel)
        {
            return true;
        }

        /// <summary>
        /// Performs the actual humidity ratio calculation.
        /// </summary>
        /// <param name="values">The list of values</param>
        /// <returns>System.Double.</returns>
        protected override double DoCalculation(IList<double> values)
        {
            var tempC = values[DryBulbIndex];
            var wbTempC = values[WetBulbIndex];
            var pressurePascals = values[PressureIndex];

            // A missing temperature yields NaN for that point instead of a clamped value.
            if (double.IsNaN(tempC) || double.IsNaN(wbTempC))
                return double.NaN;
            tempC = Math.Min(tempC, MaxDryBulbTemperatureCelsius);
            tempC = Math.Max(tempC, MinDryBulbTemperatureCelsius);
            wbTempC = Math.Min(wbTempC, MaxDryBulbTemperatureCelsius);
            wbTempC = Math.Max(wbTempC, MinDryBulbTemperatureCelsius);
            // Wet bulb is capped at dry bulb, so a wet-bulb reading above dry bulb is computed as
            // saturation.
            wbTempC = Math.Min(wbTempC, tempC);
            // A NaN pressure sample, or the fixed-value source, falls back to PressureValue
            // in PressureUnit converted to pascals.
            if (double.IsNaN(pressurePascals) || PressureSource != PressureSource.Channel)
            {
                pressurePascals = PressureUnit.Convert(PressureValue, PascalsA.Instance);
            }
            else if (PressureSource == PressureSource.Channel)
            {
                var pressureUnit = GetUnit(PressureIndex);
                // Gauge readings are converted to gauge pascals and then raised by one atmosphere;
                // for example, 0 gauge becomes about 101325 Pa absolute.
                if (pressureUnit.Type == UnitType.Pressure_Gauge)
                    pressurePascals = pressureUnit.Convert(pressurePascals, PascalsG.Instance) +
                        AtmospheresG.Instance.Convert(1, PascalsG.Instance);
                else
                    pressurePascals = pressureUnit.Convert(pressurePascals, PascalsA.Instance);
            }
            // PsychroLib is set up in SI, so it expects °C and Pa here.
            var humidityRatio = _calc.GetHumRatioFromTWetBulb(tempC, wbTempC, pressurePascals);
            return ConvertFromHumidityRatio(humidityRatio, tempC, wbTempC, pressurePascals);
        }

        /// <summary>
        /// Returns the conversion from humidity ratio to the appropriate value
        /// </summary>
        /// <param name="humidityRatio">The humidity ratio.</param>
        /// <param name="dryBulbTemperatureCelsius">Dry bulb temperature in Celsius.</param>
        /// <param name="wetBulbTemperatureCelsius">Wet bulb temperature in Celsius.</param>
        /// <param name="pressurePascals">Pressure in Pascals.</param>
        /// <returns>System.Double.</returns>
        protected abstract double ConvertFromHumidityRatio(double humidityRatio, double dryBulbTemperatureCelsius,
            double wetBulbTemperatureCelsius, double pressurePascals);

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(TemperatureSourceSerializationName, TemperatureSource);
            info.AddValue(PressureSourceSerializationName, PressureSource);
            info.AddValue(PressureValueSerializationName, PressureValue);
            // The unit is stored by its base and rebuilt with GetUnitFromBase when the channel is
            // restored.
            if (PressureUnit != null)
                info.AddValue(PressureUnitSerializationName, PressureUnit.Base);
        }

        /// <summary>
        /// The psychrometric calculator
        /// </summary>
        protected PsychroLib.Psychrometrics _calc = new PsychroLib.Psychrometrics(PsychroLib.UnitSystem.SI);
    }
}
