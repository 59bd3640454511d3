/*
 * Tracks the report's child views and works out which units the selected views can share. Each
 * child gets a property observer, so a change to its Unit or IsSelected triggers RecalculateUnits.
 * That method builds the offered unit list, rebuilds one command per unit that sets Unit, and
 * picks Unit from the views' current units. Setting Unit from outside writes it to the report's
 * selected items and then recalculates. The _isUpdating and _isChangingUnit flags stop the
 * observer callbacks and setter calls from starting the recalculation again while one is already
 * running.
 */
using VelleNix.Helpers;
namespace LORRIRIA.Reports.Grid.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using VelleNix;
    using VelleNix.Units;
    using Microsoft.Research.DynamicDataDisplay.Navigation;
    using ObdaLio.Helpers;
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Reports.DSViewStates;
    using MTCommon;

    public class ReportUnitViewModel : NotifyPropertyChangedBase, IWeakEventListener
    {
        private readonly DataViewChildrenCollection _report;
        private bool _unitValid;
        /// <summary>
        /// True only while the Unit setter runs, so a nested set of Unit from a view's change is
        /// ignored.
        /// </summary>
        private bool _isChangingUnit;
        private Unit _Unit;
        private ObjectCollection _PotentialUnitCommands;
        private Collection<Unit> _rPotentialUnits;
        /// <summary>
        /// True while RecalculateUnits runs. It makes ViewUnitChanged ignore callbacks and keeps
        /// the Unit setter from writing the chosen unit back to the views.
        /// </summary>
        private bool _isUpdating;

        private static readonly string UnitAssemblyName = typeof(Unit).Assembly.GetName().Name;

        /// <summary>
        /// Follows the report's children: each view's unit and selection decide the units offered.
        /// </summary>
        public ReportUnitViewModel(DataViewChildrenCollection report)
        {
            _report = report;
            _observer = new Dictionary<LORRIRIA.Reports.DSViewStates.ViewStateBase, PropertyObserver<LORRIRIA.Reports.DSViewStates.ViewStateBase>>();
            _PotentialUnitCommands = new ObjectCollection();
            // Subscribes first and then observes the existing children, so children added later
            // are also picked up; AddProviders also computes the first unit list.
            _report.CollectionChanged += _providers_CollectionChanged;
            AddProviders(_report);
        }

        public bool UnitValid
        {
            get
            {
                return this._unitValid;
            }
            set
            {
                if (_unitValid != value)
                {
                    _unitValid = value;
                    this.OnPropertyChanged("UnitValid");
                }
            }
        }

        public Unit Unit
        {
            get
            {
                return this._Unit;
            }
            set
            {
                // A repeated value, or a set made while another set is still running, is ignored.
                if (value == this._Unit || this._isChangingUnit)
                {
                    return;
                }

                this._isChangingUnit = true;

                this._Unit = value;

                if (this.Unit != null)
                {
                    // During a recalculation the unit is taken from the views, so it is not
                    // written back to them.
                    if (!this._isUpdating)
                    {
                        // This uses the report's own SelectedItems, not the private IsSelected
                        // filter further down.
                        foreach (ViewStateBase view in this._report.SelectedItems)
                        {
                            view.Unit = value;
                        }
                    }
                }

                this.OnPropertyChanged("Unit");
                this._isChangingUnit = false;

                // Runs after the flag is cleared, so the offered list is rebuilt from the views'
                // new units; when called from inside RecalculateUnits it returns at once.
                this.RecalculateUnits();
            }
        }

        private void ViewUnitChanged(ViewStateBase view)
        {
            if (!_isUpdating)
            {
                this.RecalculateUnits();
            }
        }

        public ReadOnlyCollection<Unit> PotentialUnits
        {
            get
            {
                // Builds a new read-only wrapper on each read over the current list, which the
                // constructor's first recalculation has already set.
                return new ReadOnlyCollection<Unit>(this._rPotentialUnits);
            }
        }

        public ObjectCollection PotentialUnitCommands
        {
            get
            {
                return _PotentialUnitCommands;
            }
            set
            {
                if (value == _PotentialUnitCommands)
                {
                    return;
                }
                this._PotentialUnitCommands = value;
                this.OnPropertyChanged("PotentialUnitCommands");
            }
        }

        private readonly Dictionary<LORRIRIA.Reports.DSViewStates.ViewStateBase, PropertyObserver<LORRIRIA.Reports.DSViewStates.ViewStateBase>> _observer;
        public Collection<Unit> rPotentialUnits
        {
            get
            {
                return this._rPotentialUnits;
            }
            set
            {
                if (value == _rPotentialUnits)
                {
                    return;
                }

                this._rPotentialUnits = value;
                this.OnPropertyChanged("rPotentialUnits");
            }
        }

        private void AddProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (LORRIRIA.Reports.DSViewStates.ViewStateBase child in children)
            {
                // Dictionary.Add throws ArgumentException for a child that is already observed.
                _observer.Add(child, new PropertyObserver<LORRIRIA.Reports.DSViewStates.ViewStateBase>(child)
                    .RegisterHandler(_ => _.Unit, view => { ViewUnitChanged(view); })
                    .RegisterHandler(_ => _.IsSelected, view => { ViewUnitChanged(view); })
                    );
            }

            // Recalculates once per batch, not once per child.
            this.RecalculateUnits();
        }

        private void RemoveProviders(IEnumerable<ViewStateBase> children)
        {

            foreach (LORRIRIA.Reports.DSViewStates.ViewStateBase child in children)
            {
                // The indexer throws KeyNotFoundException for a child that has no observer.
                _observer[child].UnregisterHandler(x => x.Unit);

                _observer[child].UnregisterHandler(x => x.IsSelected);

                _observer.Remove(child);
            }

            this.RecalculateUnits();
        }

        void _providers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddProviders(e.NewItems.OfType<ViewStateBase>());
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveProviders(e.OldItems.OfType<ViewStateBase>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no OldItems, so every observed key is dropped and then all
                    // current children are added again. ToList copies the keys so the dictionary
                    // is not changed while it is being enumerated.
                    this.RemoveProviders(_observer.Keys.ToList());
                    this.AddProviders(_report);
                    break;

                // Replace and Move are not handled, so the observers are left as they are for
                // those actions.
                default:
                    // Only breaks into an attached debugger. Without a debugger these actions do
                    // nothing.
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    break;
            }
        }

        private IEnumerable<ViewStateBase> SelectedItems
        {
            get
            {
                // This is a deferred query, so it is filtered again each time it is enumerated.
                return (from a in this._report where a.IsSelected select a);
            }
        }

        #region Units


        private bool RecalculateUnits()
        {
            // A re-entrant call returns true without doing any work.
            if (_isUpdating) { return true; }

            try
            {
                this._isUpdating = true;

                var allWantedUnits = new List<Unit>();
                IEnumerable<ViewStateBase> selectedItems = this.SelectedItems;

                var engineeringUnits = new List<EngineeringUnit>();

                IEnumerable<DatasetViewState> datasets = from a in selectedItems.OfType<DatasetViewState>() where VelleNix.Extensions.IsEngineeringUnitEnabled(a.Dataset.Device, a.ChannelIndex) select a;

                if (datasets.Any())
                {
                    // Engineering units are collected only when all selected views share one base
                    // unit type. For example, one temperature view and one voltage view give two
                    // groups, so none are collected.
                    if (selectedItems.GroupBy(_ => _.ViewBaseUnit.Type).Count() == 1)
                    {
                        IEnumerable<EngineeringUnit> datasetEngineeringUnits = from dev in datasets select dev.Channel.EngineeringUnit;
                        // Skips units that are similar to a preference engineering unit with the
                        // same reference unit, and keeps only one of any units that are Equal.
                        foreach (EngineeringUnit unit in datasetEngineeringUnits.Where(a => !Preferences.EngineeringUnits.Any(b => b.ReferenceUnit == a.ReferenceUnit && b.IsSimilar(a, false))))
                        {
                            if (!engineeringUnits.Any(_ => _.Equals(unit)))
                            {
                                engineeringUnits.Add(unit);
                            }
                        }
                    }
                }

                // When every selected view is pulse based, the offer is the first view's
                // conversions with rate units, plus each engineering unit and, unless that unit is
                // already a rate unit, its rate forms.
                if (selectedItems.Count() > 0 && selectedItems.All(_ => _.ViewBaseUnit.Base == UnitBase.Pulses))
                {
                    Unit baseUnit = selectedItems.First().ViewBaseUnit;
                    allWantedUnits.AddRange(baseUnit.AllConversionsWithRateUnits());

                    foreach (EngineeringUnit unit in engineeringUnits)
                    {
                        allWantedUnits.Add(unit);

                        if (!(unit.ReferenceUnit is RateUnit))
                        {
                            allWantedUnits.AddRange(RateUnit.GetRateUnits(unit));
                        }
                    }
                }
                else
                {
                    // First gathers the union of every selected view's conversions, without
                    // duplicates.
                    foreach (var a in 
                        selectedItems.SelectMany(a => UnitExtensions.AllConversionsEU(a.ViewBaseUnit)))
                    {
                        if (!allWantedUnits.Contains(a))
                        {
                            allWantedUnits.Add(a);
                        }
                    }

                    // Then narrows that union to units common to all views. For example, with A =
                    // {a,b,c} and B = {b,c,d}, the union {a,b,c,d} becomes {a,b,c} and then {b,c}.
                    foreach (var a in selectedItems.Select(a => UnitExtensions.AllConversionsEU(a.ViewBaseUnit)))
                    {
                        allWantedUnits = allWantedUnits.Intersect(a).ToList();
                    }

                    // Engineering units are added after the intersection, so they are offered even
                    // though no view's conversions contain them.
                    allWantedUnits.AddRange(engineeringUnits);
                }

                // When nothing is selected or no unit is common to all views, the offer is emptied
                // and marked invalid, and Unit is cleared.
                if (allWantedUnits.Count == 0)
                {
                    this.rPotentialUnits = new Collection<Unit>(allWantedUnits);
                    this.PotentialUnitCommands.Clear();
                    this.UnitValid = false;

                    this.Unit = null;
                    
                    System.Console.WriteLine("PotentialUnit was 0's");

                    return true;
                }

                // Voltage units are dropped when any selected temperature dataset's device has a
                // thermocouple type that is not a temperature.
                if (this.SelectedItems.OfType<DatasetViewState>().Any(a => a.ViewBaseUnit.Type == UnitType.Temperature && !a.Dataset.Device.ThermocoupleType.IsTemperature()))
                {
                    allWantedUnits = allWantedUnits.Where(a => a.Type != UnitType.Voltage).ToList();
                }

                this.rPotentialUnits = new Collection<Unit>(allWantedUnits);

                this.PotentialUnitCommands.Clear();

                foreach (Unit insideUnit in this.rPotentialUnits)
                {
                    // Each lambda captures its own foreach variable, so each command sets its own
                    // unit. Running a command goes through the Unit setter, which pushes the unit
                    // to the views. The command label is the unit's Description.
                    var command = new CommandViewModel(new RelayCommand((a) => { this.Unit = insideUnit; }), insideUnit.Description);
                    this.PotentialUnitCommands.Add(command);
                }

                this.UnitValid = true;

                var typeOfValue = new TypeComparer<Unit>();
                // The value TypeComparer reports for the selected views' current units becomes
                // Unit. Because _isUpdating is still true, it is not written back to the views and
                // the setter's recalculation returns at once.
                typeOfValue.Recalculate(SelectedItems.Select(a => a.Unit));

                this.Unit = typeOfValue.Value;

                System.Console.WriteLine("Unit was changed to:" + this.Unit);

                return true;

            }
            finally
            {
                // The flag is reset even when an exception is thrown, so later recalculations are
                // not blocked.
                this._isUpdating = false;
            }
        }
        #endregion

        public void RefreshLocalization()
        {
            // Rebuilds the commands so their labels take each unit's current Description, then
            // raises the list change for bindings.
            RecalculateUnits();
            OnPropertyChanged("rPotentialUnits");
        }
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Any weak event triggers a recalculation, and returning true reports it as handled.
            RecalculateUnits();
            return true;
        }
    }
}
