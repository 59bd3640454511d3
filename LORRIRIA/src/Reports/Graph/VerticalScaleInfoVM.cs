using VelleNix.Helpers;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Edits one vertical axis scale. _fromUnit, _fromMin and _fromMax keep the range as last
    /// entered, so unit switches convert from those values instead of from the displayed ones.
    /// </summary>
    public sealed class VerticalScaleInfoVM : NotifyPropertyChangedBase, ISelectedItem<Unit>
    {
        private AxisInfo _axis;            // Stores the VerticalAxis
        private Unit _fromUnit;            // Stores the last user-selected unit
        private double _fromMin;           // User-selected min with units stored in _fromunit
        private double _fromMax;           // User-selected max with units stored in _fromunit
        private Unit _baseUnit;            // Stores the base unit selected in the Dropdown. Used to grab unit type.
        private readonly ObservableCollection<Unit> _availableUnits;    // The units in the dropdown

        private readonly VerticalScaleInfo _scale;    // The graph axis

        /// <summary>
        /// While set, the Min and Max setters leave the stored range and unit alone. With a factor
        /// of 1000 between units, a stored 0–2 shows as 0–2000, and switching back shows 0–2 again.
        /// </summary>
        private bool _isManuallyUpdating = false; // Boolean used to check if value is already being adjusted

        /// <summary>
        /// Adjusts the default graph axis values based on user input
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="axis"></param>
        /// <param name="availableUnits"></param>
        public VerticalScaleInfoVM(VerticalScaleInfo scale, AxisInfo axis, IEnumerable<Unit> availableUnits)
        {
            _axis = axis;
            // UnitType comes from the axis base unit, not the selected unit, so it stays fixed as
            // the selection changes.
            _baseUnit = _axis.BaseUnit;
            _fromUnit = scale.Unit;
            _scale = scale;
            _fromMin = scale.Min;
            _fromMax = scale.Max;

            // Copied so the dropdown list does not depend on the passed sequence.
            _availableUnits = new ObservableCollection<Unit>(availableUnits);
        }

        /// <summary>
        /// Return the label
        /// </summary>
        public string Title
        {
            get
            {
                string label = string.Empty;
                if (SelectedItem != null)
                {
                    label = SelectedItem.Label;
                }

                // With no unit selected the label is empty, which leaves empty parentheses.
                return string.Format("{0} ({1})", this.UnitType.GetDescription(), label);
            }
        }

        /// <summary>
        /// Vertical axis of the graph
        /// </summary>
        internal AxisInfo Axis => _axis;

        /// <summary>
        /// Units of the vertical axis
        /// </summary>
        public UnitType UnitType => _baseUnit != null ? _baseUnit.Type : UnitType.None;

        /// <summary>
        /// Graphs min scale
        /// </summary>
        public double Min
        {
            get => _scale.Min;
            set
            {
                // Stores the value converted into _fromUnit when the units convert; otherwise the
                // stored range is reset to the current unit.
                if (!TryConvertValue(value, ref _fromMin))
                    UpdateDefaultUnit();

                // Update scales
                _scale.Min = value;
                // After a user edit, the stored range and unit are reset to the selected unit and
                // the current scale values.
                UpdateDefaultUnit();
                OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// Graphs max scale
        /// </summary>
        public double Max
        {
            get => _scale.Max;
            set
            {
                if (!TryConvertValue(value, ref _fromMax))
                    UpdateDefaultUnit();

                // Update scales
                _scale.Max = value;
                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Convert unit of value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="storedValue"></param>
        /// <returns></returns>
        private bool TryConvertValue(double value, ref double storedValue)
        {
            // Return early if IsManuallyUpdating
            if (_isManuallyUpdating)
                return true;

            // Check if unit is valid for current value
            Unit currentUnit = this.SelectedItem;
            // Only units the selected unit converts to count; any other unit returns false.
            if (UnitExtensions.AllConversionsEU(currentUnit).Contains(_fromUnit))
            {
                // Convert
                storedValue = currentUnit.Convert(value, _fromUnit);
                return true;
            }

            // Not valid
            return false;
        }

        /// <summary>
        /// Updates the min and max range of the selected unit of measurement 
        /// </summary>
        private void UpdateDefaultUnit()
        {
            // Check if the axis and scale update should be ignored
            if (!_isManuallyUpdating)
            {
                // Set min value
                _fromMin = Min;
                _fromMax = Max;
                _fromUnit = this.SelectedItem;
            }
        }

        /// <summary>
        /// Update min and max values
        /// </summary>
        private void UpdateUnitValues()
        {
            // Update value conversions
            Unit newUnit = this.SelectedItem;

            // Convert FROM max and min
            if (UnitExtensions.AllConversionsEU(_fromUnit).Contains(newUnit))
            {
                // Update locker
                _isManuallyUpdating = true;

                // Convert
                this.Min = _fromUnit.Convert(_fromMin, newUnit);
                this.Max = _fromUnit.Convert(_fromMax, newUnit);

                // Update locker
                _isManuallyUpdating = false;
            }
            // Conversion destroys current min/max values
            else
            {
                // For units that do not convert, Min and Max keep their numbers and are read as
                // the new unit from then on.
                _fromUnit = newUnit;
            }
        }

        /// <summary>
        /// Units to be used in the vertical axis
        /// </summary>
        public Unit SelectedItem
        {
            get => _scale.Unit;
            set
            {
                if (this._scale.Unit == value)
                    return;
                // The scale's unit is set first because UpdateUnitValues reads SelectedItem as the
                // target unit.
                _scale.Unit = value;

                UpdateUnitValues();

                OnPropertyChanged("SelectedItem");
                // Title includes the unit label, so it changes with the selection.
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Property to hold the items from the dropdown within the Scale Settings
        /// </summary>
        public ObservableCollection<Unit> Items => _availableUnits;
    }
}
