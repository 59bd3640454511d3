/*
 * A view model for a fixed-value line on a report graph. It exposes the line's value, its unit and
 * a list of units to choose from. Setting Value writes to the line and updates its base value.
 * Setting Unit may first replace the line's base unit. The constructor subscribes to the line's
 * change events, and Dispose removes that subscription.
 */
using VelleNix.Units;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LORRIRIA.Reports.Graph
{
    public sealed class FixedValueLineVM : ValueLineVM, IDisposable
    {
        /// <summary>
        /// This list is filled once, in the constructor, and is not refreshed afterwards.
        /// </summary>
        private readonly ObservableCollection<Unit> _availableUnits = new ObservableCollection<Unit>();
        public FixedValueLineVM(FixedValueLine item)
            : base(item)
        {
            // Getting all the units from views on this report.
            foreach (var unit in item.Report.Children.Select(a => a.Unit).Distinct())
            {
                _availableUnits.Add(unit);
            }

            // Check to see if the current unit is in the list of available units.
            if (item.Unit != null && !_availableUnits.Contains(item.Unit))
            {
                // The line's own unit is added so it can still be chosen when no view on the
                // report uses it.
                _availableUnits.Add(item.Unit);
            }

            item.PropertyChanged += item_PropertyChanged;
        }

        public ObservableCollection<Unit> AvailableUnits { get { return _availableUnits; } }

        public double Value
        {
            get { return (Item as FixedValueLine).Value; }
            set
            {
                FixedValueLine i = (Item as FixedValueLine);
                i.Value = value;
                i.UpdateBaseValue();
                this.OnPropertyChanged(nameof(Value));
            }
        }

        public Unit Unit
        {
            get { return (Item as FixedValueLine).Unit; }
            set
            {
                FixedValueLine item = (Item as FixedValueLine);
                // A new line takes its base from the first unit chosen.
                if (item.BaseUnit == null)
                    item.BaseUnit = (value as EngineeringUnit)?.ReferenceUnit ?? value;
                if (item.BaseUnit != null)
                {
                    // If the chosen unit is not among the base unit's conversions, the base
                    // becomes the chosen unit's ReferenceUnit, or the unit itself when it is not
                    // an EngineeringUnit.
                    if (!item.BaseUnit.AllConversionsEU().Contains(value))
                    {
                        EngineeringUnit selectedEu = value as EngineeringUnit;
                        item.BaseUnit = (selectedEu == null) ? value : selectedEu.ReferenceUnit;
                    }
                }
                // The base unit is settled before the unit is stored.
                item.Unit = value;
            }
        }

        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes on the line are passed on to this view model.
            if (e.PropertyName.Equals(nameof(Value)))
            {
                OnPropertyChanged(nameof(Value));
            }
        }

        public void Dispose()
        {
            Item.PropertyChanged -= item_PropertyChanged;
        }
    }
}
