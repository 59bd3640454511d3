/*
 * Holds together the pieces of one vertical graph axis: its base and display units, the plotter,
 * the numeric axis, the title, the navigation, and the data providers drawn against it. Only the
 * two units can change, and their setters raise PropertyChanged only when the value actually
 * differs. Everything else is fixed at construction, apart from the contents of the provider list.
 */
using VelleNix.Helpers;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using MTCommon;
using System.Collections.Generic;

namespace LORRIRIA.Reports.Graph
{
    public class AxisInfo : NotifyPropertyChangedBase
    {
        VelleNix.Units.Unit _baseUnit;
        VelleNix.Units.Unit _displayUnit;
        readonly DependentPlotter _plotter;
        readonly NumericAxis _axis;
        readonly VerticalAxisTitle _title;
        readonly AxisNavigation _navigation;
        readonly List<DataGraphProvider> _providers;

        public AxisInfo(VelleNix.Units.Unit baseUnit, VelleNix.Units.Unit displayUnit, DependentPlotter plotter, NumericAxis axis, VerticalAxisTitle title, AxisNavigation navigation)
        {
            BaseUnit = baseUnit;
            DisplayUnit = displayUnit;
            _plotter = plotter;
            _axis = axis;
            _title = title;
            _navigation = navigation;
            _providers = new List<DataGraphProvider>();
        }

        public VelleNix.Units.Unit BaseUnit
        {
            get { return _baseUnit; }
            set
            {
                if (_baseUnit != value)
                {
                    _baseUnit = value;
                    OnPropertyChanged("BaseUnit");
                }
            }
        }

        public VelleNix.Units.Unit DisplayUnit
        {
            get { return _displayUnit; }
            set
            {
                if (_displayUnit != value)
                {
                    _displayUnit = value;
                    OnPropertyChanged("DisplayUnit");
                }
            }
        }

        public DependentPlotter Plotter
        {
            get { return _plotter; }
        }

        public NumericAxis Axis
        {
            get { return _axis; }
        }

        public VerticalAxisTitle Title
        {
            get { return _title; }
        }

        public MTNumericTicksProvider TicksProvider
        {
            // This yields null when there is no axis. The cast requires the axis control's ticks
            // provider to be an MTNumericTicksProvider and throws InvalidCastException otherwise.
            get { return Axis == null ? null : (MTNumericTicksProvider)Axis.AxisControl.TicksProvider; }
        }

        public AxisNavigation Navigation
        {
            get { return _navigation; }
        }

        /// <summary>
        /// The list itself is returned, so callers add and remove providers directly.
        /// </summary>
        public List<DataGraphProvider> Providers
        {
            get { return _providers; }
        }
    }
}
