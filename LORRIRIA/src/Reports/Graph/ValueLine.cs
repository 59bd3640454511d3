/*
 * Holds the shared behaviour of graph lines drawn horizontally at one value in a unit. The value
 * is kept in unit terms in _displayValue. Round snaps it using a step and decimal count that
 * UpdatePrecisionResolution derives from the subclass's GetPrecision. Report.Normaliser, keyed by
 * the unit's base, converts it to and from the graph's normalised scale. Setting Unit refreshes
 * the default colour and, with a report attached, the precision, label and placement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using System.Runtime.Serialization;
using WPFLocalizeExtension.Engine;
using VelleNix.Units;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Graph {
    public abstract class ValueLine : GraphLine {
        private Unit _unit;
        private double _displayValue;
        private bool _canBeVisible;
        private int _precision;
        private double _resolution;
        private bool _useDefaultColor = true;
        private SolidColorBrush _defaultBrush = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// Until UpdatePrecisionResolution runs, labels use this format, and _precision and
        /// _resolution stay zero.
        /// </summary>
        private string _valueFormat = StringResolver.GetString(1311467128);

        protected abstract int GetPrecision();

        public ValueLine() {
        }

        /// <summary>
        /// Entries are scanned rather than read by key, so a stream without the UseDefaultColor
        /// entry leaves it at true instead of making GetBoolean throw.
        /// </summary>
        protected ValueLine(SerializationInfo info, StreamingContext context) : base(info, context) {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext()) {
                SerializationEntry entry = enumerator.Current;
                if (entry.Name == StringResolver.GetString(1311379353)) {
                    UseDefaultColor = info.GetBoolean(entry.Name);
                }
            }
        }

        protected double DisplayValue {
            get { return _displayValue; }
        }

        protected SolidColorBrush DefaultBrush {
            get { return _defaultBrush; }
            set {
                // Compared by reference, so an equal but distinct brush still notifies; the second
                // name is also raised by the Unit and UseDefaultColor setters and watched in
                // provider_PropertyChanged.
                if (ReferenceEquals(_defaultBrush, value))
                    return;

                _defaultBrush = value;

                OnPropertyChanged(StringResolver.GetString(1311420778));
                OnPropertyChanged(StringResolver.GetString(1311424155));
            }
        }

        public Unit Unit {
            get { return _unit; }
            set {
                // A matching unit skips OnUnitChanged and all notifications; OnUnitChanged runs
                // first so listeners see the state it produces.
                if (UnitExtensions.Matches(_unit, value))
                    return;

                Unit oldUnit = _unit;
                _unit = value;
                OnUnitChanged(oldUnit, _unit);

                OnPropertyChanged("Unit");
                OnPropertyChanged(StringResolver.GetString(1311424155));
            }
        }

        public bool UseDefaultColor {
            get { return _useDefaultColor; }
            set {
                if (_useDefaultColor == value)
                    return;

                _useDefaultColor = value;

                OnPropertyChanged(StringResolver.GetString(1311379353));
                OnPropertyChanged(StringResolver.GetString(1311424155));
            }
        }

        protected bool CanBeVisible {
            get { return _canBeVisible; }
            set {
                if (_canBeVisible == value)
                    return;

                _canBeVisible = value;

                OnPropertyChanged(StringResolver.GetString(1311446611));
                UpdateLabelPlacement();
            }
        }

        public sealed override bool IsVisible {
            // The user flag alone cannot show a line whose CanBeVisible is false.
            get { return _canBeVisible && IsUserVisible; }
        }

        protected override Orientation Orientation {
            get { return Orientation.Horizontal; }
        }

        protected override SolidColorBrush GetBrush() {
            if (UseDefaultColor)
                return _defaultBrush;

            return base.GetBrush();
        }

        protected virtual void OnUnitChanged(Unit oldUnit, Unit newUnit) {
            if (UseDefaultColor) {
                var unitColor = _unit.Color;
                // Only the RGB of the unit colour is kept and alpha is forced to 255, so the line
                // is always opaque; LineBrush is seeded only when it is still null.
                DefaultBrush = new SolidColorBrush(Color.FromArgb(255, unitColor.R, unitColor.G, unitColor.B));

                if (LineBrush == null)
                    LineBrush = _defaultBrush;
            }

            if (Report != null) {
                UpdatePrecisionResolution();
                UpdateLabelText();
                UpdateLinePlacement();
                UpdateLabelPlacement();
            }
        }

        protected void OnDisplayValueChanged(double value) {
            _displayValue = value;

            if (Report != null) {
                // Rounding waits for an attached report because precision and resolution are
                // computed only then.
                _displayValue = Round(_displayValue);
                UpdateLabelText();
                UpdateLinePlacement();
                UpdateLabelPlacement();
            }
        }

        protected override void ProcessLineValue(double value) {
            // Inverse of GetNormalizedValue: converts the normalised graph value back into the
            // unit's scale and snaps it; Report and Unit must already be set.
            _displayValue = Report.Normaliser[Unit.Base].Denormalise(value);
            _displayValue = Round(_displayValue);
        }

        protected override double GetNormalizedValue() {
            if (Unit == null || !Report.Normaliser.ContainsUnit(Unit))
                return double.NaN;

            return Report.Normaliser[Unit.Base].Normalise(_displayValue);
        }

        protected sealed override string GetFullLabel() {
            if (Unit == null)
                return DisplayLabel;

            // The number uses the precision-based format and is joined with the unit label; a
            // blank DisplayLabel returns only this, otherwise a second format combines both.
            string valueText = string.Format(StringResolver.GetString(1311472181), string.Format(_valueFormat, _displayValue), Unit.Label);

            if (string.IsNullOrWhiteSpace(DisplayLabel))
                return valueText;

            return string.Format(StringResolver.GetString(1311472610), DisplayLabel, valueText);
        }

        protected double Round(double value) {
            // Snaps to the nearest multiple of _resolution, then rounds to _precision decimals to
            // drop floating-point residue: precision 2 gives 3.14159 / 0.01 = 314.159, then 314,
            // then 3.14. Math.Round rounds halves to even, so with step 0.5 the value 1.25 gives
            // 2.5, then 2, then 1.0.
            return Math.Round(Math.Round(value / _resolution) * _resolution, _precision);
        }

        protected void provider_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            DataGraphProvider provider = sender as DataGraphProvider;
            if (provider == null)
                return;

            string propertyName = e.PropertyName;
            // Other sender types are ignored; only these two property names copy the provider's
            // LineBrush into DefaultBrush.
            if (propertyName == StringResolver.GetString(1311422486) || propertyName == StringResolver.GetString(1311424155)) {
                DefaultBrush = provider.LineBrush;
            }
        }

        protected void DefaultChannel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only a Unit change on the channel repositions line and label; label text is not
            // refreshed here.
            if (e.PropertyName.Equals("Unit")) {
                UpdateLinePlacement();
                UpdateLabelPlacement();
            }
        }

        protected void UpdatePrecisionResolution() {
            _precision = GetPrecision();
            // Resolution is 10^-precision, so precision 2 gives 0.01 and precision 0 gives 1; all
            // three fields feed Round and GetFullLabel.
            _resolution = GetResolution(_precision);
            _valueFormat = ViewStateBase.GetValueStringFormat(_precision);
        }

        protected virtual double GetResolution(double precision) {
            return Math.Pow(10d, -precision);
        }

        protected override void ProcessReportAttached() {
            UpdatePrecisionResolution();
        }

        public override string ToString() {
            return Name;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue(StringResolver.GetString(1311379353), UseDefaultColor);
        }

        public int CompareTo(ValueLine other) {
            // A null or non-ValueLine argument returns -1, placing this line first; otherwise
            // lines order by Name using culture-sensitive string comparison.
            if (other == null)
                return -1;

            return Name.CompareTo(other.Name);
        }

        public override int CompareTo(object obj) {
            return CompareTo(obj as ValueLine);
        }
    }

    public abstract class ValueLineDataTemplateSelector : System.Windows.Controls.DataTemplateSelector {
        protected abstract DataTemplate GetTemplate(FrameworkElement element, ValueLine line);

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            FrameworkElement element = container as FrameworkElement;

            // The template is chosen from the line wrapped in the view model; anything else gets
            // an empty template rather than null.
            if (element != null && item != null && item is ValueLineVM) {
                return GetTemplate(element, (item as ValueLineVM).Item);
            }

            return new DataTemplate();
        }
    }
}
