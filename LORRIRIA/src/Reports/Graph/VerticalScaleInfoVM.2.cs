/*
 * A view model that lets the user pick the display unit for one vertical graph scale and rescales
 * that scale's bounds when the unit changes. It keeps a reference unit with reference Min and Max
 * bounds. A unit change converts the reference bounds into the newly selected unit instead of
 * converting the last displayed numbers. Editing Min or Max either converts the typed value back
 * into the reference unit or, when no conversion exists, makes the current bounds and unit the new
 * reference. The _isManuallyUpdating flag stops those reference updates while a unit change is
 * writing the converted bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;

namespace LORRIRIA.Reports.Graph
{
    public sealed class VerticalScaleInfoVM : NotifyPropertyChangedBase, ISelectedItem<Unit>
    {
        /// <summary>
        /// Creates a new instance of <see cref="VerticalScaleInfoVM"/>
        /// </summary>
        /// <param name="scale">The vertical scale</param>
        /// <param name="axis">The axis</param>
        /// <param name="availableUnits">An <see cref="IEnumerable{Unit}"/> of available units to show</param>
        public VerticalScaleInfoVM(VerticalScaleInfo scale, AxisInfo axis, IEnumerable<Unit> availableUnits)
        {
            // The scale's unit and bounds at construction become the first reference for later
            // conversions.
            _axis = axis;
            _baseUnit = _axis.BaseUnit;
            _fromUnit = scale.Unit;
            _scale = scale;
            _fromMin = scale.Min;
            _fromMax = scale.Max;
            // The available units are copied into a new collection, so later changes to the
            // caller's sequence are not seen here.
            _availableUnits = new ObservableCollection<Unit>(availableUnits);
        }

        #region Properties

        internal AxisInfo Axis
        {
            get
            {
                return _axis;
            }
        }

        /// <summary>
        /// Gets the <see cref="UnitType"/>
        /// </summary>
        public UnitType UnitType
        {
            get
            {
                // An axis without a base unit reports NotSet.
                return _baseUnit != null ? _baseUnit.Type : UnitType.NotSet;
            }
        }
        public double Min
        {
            get { return _scale.Min; }
            set
            {
                // If the typed value can be expressed in the reference unit, it replaces the
                // stored reference bound. Otherwise the current bounds and selected unit become
                // the reference before the new value is stored.
                if (!TryConvertValue(value, ref _fromMin))
                {
                    UpdateDefaultUnit();
                }

                _scale.Min = value;
                // Outside a unit change, setting Min always makes the bounds just stored, and the
                // selected unit, the new reference.
                UpdateDefaultUnit();

                OnPropertyChanged("Min");
            }
        }

        public double Max
        {
            get { return _scale.Max; }
            set
            {
                // Max follows the same conversion path as Min but is not rebased after the value
                // is stored.
                if (!TryConvertValue(value, ref _fromMax))
                {
                    UpdateDefaultUnit();
                }

                _scale.Max = value;
                OnPropertyChanged("Max");
            }
        }

        private bool TryConvertValue(double value, ref double storedValue)
        {
            // During a unit change the reference must stay fixed, so no conversion is done and
            // success is reported.
            if (_isManuallyUpdating)
            {
                return true;
            }

            Unit unit = SelectedItem;
            if (unit.AllConversionsEU().Contains(_fromUnit))
            {
                storedValue = unit.Convert(value, _fromUnit);
                return true;
            }

            return false;
        }

        private void UpdateDefaultUnit()
        {
            if (!_isManuallyUpdating)
            {
                // This runs before the new bound is stored, so the reference takes the previous
                // displayed values.
                _fromMin = Min;
                _fromMax = Max;
                _fromUnit = SelectedItem;
            }
        }

        /// <summary>
        /// Converting from the fixed reference each time means switching units back and forth
        /// repeats no rounding. For example, if one unit converts to another by a factor of 2, a
        /// 0–100 reference shows as 0–200 and returns to 0–100.
        /// </summary>
        private void UpdateUnitValues()
        {
            Unit unit = SelectedItem;
            if (_fromUnit.AllConversionsEU().Contains(unit))
            {
                // The flag has to be set before Min and Max are assigned, because their setters
                // would otherwise overwrite the reference with partially converted values.
                _isManuallyUpdating = true;
                Min = _fromUnit.Convert(_fromMin, unit);
                Max = _fromUnit.Convert(_fromMax, unit);
                _isManuallyUpdating = false;
            }
            else
            {
                // When no conversion exists, the bounds keep their numbers and are read in the new
                // unit from now on.
                _fromUnit = unit;
            }
        }

        public Unit SelectedItem
        {
            get
            {
                return _scale.Unit;
            }
            set
            {
                if (_scale.Unit == value)
                {
                    return;
                }

                // The new unit must be stored before UpdateUnitValues runs, because that method
                // reads SelectedItem as the target unit.
                _scale.Unit = value;
                UpdateUnitValues();
                OnPropertyChanged("SelectedItem");
                // Title depends on the selected unit's label, so it is reported as changed too.
                OnPropertyChanged("Title");
            }
        }

        public ObservableCollection<Unit> Items
        {
            get
            {
                return _availableUnits;
            }
        }

        public string Title
        {
            get
            {
                string unitLabel = string.Empty;
                if (SelectedItem != null)
                {
                    unitLabel = SelectedItem.Label;
                }

                // A null selection gives an empty unit label, not an exception.
                return string.Format("Vertical Scale [{0}, {1}]", UnitType.GetDescription(), unitLabel);
              
            }
        }

        #endregion Properties

        #region Privates

        private AxisInfo _axis;
        private Unit _fromUnit;
        private double _fromMin;
        private double _fromMax;
        private Unit _baseUnit;
        private readonly ObservableCollection<Unit> _availableUnits;

        private readonly VerticalScaleInfo _scale;
        private bool _isManuallyUpdating;

        #endregion Privates
    }
}
