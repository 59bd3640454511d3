/*
 * A view model that lets a fixed value line's value and unit be edited. The constructor fills
 * AvailableUnits with the distinct units of the report's children, plus the line's own unit. It
 * then subscribes to the line's PropertyChanged so that changes to Value made elsewhere are raised
 * again here. Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix.Units;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph
{
	public sealed class FixedValueLineVM : ValueLineVM, IDisposable
	{
		private readonly ObservableCollection<Unit> _availableUnits = new ObservableCollection<Unit>();

		public ObservableCollection<Unit> AvailableUnits
		{
			get
			{
				return this._availableUnits;
			}
		}

		public double Value
		{
			get
			{
				return (Item as FixedValueLine).Value;
			}
			set
			{
				FixedValueLine _item = Item as FixedValueLine;
				_item.Value = value;
				// The value is written before UpdateBaseValue runs, so the base value is
				// recomputed from the new number.
				_item.UpdateBaseValue();
				OnPropertyChanged("Value");
			}
		}

		public Unit Unit
		{
			get
			{
				return (Item as FixedValueLine).Unit;
			}
			set
			{
				FixedValueLine _item = Item as FixedValueLine;
				// A unit that is not among the current base unit's conversions replaces the base
				// unit. An EngineeringUnit supplies its ReferenceUnit, and any other unit is used
				// as it is. This setter raises no change notification.
				if (_item.BaseUnit != null && !_item.BaseUnit.AllConversionsEU().Contains(value))
				{
					EngineeringUnit valEU = value as EngineeringUnit;
					_item.BaseUnit = ((valEU != null) ? valEU.ReferenceUnit : value);
				}
				_item.Unit = value;
			}
		}

		public FixedValueLineVM(FixedValueLine item)
			: base(item)
		{
			// Distinct keeps each child unit once, in the order it is first seen.
			using (IEnumerator<Unit> e = (from a in item.Report.Children select a.Unit).Distinct().GetEnumerator())
			{
				while (e.MoveNext())
				{
					Unit u = e.Current;
					this._availableUnits.Add(u);
				}
			}
			// This keeps the line's current unit selectable even when no child uses it.
			if (!this._availableUnits.Contains(item.Unit))
			{
				this._availableUnits.Add(item.Unit);
			}
			item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.item_PropertyChanged);
		}

		private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("Value"))
			{
				base.OnPropertyChanged("Value");
			}
		}

		public void Dispose()
		{
			// A newly built delegate still removes the handler, because delegates compare equal by
			// target and method.
			base.Item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.item_PropertyChanged);
		}
	}
}
