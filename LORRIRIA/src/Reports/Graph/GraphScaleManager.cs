using VelleNix.Helpers;
namespace LORRIRIA.Reports.Graph
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using VelleNix;
    using VelleNix.Units;
    using MTCommon;
    using LORRIRIA.Reports.DSViewStates;
    using LORRIRIA.Reports.Graph;

    /// <summary>
    /// Manages the visible graph scale for each unit shown on a <see cref="MTGraph"/>
    /// </summary>
    public sealed class VerticalGraphScaleManagementVM : NotifyPropertyChangedBase, ISelectedItem<VerticalScaleInfoVM>
    {
        #region Fields
        private readonly MTGraph _graph;
        private readonly bool _isEnabled;
        private readonly ObservableCollection<VerticalScaleInfoVM> _items = new ObservableCollection<VerticalScaleInfoVM>();
        private VerticalScaleInfoVM _selectedItem;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes an instance of the VM given a graph and an enabled indicator
        /// </summary>
        /// <param name="graph">The graph</param>
        /// <param name="enabled">The enabled indicator</param>
        public VerticalGraphScaleManagementVM(MTGraph graph, bool enabled)
        {
            //Set fields
            this._graph = graph;
            this._isEnabled = enabled;
            //Setup items
            foreach (var info in graph.Axes.Where(a => a.Plotter.Visibility == System.Windows.Visibility.Visible))
            {
                // Axes with no providers are skipped, so they get no scale entry.
                if (info.Providers.ListFirstOrDefault() != null)
                {
                    var baseUnit = info.BaseUnit;
                    var displayUnit = info.DisplayUnit;
                    IEnumerable<Unit> units;
                    // When a temperature axis has no temperature-type thermocouple on any of its
                    // datasets, every temperature unit is offered; otherwise only the conversions
                    // of the base unit are.
                    if (baseUnit.Type == UnitType.Temperature && info.Providers.Select(a => a.View).OfType<DatasetViewState>().All(a => !a.Dataset.Device.ThermocoupleType.IsTemperature()))
                    {
                        units = Unit.GetUnitsByType(baseUnit.Type);
                    }
                    else
                    {
                        units = UnitExtensions.AllConversionsEU(baseUnit);
                    }
                    //Figure out y min and y max
                    var displayYMin = graph.Normaliser[displayUnit.Base].Denormalise(info.Plotter.Visible.YMin);
                    // The visible range is stored in normalised form and is converted into the
                    // display unit so the user can edit it.
                    var displayYMax = graph.Normaliser[displayUnit.Base].Denormalise(info.Plotter.Visible.YMax);
                    var vsi = new VerticalScaleInfo(displayUnit, displayYMin, displayYMax);
                    // The order of the items follows the order of the visible axes, and the first
                    // one is selected by default.
                    this._items.Add(new VerticalScaleInfoVM(vsi, info, units));
                }
            }
            //Set SelectedItem
            this.SelectedItem = this.Items.FirstOrDefault();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the value indicating whether or not this tab is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return this._isEnabled; }
        }
        #endregion Properties

        #region ISelectedItem<VerticalScaleInfoVM> Members

        /// <summary>
        /// Gets or sets the currently selected item
        /// </summary>
        public VerticalScaleInfoVM SelectedItem
        {
            get { return this._selectedItem; }
            set
            {
                if (this._selectedItem == value)
                {
                    return;
                }
                this._selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Gets the items to select from
        /// </summary>
        public ObservableCollection<VerticalScaleInfoVM> Items
        {
            get { return this._items; }
        }

        #endregion ISelectedItem<VerticalScaleInfoVM> Members
    }

    /// <summary>
    /// Used for the vertical scale management
    /// </summary>
    public sealed class VerticalScaleInfo : NotifyPropertyChangedBase
    {
        #region Fields
        private double _max;
        private double _min;
        private Unit _unit;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes an instance of the VerticalScaleInfo
        /// </summary>
        public VerticalScaleInfo(Unit unit, double min, double max)
        {
            this._unit = unit;
            this._min = min;
            this._max = max;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a the unit of the vertical scale
        /// </summary>
        public Unit Unit
        {
            get { return this._unit; }
            set
            {
                // Units are compared by reference here, not with Matches as ValueLine does.
                if (this._unit == value)
                {
                    return;
                }
                this._unit = value;
                this.OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Gets or sets the minimum of the vertical scale
        /// </summary>
        public double Min
        {
            get { return this._min; }
            set
            {
                // Equals is used so that NaN counts as equal to NaN and does not raise repeated
                // notifications.
                if (this._min.Equals(value))
                {
                    return;
                }
                this._min = value;
                this.OnPropertyChanged("Min");
            }
        }

        /// <summary>
        /// Gets or sets the maximum of the vertical scale
        /// </summary>
        public double Max
        {
            get { return this._max; }
            set
            {
                if (this._max.Equals(value))
                {
                    return;
                }
                this._max = value;
                this.OnPropertyChanged("Max");
            }
        }
        #endregion Properties
    }
}
