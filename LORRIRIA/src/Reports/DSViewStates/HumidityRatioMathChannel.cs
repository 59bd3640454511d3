/*
 * Computes a psychrometric value for each sample from dry-bulb and wet-bulb temperature channels
 * and a pressure, which comes either from a fixed value or from a third channel. AssignDataset
 * fills three dataset slots (dry bulb, wet bulb, pressure), moves the DataPointsAdded handler to
 * the new dataset and recalculates. The property setters also recalculate when a change can alter
 * the result. DoCalculation clamps the temperatures, turns the pressure into absolute pascals,
 * gets a humidity ratio from PsychroLib and passes it to ConvertFromHumidityRatio in the subclass.
 * GetObjectData and the serialization constructor write and read the four settings under the same
 * names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Reports;
using LORRIRIA.Workflows;

namespace LORRIRIA.Reports.DSViewStates
{
	[Serializable]
	public abstract class HumidityRatioMathChannel : DSViewStateMultiMathChannel
	{
		private const string PressureValueSerializationName = "Pressurevalue";

		private const string PressureUnitSerializationName = "PressureUnit";

		private const string TemperatureSourceSerializationName = "TemperatureSource";

		private const string PressureSourceSerializationName = "PressureSource";

		/// <summary>
		/// Channel index stored for an empty slot; ClearDataset writes it back.
		/// </summary>
		private const int DefaultChannelIndex = -1;

		/// <summary>
		/// DoCalculation clamps both temperatures to this range, in Celsius.
		/// </summary>
		private const double MinDryBulbTemperatureCelsius = -100.0;

		private const double MaxDryBulbTemperatureCelsius = 200.0;

		/// <summary>
		/// Slot positions, shared by _Datasets, channelIndices and the values list passed to
		/// DoCalculation.
		/// </summary>
		public const int DryBulbIndex = 0;

		public const int WetBulbIndex = 1;

		public const int PressureIndex = 2;

		private ReadOnlyCollection<int> _readOnlyChannelIndices;

		/// <summary>
		/// The SI unit system means Celsius and pascals, which are the units DoCalculation passes
		/// in.
		/// </summary>
		protected PsychroLib.Psychrometrics _calc = new PsychroLib.Psychrometrics(PsychroLib.UnitSystem.SI);

		private double _pressureValue;

		private VelleNix.Units.Unit _pressureUnit;

		private TemperatureSource _temperatureSource;

		private PressureSource _pressureSource;

		public double PressureValue
		{
			
			get
			{
				
				return _pressureValue;
			}
			set
			{
				if (_pressureValue != value)
				{
					_pressureValue = value;

					base.OnPropertyChanged("PressureValue");
					// The value and unit are used only while the Value source is active, so a
					// change under the Channel source needs no recalculation.
					if (PressureSource == PressureSource.Value)
					{
						Recalculate();
					}
					

					Modified = true;
				}
			}
		}

		public VelleNix.Units.Unit PressureUnit
		{
			
			get
			{
				
				return _pressureUnit;
			}
			set
			{
				if (_pressureUnit != value)
				{
					_pressureUnit = value;
					
					base.OnPropertyChanged("PressureUnit");
					if (PressureSource == PressureSource.Value)
					{
						Recalculate();
					}
					
					Modified = true;
				}
			}
		}

		public TemperatureSource TemperatureSource
		{
			
			get
			{
				
				return _temperatureSource;
			}
			set
			{
				if (_temperatureSource != value)
				{
					_temperatureSource = value;
					
					base.OnPropertyChanged("TemperatureSource");
					Recalculate();
					
					Modified = true;
				}
			}
		}

		public PressureSource PressureSource
		{
			
			get
			{
				
				return _pressureSource;
			}
			set
			{
				if (_pressureSource != value)
				{
					_pressureSource = value;
					
					base.OnPropertyChanged("PressureSource");
					// Switching source changes where pressure comes from, so the result is always
					// recalculated.
					Recalculate();
					
					Modified = true;
				}
			}
		}

		internal ReadOnlyCollection<int> ChannelIndices
		{
			get
			{
				// The wrapper is built once over the live channelIndices list, so later writes to
				// that list show through it.
				return _readOnlyChannelIndices ?? (_readOnlyChannelIndices = new ReadOnlyCollection<int>(channelIndices));
			}
		}

		public HumidityRatioMathChannel()
		{
			TemperatureSource = TemperatureSource.Channels;
			PressureSource = PressureSource.Value;
			PressureUnit = VelleNix.Units.PascalsA.Instance;
			// The default pressure is 1 atm converted to absolute pascals, about 101325.
			PressureValue = VelleNix.Units.AtmospheresA.Instance.Convert(1.0, PressureUnit);
			// Three empty slots and three -1 indices give HasDataset and AssignDataset valid
			// positions to index before any dataset is chosen.
			_Datasets.AddMany(Enumerable.Repeat<VelleNix.Dataset>(null, 3));
			channelIndices.AddRange(Enumerable.Repeat(DefaultChannelIndex, 3));
		}

		protected HumidityRatioMathChannel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Entries are scanned rather than fetched by name, so a key that is absent leaves its
			// field at the default instead of throwing.
			foreach (SerializationEntry item in info)
			{
				if (item.Name == "TemperatureSource")
				{
					_temperatureSource = (TemperatureSource)info.GetValue(item.Name, typeof(TemperatureSource));
				}
				else if (item.Name == "PressureSource")
				{
					_pressureSource = (PressureSource)info.GetValue(item.Name, typeof(PressureSource));
				}
				else if (item.Name == "Pressurevalue")
				{
					_pressureValue = info.GetDouble(item.Name);
				}
				else if (item.Name == "PressureUnit")
				{
					_pressureUnit = VelleNix.Units.Unit.GetUnitFromBase((VelleNix.Units.UnitBase)info.GetValue(item.Name, typeof(VelleNix.Units.UnitBase)));
				}
			}
			Recalculate();
			// Cleared after Recalculate so that loading is not seen as an edit.
			Modified = false;
		}

		public bool HasDataset(VelleNix.Dataset dataset, int channelIndex, int dataIndex)
		{
			if (dataIndex >= _Datasets.Count)
			{
				return false;
			}
			// A match needs the same dataset and the same channel; a dataIndex past the slots
			// gives false.
			if (_Datasets[dataIndex] == dataset)
			{
				return channelIndices[dataIndex] == channelIndex;
			}
			return false;
		}

		public void AssignDataset(VelleNix.Dataset dataset, int channelIndex, int dataIndex)
		{
			if (dataIndex >= _Datasets.Count)
			{
				return;
			}
			VelleNix.Dataset previousDataset = _Datasets[dataIndex];
			int previousChannelIndex = channelIndices[dataIndex];
			// Work is done only when the dataset or the channel changes. The handler then moves
			// from the old dataset to the new one, so only assigned datasets push updates.
			if (previousDataset != dataset || previousChannelIndex != channelIndex)
			{
				if (previousDataset != null)
				{
					previousDataset.DataPointsAdded -= set_DataPointAdded;
				}
				if (dataset != null)
				{
					dataset.DataPointsAdded += set_DataPointAdded;
				}
				_Datasets[dataIndex] = dataset;
				channelIndices[dataIndex] = channelIndex;
				// A change in the pressure slot affects the result only under the Channel source.
				if (dataIndex != PressureIndex || PressureSource == PressureSource.Channel)
				{
					Recalculate();
				}
			}
		}

		public void ClearDataset(int dataIndex)
		{
			AssignDataset(null, DefaultChannelIndex, dataIndex);
		}

		protected override VelleNix.Units.Unit GetUnit(int index)
		{
			switch (index)
			{
			default:
				return Unit;
			case DryBulbIndex:
			case WetBulbIndex:
				return VelleNix.Units.TemperatureC.Instance;
			case PressureIndex:
			{
				// Under Channel, the unit is the display unit of the chosen device channel. An
				// empty slot falls back to absolute pascals.
				switch (PressureSource)
				{
				default:
					return VelleNix.Units.PascalsA.Instance;
				case PressureSource.Channel:
				{
					int channelIndex = channelIndices[PressureIndex];
					return Datasets[PressureIndex]?.Device.Channels[channelIndex].DisplayUnit ?? VelleNix.Units.PascalsA.Instance;
				}
				}
			}
			}
		}

		protected override int GetSetLength()
		{
			VelleNix.Dataset dryBulbDataset = Datasets[DryBulbIndex];
			VelleNix.Dataset wetBulbDataset = Datasets[WetBulbIndex];
			// No samples are produced until both temperature slots are filled, and also the
			// pressure slot under the Channel source.
			if (dryBulbDataset == null || wetBulbDataset == null)
			{
				return 0;
			}
			if (PressureSource == PressureSource.Channel && Datasets[PressureIndex] == null)
			{
				return 0;
			}
			return base.GetSetLength();
		}

		protected override bool CanAddChannel(VelleNix.Dataset d, int channel)
		{
			return true;
		}

		protected override double DoCalculation(IList<double> values)
		{
			double dryBulb = values[DryBulbIndex];
			double wetBulb = values[WetBulbIndex];
			double pressure = values[PressureIndex];
			VelleNix.Units.Unit pressureUnit = PressureUnit;
			if (double.IsNaN(dryBulb) || double.IsNaN(wetBulb))
			{
				return double.NaN;
			}
			// Example: a dry bulb of 250 becomes 200. A wet bulb of 30 with a dry bulb of 20
			// becomes 20, so the wet bulb never exceeds the dry bulb.
			dryBulb = Math.Min(dryBulb, MaxDryBulbTemperatureCelsius);
			dryBulb = Math.Max(dryBulb, MinDryBulbTemperatureCelsius);
			wetBulb = Math.Min(wetBulb, MaxDryBulbTemperatureCelsius);
			wetBulb = Math.Max(wetBulb, MinDryBulbTemperatureCelsius);
			wetBulb = Math.Min(wetBulb, dryBulb);
			// A NaN pressure slot, or the Value source, falls back to the fixed PressureValue,
			// converted from PressureUnit to absolute pascals. Under the Value source a dataset
			// left in the pressure slot is not used.
			if (double.IsNaN(pressure) || PressureSource != PressureSource.Channel)
			{
				pressure = pressureUnit.Convert(PressureValue, VelleNix.Units.PascalsA.Instance);
			}
			else if (PressureSource == PressureSource.Channel)
			{
				VelleNix.Units.Unit unit = GetUnit(PressureIndex);
				// A gauge reading is made absolute by adding one atmosphere. For example, 0 gauge
				// becomes 0 Pa plus about 101325 Pa.
				if (unit.Type == VelleNix.Units.UnitType.GagePressure)
				{
					pressure = unit.Convert(pressure, VelleNix.Units.PascalsG.Instance) + VelleNix.Units.AtmospheresG.Instance.Convert(1.0, VelleNix.Units.PascalsG.Instance);
				}
				else
				{
					pressure = unit.Convert(pressure, VelleNix.Units.PascalsA.Instance);
				}
			}
			double humRatioFromTWetBulb = _calc.GetHumRatioFromTWetBulb(dryBulb, wetBulb, pressure);
			// The subclass turns the ratio into its own output and gets the clamped temperatures
			// and the absolute pressure for use in that step.
			return ConvertFromHumidityRatio(humRatioFromTWetBulb, dryBulb, wetBulb, pressure);
		}

		protected abstract double ConvertFromHumidityRatio(double humidityRatio, double dryBulbTemperatureCelsius, double wetBulbTemperatureCelsius, double pressurePascals);

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("TemperatureSource", TemperatureSource);
			info.AddValue("PressureSource", PressureSource);
			info.AddValue("Pressurevalue", PressureValue);
			// If no unit is set, the key is not written, and reading it back leaves _pressureUnit
			// null.
			if (PressureUnit != null)
			{
				info.AddValue("PressureUnit", PressureUnit.Base);
			}
		}

		public override bool IsSimilarTo(ViewStateMathChannel other)
		{
			if (!base.IsSimilarTo(other))
			{
				return false;
			}
			HumidityRatioMathChannel humidityRatioMathChannel = other as HumidityRatioMathChannel;
			// Channels are similar only when the base checks pass and all four pressure and
			// temperature settings match.
			if (PressureValue != humidityRatioMathChannel.PressureValue || PressureUnit != humidityRatioMathChannel.PressureUnit || TemperatureSource != humidityRatioMathChannel.TemperatureSource)
			{
				return false;
			}
			return PressureSource == humidityRatioMathChannel.PressureSource;
		}
	}
}
