/*
 * Keeps one value in two units at once: the display value in Unit and a base value in BaseUnit. A
 * change to either side is converted into the other. When the display unit changes, the code
 * re-picks the plotter and converts the value. When a provider's Unit or Visible changes, the line
 * re-picks its plotter and decides whether it can be shown. It then follows the unit of a provider
 * on that plotter and refreshes its precision and resolution from the visible providers that share
 * its plotter and unit. Only BaseValue, BaseUnit and Unit are serialized, and the line's state is
 * rebuilt from those on load.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using VelleNix.Units;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
	[Serializable]
	public sealed class FixedValueLine : ValueLine
	{
		#region Private Fields

		private double _baseValue;
		/// <summary>
		/// Held in the current display Unit, while _baseValue is held in BaseUnit.
		/// </summary>
		private double _value;
		private Unit _baseUnit;

		#endregion

		#region Identity

		public override string Name
		{
			get { return Properties.LineManagementRes.FixedValueLineName; }
		}

		public override string Description
		{
			get { return Properties.LineManagementRes.FixedValueLineDesc; }
		}

		#endregion

		#region Properties

		public double BaseValue
		{
			get { return _baseValue; }
			set
			{
				if (_baseValue == value) return;
				_baseValue = value;
				OnPropertyChanged("BaseValue");
			}
		}

		public Unit BaseUnit
		{
			get { return _baseUnit; }
			set
			{
				if (_baseUnit.Matches(value)) return;
				_baseUnit = value;
				// Changing the base unit also moves the display unit to it.
				this.Unit = value;
				OnPropertyChanged("BaseUnit");
			}
		}

		public double Value
		{
			get { return _value; }
			set
			{
				if (_value == value) return;

				// The value goes through the base display-value handling, and the stored field
				// takes DisplayValue back from it, so _value holds what the base produced rather
				// than the raw input.
				OnDisplayValueChanged(value);
				this._value = this.DisplayValue;
				OnPropertyChanged("Value");
			}
		}

		protected override string DefaultDisplayLabel
		{
			get { return string.Empty; }
		}
		protected override bool CanDrag
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region Constructors

		private FixedValueLine(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Walking the entries by name means a stream that lacks any of the three keys still
			// loads, leaving that member at its default.
			var enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var entry = enumerator.Current;
				switch (entry.Name)
				{
					case "BaseValue":
						this.BaseValue = info.GetDouble(entry.Name);
						break;
					case "BaseUnit":
						this._baseUnit = (Unit)info.GetValue(entry.Name, typeof(Unit));
						break;
					case "Unit":
						this.Unit = (Unit)info.GetValue(entry.Name, typeof(Unit));
						break;
				}
			}

			this.CanBeVisible = true;
			// When the saved base unit is an EngineeringUnit equal to the display unit, the saved
			// base value becomes the display value, the base unit is swapped for its
			// ReferenceUnit, and the base value is recomputed in that unit.
			if (_baseUnit is EngineeringUnit && this._baseUnit.Matches(this.Unit))
			{
				this.Value = this.BaseValue;
				this._baseUnit = ((EngineeringUnit)_baseUnit).ReferenceUnit;
				this.UpdateBaseValue();
			}
		}

		#endregion

		#region Methods

		internal void UpdateBaseValue()
		{
			// This normally converts the display value into BaseUnit. When BaseUnit is a
			// temperature and the display unit is of another type, _value is copied unchanged; for
			// example, 20 stays 20.
			this._baseValue = this.Unit.Type != this.BaseUnit.Type && this.BaseUnit.Type == UnitType.Temperature 
				? _value 
				: this.Unit.Convert(this._value, this.BaseUnit);
		}


		private void UpdateValue(Unit oldUnit = null)
		{
			// The line is hidden when a unit is missing, or when the display unit is neither of
			// BaseUnit's type nor among its engineering-unit conversions.
			if (this.BaseUnit != null && this.Unit != null)
			{
				// Only change if the base unit is the same unit type as the
				// new units, or if the new unit is compatible   
				if (this.BaseUnit.Type == this.Unit.Type ||
					this.BaseUnit.AllConversionsEU().Contains(this.Unit))
				{
					this.CanBeVisible = true;
					// If it's not a temperature line, or it's in Kelvin, convert
					// the base value.  Otherwise convert from the old unit when its
					// type is unchanged, else take the base value as it is
					if (!(this.BaseUnit is ITemp) || (BaseUnit.Type == UnitType.Kelvin))
					{
						this.Value = Round(BaseUnit.Convert(this.BaseValue, this.Unit));
					}
					else if (oldUnit != null && oldUnit.Type == this.Unit.Type)
					{
						// For a non-Kelvin temperature, the current value is converted from the
						// previous unit only when that unit had the same type. Otherwise BaseValue
						// is taken as it stands.
						this.Value = oldUnit.Convert(this.Value, this.Unit);
					}
					else
					{
						this.Value = this.BaseValue;
					}
				}
				else
				{ this.CanBeVisible = false; }
			}
			else
			{ this.CanBeVisible = false; }

		}

		protected override void OnUnitChanged(Unit oldUnit, Unit newUnit)
		{
			// The plotter is chosen for the new unit before the base reacts and before the value
			// is recomputed from BaseValue.
			this.UpdatePlotter();
			base.OnUnitChanged(oldUnit, newUnit);
			UpdateValue(oldUnit);
		}

		protected override void ProcessLineValue(double value)
		{
			base.ProcessLineValue(value);

			// After the base processes a dragged or entered value, the display value is read back
			// and the base value is recomputed, so both sides stay in step.
			this._value = this.DisplayValue;
			this.OnPropertyChanged("Value");

			this.UpdateBaseValue();
		}

		protected override int GetPrecision()
		{
			var dataGraphProviderSeries = Report.Providers.Where(p => p.Visible && p.Plotter == this.Plotter && p.View.Unit == this.Unit);
			// The largest precision wins; with providers at precision 1 and 3 this returns 3, and
			// with no matching provider it returns 2.
			return dataGraphProviderSeries.Count() > 0 ? dataGraphProviderSeries.Max(a => a.View.Precision) : 2;
		}

		protected override double GetResolution(double precision)
		{
			var dataGraphProviderSeries = Report.Providers.Where(p => p.Visible && p.Plotter == this.Plotter && p.View.Unit == this.Unit);
			// A provider's resolution is used only when exactly one provider matches, otherwise
			// the base calculation applies.
			return dataGraphProviderSeries.Count() == 1 ? dataGraphProviderSeries.First().View.Resolution : base.GetResolution(precision);
		}

		private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var ch in e.NewItems.OfType<ViewStateBase>())
				{
					ch.PropertyChanged += channel_PropertyChanged;
				}
			}

			if (e.OldItems != null)
			{
				foreach (var ch in e.OldItems.OfType<ViewStateBase>())
				{
					ch.PropertyChanged -= channel_PropertyChanged;
				}
				// Visibility is recomputed only when channels are removed.
				this.CanBeVisible = Report.Children.Any(c => c.Visible && c.Unit == this.Unit);
			}

			this.UpdatePrecisionResolution();
		}

		private void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Unit":
				case "Visible":
					if (this.Report != null && this.Plotter != null)
					{
						// A new plotter is chosen when the current one is hidden or is not a
						// DependentPlotter.
						if (Plotter.Visibility != System.Windows.Visibility.Visible || Plotter as Microsoft.Research.DynamicDataDisplay.DependentPlotter == null)
						{ this.UpdatePlotter(); }
						IEnumerable<Unit> compatibleUnits = this.BaseUnit.AllConversionsEU();
						var plotterProviders = Report.Providers
							.Where(a => a.Visible && a.Plotter == this.Plotter);
						// First try to find a provider with a compatible unit, then the one that changed
						var plotterVisibleProvider = plotterProviders
							.FirstOrDefault(c => compatibleUnits.Contains(c.View.Unit));
						if (plotterVisibleProvider == null)
						{
							// If no provider on this plotter has a compatible unit, the line falls
							// back to the provider whose view raised the event and adopts its base
							// unit and unit.
							plotterVisibleProvider = plotterProviders
								.FirstOrDefault(c => c.View == sender as ViewStateBase);

							if (plotterVisibleProvider != null)
							{
								this.BaseUnit = plotterVisibleProvider.View.ViewBaseUnit;
								this.Unit = plotterVisibleProvider.View.Unit;
							}
						}

						if (plotterVisibleProvider != null)
						{
							plotterVisibleProvider.UpdateGainOffset();
							this.CanBeVisible = true;
							this.UpdatePrecisionResolution();
							// Assigning a different Unit triggers conversion through
							// OnUnitChanged. When the unit is already equal, the current value is
							// pushed again so the display refreshes.
							if (this.Unit != plotterVisibleProvider.View.Unit)
							{ this.Unit = plotterVisibleProvider.View.Unit; }
							else
							{ this.OnDisplayValueChanged(this._value); }
						}
						else
						{
							this.CanBeVisible = false;
						}
					}

					break;
			}
		}

		private void UpdatePlotter()
		{
			if (this.Report != null)
			{
				// The first visible provider in the line's unit decides the plotter. If none is
				// found, or the report returns no plotter, the current plotter is kept.
				var dataGraphProviderView = Report.Providers.FirstOrDefault(p => p.Visible && p.View.Unit == this.Unit);
				if (dataGraphProviderView != null)
				{
					var plotter = Report.GetPlotterFromBaseUnit(dataGraphProviderView.View.ViewBaseUnit, dataGraphProviderView.View.Unit);
					if (plotter != null)
					{ this.Plotter = plotter; }
				}
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// These key names must match the names read by the deserialization constructor.
			info.AddValue("BaseValue", this.BaseValue);
			info.AddValue("BaseUnit", this.BaseUnit);
			info.AddValue("Unit", this.Unit);
		}

		#endregion
	}
}
