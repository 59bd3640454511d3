/*
 * Keeps a single unit picker in step with the selected items of a report. It watches each item's
 * Unit and IsSelected and works out which units every selected item can be shown in. It publishes
 * those units as a list and as menu commands, and reports a unit derived from the selected items'
 * current units. Picking a unit through Unit or a command writes it to every selected item. Item
 * changes, collection changes and weak events all lead into RecalculateUnits, and the _isUpdating
 * and _isChangingUnit flags stop writes and recalculations from feeding back into each other.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ObdaLio.Helpers;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using System.Collections.Specialized;

namespace LORRIRIA.Reports.Grid.Models
{
    public class ReportUnitViewModel : NotifyPropertyChangedBase, IWeakEventListener
    {
        /// <summary>
        /// Items whose selection drives the calculation; the private SelectedItems filter rescans
        /// it on every read.
        /// </summary>
        private DataViewChildrenCollection _report;
        private bool _unitValid;
        /// <summary>
        /// Set while the Unit setter runs, so any nested assignment to Unit, such as one arriving
        /// through an item's change notification, is ignored.
        /// </summary>
        private bool _isChangingUnit = false;
        private Unit _Unit;
        private Collection<Unit> _rPotentialUnits;
        /// <summary>
        /// Set for the whole of RecalculateUnits; while it is set, recalculation requests return at
        /// once and the Unit setter does not write to the items.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// One observer per watched item, keyed by the item; an item may be added only once and
        /// must be present to be removed.
        /// </summary>
        private readonly Dictionary<ViewStateBase, PropertyObserver<ViewStateBase>> _observer = new Dictionary<ViewStateBase, PropertyObserver<ViewStateBase>>();
        private ObjectCollection _PotentialUnitCommands = new ObjectCollection();

        private static readonly string UnitAssemblyName = typeof(Unit).Assembly.GetName().Name;

        public bool UnitValid
        {
            get
            {
                return _unitValid;
            }
            set
            {
                if (_unitValid != value)
                {
                    _unitValid = value;
                    OnPropertyChanged(nameof(UnitValid));
                }
            }
        }

        public Unit Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                // Equal values and re-entrant calls are dropped, so the notification and
                // recalculation below run once per real change.
                if (value == _Unit || _isChangingUnit)
                {
                    return;
                }
                _isChangingUnit = true;
                _Unit = value;
                // Null clears the picker without touching the items, and a unit assigned by
                // RecalculateUnits is not pushed back to the items it was derived from.
                if (Unit != null)
                {
                    if (!_isUpdating)
                    {
                        // Uses the collection's own SelectedItems, not the private filter defined
                        // below.
                        foreach(ViewStateBase d in _report.SelectedItems)
                        {
                            d.Unit = value;
                        }
                    }
                }
                OnPropertyChanged(nameof(Unit));
                _isChangingUnit = false;
                // Runs after the flag is cleared; when the assignment came from RecalculateUnits,
                // this call returns immediately because _isUpdating is still set.
                RecalculateUnits();
            }
        }

        public ReadOnlyCollection<Unit> PotentialUnits
        {
            get
            {
                // A new read-only wrapper over the current list on each read, so callers cannot
                // add or remove units through it.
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
                _PotentialUnitCommands = value;
                OnPropertyChanged(nameof(PotentialUnitCommands));
            }
        }

        public Collection<Unit> rPotentialUnits
        {
            get
            {
                return _rPotentialUnits;
            }
            set
            {
                if (value == _rPotentialUnits)
                {
                    return;
                }
                _rPotentialUnits = value;
                OnPropertyChanged(nameof(rPotentialUnits));
            }

        }

        private void AddProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (ViewStateBase child in children)
            {
                // Both a unit change and a selection change on the item lead to a recalculation.
                _observer.Add(child, new PropertyObserver<ViewStateBase>(child)
                    .RegisterHandler(u => u.Unit, view => ViewUnitChanged(view))
                    .RegisterHandler(u => u.IsSelected, view => ViewUnitChanged(view)));
            }
            RecalculateUnits();
        }

        private void ViewUnitChanged(ViewStateBase view)
        {
            // Changes made while RecalculateUnits is running are ignored.
            if (_isUpdating)
            {
                return;
            }
            RecalculateUnits();
        }

        private void RemoveProviders(IEnumerable<ViewStateBase> children)
        {
            foreach (ViewStateBase view in children)
            {
                // Indexing throws KeyNotFoundException for an item that was never added.
                _observer[view].UnregisterHandler(u => u.Unit);
                _observer[view].UnregisterHandler(u => u.IsSelected);
                _observer.Remove(view);
            }
            RecalculateUnits();
        }

        private void _providers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddProviders(e.NewItems.OfType<ViewStateBase>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveProviders(e.OldItems.OfType<ViewStateBase>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Keys are copied first because RemoveProviders removes entries from the
                    // dictionary. Every item now in the report is then watched again, so the list
                    // is recalculated twice.
                    RemoveProviders(_observer.Keys.ToList());
                    AddProviders(_report);
                    break;
                // Replace and Move are not handled. They only break into an attached
                // debugger.
                default:
                    if (Debugger.IsAttached) Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Deferred query: each Count, All, First or enumeration below rescans the report.
        /// </summary>
        private IEnumerable<ViewStateBase> SelectedItems
        {
            get { return _report.Where(a => a.IsSelected); }
        }



        /// <summary>
        /// Recalculates the potential units of the selected items and their common unit.
        /// </summary>
        private bool RecalculateUnits()
        {
            // Re-entrant calls report success without doing anything.
            if (_isUpdating)
            {
                return true;
            }

            try
            {
                _isUpdating = true;

                List<Unit> units = new List<Unit>();
                var items = SelectedItems;
                List<EngineeringUnit> itemEngineeringUnits = new List<EngineeringUnit>();

                // Only selected datasets whose device has engineering units enabled for their
                // channel contribute engineering units.
                var selectedDatasets = items.OfType<DatasetViewState>().Where(a => a.Dataset.Device.IsEngineeringUnitEnabled(a.ChannelIndex));

                if (selectedDatasets.Any())
                {
                    //grabs the units of the report items
                    if (items.Select(a => a.ViewBaseUnit.Type).GroupBy(a => a).Count() == 1)
                    {
                        // Engineering units are offered only when every selected item shares one
                        // base unit type. Channel units that match a similar preference unit with
                        // the same reference unit are skipped, and the rest are deduplicated by
                        // Equals.
                        IEnumerable<EngineeringUnit> selectedEngineeringUnits = selectedDatasets.Select(a => a.Channel.EngineeringUnit).Where(a => !Preferences.EngineeringUnits.Any(b => b.ReferenceUnit == a.ReferenceUnit && b.IsSimilar(a)));
                    
                        foreach (EngineeringUnit unit in selectedEngineeringUnits)
                        {
                            if (!itemEngineeringUnits.Any(a => a.Equals(unit)))
                            {
                                itemEngineeringUnits.Add(unit);
                            }
                        }
                            
                    }
                }

                if (items.Count() > 0)
                {
                    // When every item is Even-based, the first item's conversions, including rate
                    // units, stand for all of them. Each engineering unit follows, plus its rate
                    // variants unless it already refers to a rate unit.
                    if (items.All(a => a.ViewBaseUnit.Base == UnitBase.Even))
                    {
                        ViewStateBase item = items.First();
                        units.AddRange(item.ViewBaseUnit.AllConversionsWithRateUnits());


                        foreach (var eu in itemEngineeringUnits)
                        {
                            units.Add(eu);
                            if (!(eu.ReferenceUnit is RateUnit))
                            {
                                //Add Rate Units
                                units.AddRange(RateUnit.GetRateUnits(eu));
                            }
                        }

                    }
                    else
                    {
                        // Otherwise the list starts as the union of every item's conversions,
                        // without duplicates.
                        foreach (Unit u in items.SelectMany(a => a.ViewBaseUnit.AllConversionsEU()))
                        {
                            if (!units.Contains(u))
                            {
                                units.Add(u);
                            }
                        }
                        //intersect items so only common units are shown
                        foreach (IEnumerable<Unit> u in items.Select(a => a.ViewBaseUnit.AllConversionsEU()))
                        {
                            // Narrows the union to units common to all items. For example, with
                            // conversions {a,b,c} and {b,c,d}, the union {a,b,c,d} becomes {a,b,c}
                            // and then {b,c}.
                            units = units.Intersect(u).ToList();
                        }
                        // Engineering units are appended after the intersection, so it does not
                        // filter them.
                        units.AddRange(itemEngineeringUnits);
                    }
                }

                // No selection, or no common unit, leaves the picker empty and invalid with no
                // unit chosen.
                if (units.Count == 0)
                {
                    rPotentialUnits = new Collection<Unit>(units);
                    PotentialUnitCommands.Clear();
                    UnitValid = false;
                    Unit = null;
                    Console.WriteLine("11111111111111");
                    return true;
                }
                else if (items.OfType<DatasetViewState>().Any(a => a.ViewBaseUnit.Type == UnitType.Temperature && a.Dataset.Device.ThermocoupleType.IsTemperature() == false))
                {
                    // Rate-of-temperature units are dropped if any selected temperature dataset's
                    // device has a thermocouple type that is not a temperature type.
                    units = units.Where(a => a.Type != UnitType.RateTemperature).ToList();
                }
                rPotentialUnits = new Collection<Unit>(units);
                PotentialUnitCommands.Clear();
                //Add all potential units as CommandViewModels
                foreach (var unit in rPotentialUnits)
                {
                    // Each command captures its own unit and selects it through the Unit setter,
                    // which writes it to the selected items.
                    CommandViewModel cmdVm = new CommandViewModel(new RelayCommand((a) => Unit = unit), unit.Description);
                    PotentialUnitCommands.Add(cmdVm);
                }
                UnitValid = true;

                //recalculate value(s)
                TypeComparer<Unit> comparer = new TypeComparer<Unit>();
                // The shown unit is what TypeComparer derives from the selected items' current
                // units. Assigning it does not write back to the items because _isUpdating is set.
                comparer.Recalculate(SelectedItems.Select(a => a.Unit));
                Unit = comparer.Value;
                Console.WriteLine("-------------------" + Unit);
                return true;
            }
            finally
            {
                // Cleared in finally so an exception does not leave every later recalculation
                // skipped.
                _isUpdating = false;
            }
        }

        public void RefreshLocalization()
        {
            RecalculateUnits();
            // Raised even if RecalculateUnits returned early, so bindings still re-read the list.
            OnPropertyChanged(nameof(rPotentialUnits));
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Any weak event delivered to this listener triggers a recalculation, and the result
            // is always true, which reports the event as handled.
            return RecalculateUnits();
        }
    }
}
