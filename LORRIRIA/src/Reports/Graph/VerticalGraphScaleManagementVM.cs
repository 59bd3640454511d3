/*
 * Holds view-model state for choosing vertical graph scales: one class exposes a list of scale
 * items and the current selection, and the other stores a unit with a minimum and a maximum. Each
 * setter raises a property-changed notification only when the value really changes.
 */
using VelleNix.Units;
using VelleNix;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace LORRIRIA.Reports.Graph
{
	public sealed class VerticalGraphScaleManagementVM : MTCommon.NotifyPropertyChangedBase, ISelectedItem<VerticalScaleInfoVM>
    {
		#region Member Variables

		private readonly MTGraph _graph;
		private readonly bool _isEnabled;
		private VerticalScaleInfoVM _selectedItem;
		private readonly ObservableCollection<VerticalScaleInfoVM> _items;

		#endregion

		#region Properties

		public bool IsEnabled => _isEnabled;

		public VerticalScaleInfoVM SelectedItem 
		{
			get => _selectedItem;
			set
			{
				// Assigning the same item again returns early, so listeners hear only of real
				// selection changes.
				if (_selectedItem == value)
				{
					return;
				}
				
				_selectedItem = value;
				OnPropertyChanged(nameof(SelectedItem));
			}
		}

		public ObservableCollection<VerticalScaleInfoVM> Items { get => _items; }

		#endregion

	}

	public sealed class VerticalScaleInfo : MTCommon.NotifyPropertyChangedBase
	{
		private Unit _unit;
		private double _min;
		private double _max;

		/// <summary>
		/// Sets the fields directly and raises no notifications, since no handler can be attached
		/// before construction ends.
		/// </summary>
		public VerticalScaleInfo(Unit unit, double min, double max)
		{
			_unit = unit;
			_min = min;
			_max = max;
		}

		public Unit Unit
		{
			get { return _unit; }
			set
			{
				if (_unit == value)
				{
					return;
				}

				_unit = value;
				OnPropertyChanged(nameof(Unit));
			}
		}

		public double Min
		{
			get { return _min; }
			set
			{
				// Double.Equals treats NaN as equal to NaN, so assigning NaN twice notifies only
				// once, which a plain == check would not do.
				if (_min.Equals(value))
				{
					return;
				}

				_min = value;
				OnPropertyChanged(nameof(Min));
			}
		}

		public double Max
		{
			get { return _max; }
			set
			{
				if (_max.Equals(value))
				{
					return;
				}

				_max = value;
				OnPropertyChanged(nameof(Max));
			}
		}

	}
}
