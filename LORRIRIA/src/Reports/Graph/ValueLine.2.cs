namespace LORRIRIA.Reports.Graph
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using VelleNix.Units;
    using LORRIRIA.Security;
    using SD = System.Drawing;

    /// <summary>
    /// Base class designating an <see cref="LORRIRIA.Reports.Graph.GraphLine"/> representing a particular value for a <see cref="MTGraph"/>
    /// </summary>
    public abstract class ValueLine : GraphLine
    {
        /// <summary>
        /// Cached label text; not read anywhere in this class, since the label is built on demand
        /// by GetFullLabel.
        /// </summary>
        private string _fullLabel = string.Empty;
        #region Fields
        private Unit _unit;
        private double _displayValue;
        private bool _canBeVisible;
        /// <summary>
        /// Lines start out taking their colour from the unit; serialized data can switch this off
        /// through the deserialization constructor.
        /// </summary>
        private bool _useDefaultColor = true;
        private SolidColorBrush _defaultBrush = new SolidColorBrush(Colors.Black);
        private int _precision;
        /// <summary>
        /// Zero until UpdatePrecisionResolution runs, and Round divides by it, so rounding must
        /// wait until a report is attached.
        /// </summary>
        private double _resolution;
        /// <summary>
        /// Composite format with a single slot; replaced with a precision-specific format once the
        /// line is attached to a report.
        /// </summary>
        private string _valueFormat = "{0}";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a value line using the default constructor
        /// </summary>
        public ValueLine()
        {
        }

        /// <summary>
        /// Initializes a value line using the special deserialization constructor
        /// </summary>
        /// <param name="info">The serialization information</param>
        /// <param name="context">The streaming context</param>
        protected ValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Entries are enumerated instead of read directly because "UseDefaultColor" may be
            // absent from the stream; when it is missing, the default of true stays.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                if (entry.Name == "UseDefaultColor")
                {
                    this.UseDefaultColor = info.GetBoolean(entry.Name);
                }
            }
        }

        #endregion

        #region Properties

        #region Inherited

        /// <summary>
        /// Gets a value indicating whether or not the line is considered to be visible
        /// </summary>
        public sealed override bool IsVisible
        {
            // Both the line's own visibility and the user's choice must allow it, so a line the
            // user has switched on still hides while CanBeVisible is false.
            get { return this._canBeVisible && this.IsUserVisible; }
        }

        /// <summary>
        /// Gets the orientation of the associated label
        /// </summary>
        protected override Orientation Orientation
        {
            get { return Orientation.Horizontal; }
        }
        #endregion

        /// <summary>
        /// Gets the display value of the value line
        /// </summary>
        protected double DisplayValue
        {
            get { return this._displayValue; }
        }

        /// <summary>
        /// Gets or sets the default brush for the line
        /// </summary>
        protected SolidColorBrush DefaultBrush
        {
            get { return this._defaultBrush; }
            set
            {
                if (this._defaultBrush == value)
                {
                    return;
                }
                this._defaultBrush = value;
                this.OnPropertyChanged("DefaultBrush");
                // The full label depends on the brush too, so listeners are told to refresh it.
                this.OnPropertyChanged("FullLabel");
            }
        }

        /// <summary>
        /// Gets or sets the unit for the value line
        /// </summary>
        public Unit Unit
        {
            get { return this._unit; }
            set
            {
                // Matches is called on the current unit, so the first assignment will throw if
                // _unit is still null.
                if (this._unit.Matches(value))
                {
                    return;
                }
                // The old unit is kept so that OnUnitChanged gets both values; change
                // notifications are raised only after the dependent state has been updated.
                var oldUnit = this._unit;
                this._unit = value;
                this.OnUnitChanged(oldUnit, this._unit);
                this.OnPropertyChanged("Unit");
                this.OnPropertyChanged("FullLabel");
            }
        }

        /// <summary>
        /// Gets or sets whether or not the default color is to be used for the line
        /// </summary>
        public bool UseDefaultColor
        {
            get { return this._useDefaultColor; }
            set
            {
                if (this._useDefaultColor == value)
                {
                    return;
                }
                this._useDefaultColor = value;
                this.OnPropertyChanged("UseDefaultColor");
                this.OnPropertyChanged("FullLabel");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the line can be visible
        /// </summary>
        protected bool CanBeVisible
        {
            get { return this._canBeVisible; }
            set
            {
                if (this._canBeVisible == value)
                {
                    return;
                }
                this._canBeVisible = value;
                this.OnPropertyChanged("CanBeVisible");
                // Only the label placement is refreshed here, because visibility has no effect on
                // the value or the line position.
                this.UpdateLabelPlacement();
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets the brush to be used for the line
        /// </summary>
        /// <returns>The brush for the line</returns>
        protected override SolidColorBrush GetBrush()
        {
            // With UseDefaultColor off, the line uses the base class's brush rather than the
            // colour derived from its unit.
            if (!this.UseDefaultColor)
            {
                return base.GetBrush();
            }
            return this._defaultBrush;
        }

        /// <summary>
        /// Called when the line's unit has changed, usually used for updating some base properties
        /// </summary>
        /// <param name="oldUnit">The old unit</param>
        /// <param name="newUnit">The new unit</param>
        protected virtual void OnUnitChanged(Unit oldUnit, Unit newUnit)
        {
            if (this.UseDefaultColor)
            {
                // The unit colour is forced to full opacity, so any alpha on the unit colour is
                // dropped.
                var c = this._unit.Color;
                this.DefaultBrush = new SolidColorBrush(Color.FromArgb(255, c.R, c.G, c.B));
                // A line brush that is already set is kept; the unit colour only fills it when
                // there is none.
                if (this.LineBrush == null)
                {
                    this.LineBrush = this._defaultBrush;
                }
            }
            // Before the line is attached there is no normaliser or precision to use, so the
            // refresh is put off until ProcessReportAttached.
            if (this.Report != null)
            {
                // Precision has to be updated first, because the label format and the rounding
                // both depend on it.
                this.UpdatePrecisionResolution();
                this.UpdateLabelText();
                this.UpdateLinePlacement();
                this.UpdateLabelPlacement();
            }
        }

        /// <summary>
        /// Called when the display value has changed, usually used for updating some base properties 
        /// </summary>
        /// <param name="value">The new display value</param>
        protected void OnDisplayValueChanged(double value)
        {
            // When there is no report, the raw value is stored without rounding; it is rounded
            // later, once ProcessLineValue runs.
            this._displayValue = value;
            if (this.Report != null)
            {
                this._displayValue = this.Round(this._displayValue);
                this.UpdateLabelText();
                this.UpdateLinePlacement();
                this.UpdateLabelPlacement();
            }
        }

        /// <summary>
        /// Processes a value for a line
        /// </summary>
        /// <param name="value">The line value</param>
        protected override void ProcessLineValue(double value)
        {
            // The incoming value is on the graph's normalised axis and is turned back into the
            // line's unit before rounding. This needs Report and Unit to be non-null.
            this._displayValue = this.Report.Normaliser[this.Unit.Base].Denormalise(value);
            this._displayValue = this.Round(this._displayValue);
        }

        /// <summary>
        /// Gets the normalized value from the value line
        /// </summary>
        /// <returns>The normalized value</returns>
        protected override double GetNormalizedValue()
        {
            // Returns NaN when the line has no unit or the normaliser does not know the unit, so
            // the line gets no position.
            if (this.Unit != null && this.Report.Normaliser.ContainsUnit(this.Unit))
            {
                return this.Report.Normaliser[this.Unit.Base].Normalise(this._displayValue);
            }
            return double.NaN;
        }

        /// <summary>
        /// Gets the string that represents the full label text for this value line
        /// </summary>
        /// <returns>Formatted string</returns>
        protected sealed override string GetFullLabel()
        {
            if (this.Unit == null)
            {
                return this.DisplayLabel;
            }
            // Example: with a value of 21.5 and the label "°C", the output is "21.5 °C", formatted
            // using the precision-based format.
            string ret = string.Format("{0} {1}", string.Format(this._valueFormat, this._displayValue), Unit.Label);
            if (string.IsNullOrWhiteSpace(this.DisplayLabel))
            {
                return ret;
            }
            // If the display label is empty or only whitespace, the "label: " prefix is left out
            // entirely.
            return string.Format("{0}: {1}", this.DisplayLabel, ret);
        }

        /// <summary>
        /// Rounds the given value based on the precision and resolution of this value line
        /// </summary>
        /// <param name="value">The value to round</param>
        /// <returns>The rounded value</returns>
        protected double Round(double value)
        {
            var tempValue = value;
            // Snaps to the nearest multiple of the resolution, then rounds to the precision to
            // remove binary noise. Example: precision 1, resolution 0.1, value 21.46 → 214.6 → 215
            // → 21.5. Math.Round rounds midpoints to even.
            return Math.Round((Math.Round(tempValue / this._resolution)) * this._resolution, this._precision);
        }

        /// <summary>
        /// Handles the <see cref="DataGraphProvider.PropertyChanged"/> event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event information</param>
        protected void provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var p = sender as DataGraphProvider;
            if (p != null)
            {
                switch (e.PropertyName)
                {
                    // Changes to the provider's transform or label may come with a new brush, so
                    // its line brush is copied into the default brush.
                    case "TransformRef":
                    case "FullLabel":
                        this.DefaultBrush = p.LineBrush;
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="DatasetViewState.PropertyChanged"/> event
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event information</param>
        protected void DefaultChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the channel's unit changes, the axis moves, so both the line and its label have
            // to be placed again.
            if (e.PropertyName.Equals("Unit"))
            {
                this.UpdateLinePlacement();
                this.UpdateLabelPlacement();
            }
        }

        /// <summary>
        /// Updates the precision and resolution values for the line
        /// </summary>
        protected void UpdatePrecisionResolution()
        {
            this._precision = this.GetPrecision();
            this._resolution = this.GetResolution(this._precision);
            this._valueFormat = DSViewStates.ViewStateBase.GetValueStringFormat(this._precision);
        }

        /// <summary>
        /// Gets the precision for the line
        /// </summary>
        /// <returns>The precision</returns>
        protected abstract int GetPrecision();

        /// <summary>
        /// Gets the resolution for the line with the given precision
        /// </summary>
        /// <param name="precision">The precision</param>
        /// <returns>The resolution</returns>
        protected virtual double GetResolution(double precision)
        {
            var numberBase = 10.0;
            var p = precision;
            // Example: a precision of 2 gives a resolution of 10^-2 = 0.01, and a negative
            // precision gives steps coarser than 1.
            return Math.Pow(numberBase, -p);
        }

        /// <summary>
        /// Processes any necessary operations when the line has been attached to a graph
        /// </summary>
        protected override void ProcessReportAttached()
        {
            // This must run before any rounding, since _resolution stays at zero until it does.
            this.UpdatePrecisionResolution();
        }
        #endregion Methods

        /// <summary>
        /// Returns the Name of the Value Line.
        /// </summary>
        /// <returns>Value Line Name</returns>
        public override string ToString()
        {
            return this.Name;
        }

        #region IComparable<ValueLine>, IComparable members
        /// <summary>
        /// Compares the instance to another value line for sorting
        /// </summary>
        /// <param name="other">The other value line</param>
        /// <returns>The comparison result</returns>
        public int CompareTo(ValueLine other)
        {
            if (other == null)
            {
                // Null sorts after every other line. Two lines with the same Name compare as 0.
                return -1;
            }
            return this.Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Compares this instance to another object for sorting
        /// </summary>
        /// <param name="obj">The other object</param>
        /// <returns>The comparison result</returns>
        public override int CompareTo(object obj)
        {
            // Anything that is not a ValueLine is treated like null, so it sorts last.
            return this.CompareTo(obj as ValueLine);
        }
        #endregion

        #region ISerializable override
        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key has to match the name that the deserialization constructor looks for.
            info.AddValue("UseDefaultColor", this.UseDefaultColor);
        }
        #endregion ISerializable override
    }
}
