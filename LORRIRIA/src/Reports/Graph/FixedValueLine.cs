/*
 * Draws a horizontal line at a fixed value on a report graph. It keeps that value twice: once in a
 * base unit and once in the display Unit inherited from ValueLine. Unit changes, edits of the line
 * value and reattachment to a report each convert between the two values. While attached, the line
 * listens to every report channel's Unit and Visible changes. From those it picks its plotter and
 * unit from the visible data providers, and hides itself when none of them is compatible.
 * GetObjectData and the private constructor save and restore BaseValue, BaseUnit and Unit by name.
 */
using VelleNix.Units;
using Microsoft.Research.DynamicDataDisplay;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class FixedValueLine : ValueLine
    {
        /// <summary>
        /// BaseValue is stored in BaseUnit, while _value is the shown number in Unit, taken from
        /// DisplayValue after the base class handles it.
        /// </summary>
        private double _baseValue;
        private double _value;
        private Unit _baseUnit;

        public FixedValueLine()
        {
        }

        /// <summary>
        /// Entries are matched by name, so unknown entries are ignored and absent ones leave their
        /// fields at their defaults.
        /// </summary>
        private FixedValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "BaseValue":
                        BaseValue = info.GetDouble(entry.Name);
                        break;
                    case "BaseUnit":
                        _baseUnit = (Unit)info.GetValue(entry.Name, typeof(Unit));
                        break;
                    case "Unit":
                        Unit = (Unit)info.GetValue(entry.Name, typeof(Unit));
                        break;
                }
            }

            CanBeVisible = true;
            // When the saved base unit is an EngineeringUnit that matches the display unit, the
            // saved BaseValue becomes the shown value. The base unit is then replaced by its
            // ReferenceUnit, and BaseValue is recomputed in that unit.
            if (_baseUnit as EngineeringUnit != null && _baseUnit.Matches(Unit))
            {
                Value = BaseValue;
                _baseUnit = (_baseUnit as EngineeringUnit).ReferenceUnit;
                UpdateBaseValue();
            }
        }

        public override string Name { get { return LORRIRIA.Properties.LineManagementRes.FixedValueLineName; } }
        public override string Description { get { return LORRIRIA.Properties.LineManagementRes.FixedValueLineDesc; } }
        public double BaseValue
        {
            get { return _baseValue; }
            set
            {
                // Assigning the same number again raises no BaseValue notification.
                if (_baseValue == value)
                    return;

                _baseValue = value;

                base.OnPropertyChanged("BaseValue");
            }
        }
        public Unit BaseUnit
        {
            get
            {
                return _baseUnit;
            }
            set
            {
                // A matching unit is ignored. Otherwise the display Unit is moved to the new base
                // unit as well, before BaseUnit is announced.
                if (_baseUnit.Matches(value))
                    return;

                _baseUnit = value;
                Unit = value;

                base.OnPropertyChanged("BaseUnit");
            }
        }
        public double Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;

                // The stored number is whatever DisplayValue reports after OnDisplayValueChanged,
                // so _value can differ from the number assigned.
                OnDisplayValueChanged(value);

                _value = DisplayValue;

                base.OnPropertyChanged("Value");
            }
        }
        protected override string DefaultDisplayLabel { get { return string.Empty; } }
        protected override bool CanDrag
        {
            get { return true; }
        }
        
        /// <summary>
        /// Recomputes BaseValue from the shown value without raising a notification. For example,
        /// with a temperature base unit and a display unit of another type, the number is copied
        /// unchanged. In every other case Unit.Convert maps it into BaseUnit.
        /// </summary>
        internal void UpdateBaseValue()
        {
            _baseValue = (Unit.Type != BaseUnit.Type && BaseUnit.Type == UnitType.Temperature)
                    ?  /* exact same */ _value
                    : /* convert */ Unit.Convert(_value, BaseUnit);

        }
        /// <summary>
        /// oldUnit is the unit the value was shown in before a change. The line is hidden when
        /// either unit is null, or when Unit is neither the base unit's type nor one of its
        /// engineering-unit conversions.
        /// </summary>
        private void UpdateValue(Unit oldUnit = null)
        {
            if (BaseUnit != null && Unit != null)
            {
                if (BaseUnit.Type == Unit.Type || BaseUnit.AllConversionsEU().Contains(Unit))
                {
                    CanBeVisible = true;
                    // Non-temperature base units convert from BaseValue and round.
                    // Temperatures convert the shown value from the previous unit when its
                    // type matches, otherwise take BaseValue as it is.
                    if (!(BaseUnit is ITemp))
                        Value = Round(BaseUnit.Convert(BaseValue, Unit));
                    else if (oldUnit?.Type == Unit.Type)
                        Value = oldUnit.Convert(Value, Unit);
                    else
                        Value = BaseValue;
                    // Returning here keeps the line visible, skipping the hide below.
                    return;
                }
            }
            CanBeVisible = false;
        }

        /// <summary>
        /// The plotter is chosen first so the line goes to the new unit's axis. The base then
        /// processes the change, and the value is recomputed last, using oldUnit for temperature
        /// conversion.
        /// </summary>
        protected override void OnUnitChanged(Unit oldUnit, Unit newUnit)
        {
            UpdatePlotter();
            base.OnUnitChanged(oldUnit, newUnit);
            UpdateValue(oldUnit);
        }
        /// <summary>
        /// After the base stores a new line value, the shown value is read back and BaseValue
        /// follows it, so edits made in the display unit carry over to the base.
        /// </summary>
        protected override void ProcessLineValue(double value)
        {
            base.ProcessLineValue(value);
            _value = DisplayValue;
            base.OnPropertyChanged("Value");//Run this before Update Base Value
            UpdateBaseValue();
        }

        /// <summary>
        /// Uses the highest precision among visible providers on this plotter in this unit. For
        /// example, precisions 1 and 3 give 3; with no such provider, 2 is used.
        /// </summary>
        protected override int GetPrecision()
        {
            IEnumerable<DataGraphProvider> providers = Report.Providers.Where(p => p.Visible && p.Plotter == Plotter && p.View.Unit == Unit);
            return (providers.Count() > 0) ? providers.Max(a => a.View.Precision) : 2;
        }
        /// <summary>
        /// A provider's own resolution is used only when exactly one provider matches. With zero or
        /// several, the base calculation applies.
        /// </summary>
        protected override double GetResolution(double precision)
        {
            IEnumerable<DataGraphProvider> providers = Report.Providers.Where(p => p.Visible && p.Plotter == Plotter && p.View.Unit == Unit);
            return (providers.Count() == 1) ? providers.First().View.Resolution : base.GetResolution(precision);
        }

        protected override void ProcessReportAttached()
        {
            // A line read back from a saved report got its unit before it had a report: it goes on
            // its unit's axis, and its value is worked out again once the base has set the
            // rounding resolution (rounded before, it read NaN and was not drawn).
            UpdatePlotter();
            base.ProcessReportAttached();
            UpdateValue();
            // Subscribing both to the collection and to each existing child lets unit and
            // visibility changes of any channel reach this line.
            Report.Children.CollectionChanged += Children_CollectionChanged;
            foreach (ViewStateBase channel in Report.Children)
                channel.PropertyChanged += channel_PropertyChanged;
        }
        /// <summary>
        /// Removes the same handlers that ProcessReportAttached added, so the report's channels
        /// stop calling into this line.
        /// </summary>
        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();
            Report.Children.CollectionChanged -= Children_CollectionChanged;
            foreach (ViewStateBase channel in Report.Children)
                channel.PropertyChanged -= channel_PropertyChanged;
        }

        /// <summary>
        /// Keeps channel subscriptions in step with the report's children. Visibility is rechecked
        /// only on removal: the line stays visible if some visible child still shares its Unit.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ViewStateBase channel in e.NewItems.OfType<ViewStateBase>())
                {
                    channel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(channel_PropertyChanged);
                }
            }
            if (e.OldItems != null)
            {
                foreach (ViewStateBase channel in e.OldItems.OfType<ViewStateBase>())
                {
                    // A new delegate instance still unsubscribes, because delegates compare equal
                    // by target and method.
                    channel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(channel_PropertyChanged);
                }

                CanBeVisible = Report.Children.Any(c => c.Visible && c.Unit == Unit);
            }
            UpdatePrecisionResolution();
        }
        private void channel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName) {
                case "Unit":
                case "Visible":
                    // A new line has no base unit until one is chosen.
                    if (Report != null && Plotter != null && BaseUnit != null)
                    {
                        // The plotter is looked up again when the current one is hidden or is not
                        // a DependentPlotter.
                        if (Plotter.Visibility != Visibility.Visible || Plotter as DependentPlotter == null)
                            UpdatePlotter();

                        IEnumerable<Unit> compatibleUnits = BaseUnit.AllConversionsEU();
                        IEnumerable<DataGraphProvider> providers = Report.Providers.Where(a => a.Visible && a.Plotter == Plotter);
                        // Takes the first visible provider on this plotter whose unit is among the
                        // base unit's conversions.
                        DataGraphProvider provider = providers.FirstOrDefault(a => compatibleUnits.Contains(a.View.Unit));
                        if (provider == null)
                        {
                            // With no compatible provider, the line adopts the sending channel's
                            // base unit and unit, but only if that channel is drawn on this
                            // plotter.
                            provider = providers.FirstOrDefault(a => a.View == sender as ViewStateBase);
                            if (provider != null)
                            {
                                BaseUnit = provider.View.ViewBaseUnit;
                                Unit = provider.View.Unit;
                            }
                        }
                        if (provider != null)
                        {
                            provider.UpdateGainOffset();
                            CanBeVisible = true;
                            UpdatePrecisionResolution();
                            // Either moves the line into the provider's unit, or, when the unit is
                            // already the same, sends the current value through
                            // OnDisplayValueChanged again after the precision and resolution
                            // update.
                            if (Unit != provider.View.Unit)
                                Unit = provider.View.Unit;
                            else
                                OnDisplayValueChanged(_value);
                        }
                        else CanBeVisible = false;
                    }
                    break;
            }
        }
        /// <summary>
        /// Finds the first visible provider shown in the line's Unit and takes the plotter the
        /// report maps from that view's base unit and unit. Plotter stays unchanged when either
        /// lookup finds nothing.
        /// </summary>
        private void UpdatePlotter()
        {
            if (Report != null)
            {
                DataGraphProvider provider = Report.Providers.FirstOrDefault(p => (p.Visible && p.View.Unit == Unit));
                if (provider != null)
                {
                    var drawnPlotter = Report.GetPlotterFromBaseUnit(provider.View.ViewBaseUnit, provider.View.Unit);
                    if (drawnPlotter != null)
                        Plotter = drawnPlotter;
                }
            }
        }

        /// <summary>
        /// Writes the same three entry names that the serialization constructor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BaseValue", BaseValue);
            info.AddValue("BaseUnit", BaseUnit);
            info.AddValue("Unit", Unit);
        }
    }
}
