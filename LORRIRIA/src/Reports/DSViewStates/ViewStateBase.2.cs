/*
 * Abstract base for one channel's view state in a report. It holds display settings (title,
 * visibility, selection, header mode, unit) that raise property-change notifications, and most of
 * them also mark the object modified. It computes data values, range and resolution lazily:
 * Values, Range and Resolution call the abstract PrepareValues while _values is null, so a derived
 * class must leave _values, _range and Resolution set there. Unit changes go through ValidateUnit
 * and OnUnitChanged. ISerializable saves and restores the settings, with annotations only in file
 * contexts, and static helpers choose display precision and resolution for a channel shown in a
 * given unit.
 */
namespace LORRIRIA.Reports.DSViewStates
{
    using VelleNix.Units;
    using MTCommon;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using VelleNix;
    using LORRIRIA.Reports.Alarms;

    [Serializable]
    public abstract class ViewStateBase : ModificationAndNotifyPropertyBase, IHaveDatabaseKey, IDisposable, ISerializable
    {
        public event EventHandler<ViewPointsChangedEventArgs> ViewPointsChanged;
        public abstract IList<DateTime> Time { get; }
        public abstract IList<VelleNix.Device.ReadingStatus> Status { get; }
        public abstract IList<AlarmTypes> Alarms { get; }
        /// <summary>
        /// Called by the Values, Resolution and Range getters whenever _values is still null.
        /// </summary>
        protected abstract void PrepareValues();
        /// <summary>
        /// Consulted by the Unit setter only when a current unit is already set; returning false
        /// makes the setter ignore the new unit.
        /// </summary>
        protected abstract bool ValidateUnit(Unit newUnit);
        /// <summary>
        /// Called by the Unit setter only after values have been prepared, so derived classes can
        /// convert data that already exists.
        /// </summary>
        protected abstract void OnUnitChanged();
        public abstract string ChannelHeaderText { get; }
        protected abstract void GetAnnotations();

        public ViewStateBase()
        {
            // The stored setting is an integer that is cast straight to the enum.
            HeaderMode = (ViewStateHeaderMode)LORRIRIA.Properties.Settings.Default.DefaultViewHeaderText;
            this._currentUnit = ViewBaseUnit = None.Instance;
            // Assigned to the field rather than the property, because the SelectedIndex setter
            // would also set IsSelected to true.
            this._selectedIndex = -1;
            // Going through the setter raises a change notification and marks the object modified,
            // since the initial null differs from the empty string.
            this.Title = string.Empty;
            Annotations = new AnnotationDictionary();
        }

        /// <summary>
        /// Runs the default constructor first, so every field has a default before the stored
        /// values overwrite it.
        /// </summary>
        protected ViewStateBase(SerializationInfo info, StreamingContext ctxt)
            : this()
        {
            #region annotations
            // Notes are restored only for file contexts, matching the save side,
            // which writes them only for file contexts.
            if (ctxt.State == StreamingContextStates.File)
            {
                VSAnnotation[] annotations = (VSAnnotation[])info.GetValue("_annotations", typeof(VSAnnotation[]));
                // Replaces the dictionary the default constructor created, so only the restored
                // notes remain.
                Annotations = new AnnotationDictionary();
                foreach (var item in annotations)
                {
                    Annotations.Add(item.Index, item);
                }
            }
            #endregion

            this.Title = info.GetString("Title");
            this.Visible = info.GetBoolean("Visible");
            this.IsSelected = info.GetBoolean("IsSelected");
            // Because IsSelected was restored just before, any stored index other than -1 differs
            // from the default -1 and sets IsSelected back to true through the setter.
            this.SelectedIndex = info.GetInt32("SelectedIndex");
            this.HeaderMode = (ViewStateHeaderMode)info.GetValue("HeaderMode", typeof(ViewStateHeaderMode));
            // Goes through the Unit setter, so a null unit is ignored and ValidateUnit may reject
            // the stored unit, leaving the default in place.
            this.Unit = (Unit)info.GetValue("Unit", typeof(Unit));
            // Clears the modified flag that the setters above raised, so a freshly loaded view
            // counts as unchanged.
            this.Modified = false;
        }

        protected void OnViewPointsChanged(DBox pointAdded)
        {
            OnViewPointsChanged(new[] { pointAdded });
        }

        protected void OnViewPointsChanged(IList<DBox> pointsAdded)
        {
            OnViewPointsChanged(new ViewPointsChangedEventArgs(pointsAdded));
        }

        protected void OnViewPointsChanged()
        {
            OnViewPointsChanged(new ViewPointsChangedEventArgs());
        }

        protected void OnViewPointsChanged(ViewPointsChangedEventArgs args)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null reference.
            var handler = ViewPointsChanged;

            if (handler != null)
                handler(this, args);
        }

        #region Public Properties

        /// <summary>
        /// Values of data. Prepared on the first request.
        /// </summary>
        public ReadOnlyCollection<DBox> Values
        {
            get
            {
                // Null _values means the data is not prepared yet; the cached read-only wrapper is
                // dropped so it is rebuilt around the collection PrepareValues produced.
                if (_values == null)
                {
                    PrepareValues();
                    _roValues = null;
                }

                // The wrapper is cached until _values is reset; it is a live view, so later
                // additions to _values show through it.
                if (_roValues == null)
                {
                    _roValues = new ReadOnlyCollection<DBox>(_values);
                }

                return _roValues;
            }
        }

        public double Resolution
        {
            get
            {
                // _Resolution is expected to be assigned by PrepareValues, so the data is prepared
                // first.
                if (_values == null)
                    PrepareValues();
                return _Resolution;
            }
            protected set
            {
                _Resolution = value;
            }
        }

        /// <summary>
        /// How precise values are expected. 
        /// </summary>
        public int Precision
        {
            get
            {
                return _precision;
            }
            protected set
            {
                // Values are clamped to 0..15 and break into an attached debugger; for example 20
                // becomes 15, and -1 becomes 0.
                if (value < 0)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    _precision = 0;
                }
                else if (value > 15)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    _precision = 15;
                }
                else
                {
                    _precision = value;
                }
                // The format string is rebuilt on every set, but ValueStringFormat notifies only
                // when the text actually changes.
                UpdateValueStringFormat(_precision);
            }
        }


        private Unit viewBaseUnit;

        /// <summary>
        /// GetValue... will return ViewUnits using this Unit.
        /// </summary>
        public Unit ViewBaseUnit
        {
            get { return viewBaseUnit; }
            protected set
            {
                if (viewBaseUnit != value)
                {
                    viewBaseUnit = value;
                    OnPropertyChanged("ViewBaseUnit");
                }
            }
        }

        /// <summary>
        /// The current unit. For comparison with previous unit and eventual unit conversions.
        /// </summary>
        protected Unit _currentUnit;

        /// <summary>
        /// The current unit. For comparison with previous unit and eventual unit conversions.
        /// </summary>
        public Unit Unit
        {
            get { return _currentUnit; }
            set
            {
                // Ignores null, the unit already in use, and units that ValidateUnit rejects;
                // validation is skipped when no current unit exists.
                if (value == null || value == _currentUnit || (_currentUnit != null && !ValidateUnit(value)))
                    return;

                _currentUnit = value;

                // When values are not prepared yet nothing needs converting; the next read of
                // Values runs PrepareValues instead.
                if (_values != null)
                    OnUnitChanged();

                OnPropertyChanged("Unit");
                Modified = true;
            }
        }

        /// <summary>
        /// The range of the data
        /// </summary>
        public Range Range
        {
            get
            {
                if (_values == null)
                    PrepareValues();
                return _range;
            }
        }

        protected Range _range;

        /// <summary>
        /// The user given title of this channel
        /// </summary>
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the user can see this view.
        /// </summary>
        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Determines whether the view is selected.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selection changes notify listeners but do not mark the object modified, unlike
                // Title, Visible and HeaderMode.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    // Any change of index, including a change back to -1, sets IsSelected to true.
                    IsSelected = true;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        private ViewStateHeaderMode _headerMode;
        public ViewStateHeaderMode HeaderMode
        {
            get { return _headerMode; }
            set
            {
                if (_headerMode != value)
                {
                    _headerMode = value;
                    OnPropertyChanged("HeaderMode");
                    // A header mode change also raises a change notification for HeaderText.
                    OnPropertyChanged("HeaderText");
                    Modified = true;
                }
            }
        }

        public static string GetValueStringFormat(int precision)
        {
            // Example: precision 2 gives "{0:0.00}", which rounds to two decimals; precision 0
            // gives "{0}", which uses default formatting and does not round to an integer.
            return (precision == 0) ? "{0}" : "{0:0." + new string('0', precision) + "}";
        }
        protected void UpdateValueStringFormat(int precision)
        {
            ValueStringFormat = GetValueStringFormat(precision);
        }

        private string _valueStringFormat;
        public string ValueStringFormat
        {
            get { return _valueStringFormat; }
            protected set
            {
                if (_valueStringFormat != value)
                {
                    _valueStringFormat = value;
                    OnPropertyChanged("ValueStringFormat");
                }
            }
        }

        AnnotationDictionary _Annotations;
        public AnnotationDictionary Annotations
        {
            get { return _Annotations; }
            protected set { _Annotations = value; }
        }
        #endregion

        #region Public Virt/Abs Methods

        public void Dispose()
        {
            // Disposal only forwards to OnDispose, which derived classes override to release their
            // own resources.
            OnDispose();
        }

        public virtual void OnDispose() { }

        /// <summary>
        /// Not written by GetObjectData, so a deserialized view state starts with key 0.
        /// </summary>
        public long DatabaseKey { get; set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Annotations are written only for file contexts, matching the deserializing
            // constructor, which reads them only there.
            if (context.State == StreamingContextStates.File)
            {
                info.AddValue("_annotations", Annotations.Values.ToArray());
            }

            info.AddValue("Title", this.Title);
            info.AddValue("Unit", this.Unit);
            info.AddValue("Visible", this.Visible);
            info.AddValue("IsSelected", this.IsSelected);
            info.AddValue("SelectedIndex", this.SelectedIndex);
            info.AddValue("HeaderMode", this.HeaderMode);

            // Saving counts as the point where the state is no longer modified.
            Modified = false;
        }
        #endregion

        #region Protected Virt/Abs methods

        /// <summary>
        /// Null means unprepared; the lazy getters rely on this to decide when to call
        /// PrepareValues.
        /// </summary>
        protected Collection<DBox> _values;
        protected ReadOnlyCollection<DBox> _roValues;
        private double _Resolution;
        private int _precision;

        #endregion

        #region Private Methods
        protected void UpdateRange(DBox newItem)
        {
            // Widens the current range by one value without scanning _values; for example, range
            // 2..5 with a new value 7 becomes 2..7. _range must already hold a valid range.
            _range = new Range(Math.Min(newItem.Value, _range.Minimum), Math.Max(newItem.Value, _range.Maximum));
        }

        protected void UpdateRange()
        {
            // An empty collection gives 0..0, because Min and Max throw on an empty sequence.
            if (_values.Count == 0)
            {
                _range = new Range(0, 0);
                return;
            }

            _range = new Range(_values.Select(a => a.Value).Min(), _values.Select(a => a.Value).Max());
        }

        protected static PrecisionResolution GetPrecisionResolution(Unit baseUnit, VelleNix.Channels.Channel channel, Unit unit, double deviceReadingIntervalSeconds)
        {
            PrecisionResolution pResult;

            // First case: the target unit has the same type as the unit the channel shows, its
            // display unit for a thermocouple and its sensor unit otherwise, so the channel's own
            // resolution is converted from the sensor unit.
            if ((channel.HasThermocouple && channel.DisplayUnit.Type == unit.Type)
                || (!channel.HasThermocouple && (channel.SensorUnit.Type == unit.Type)))
            {
                pResult = new PrecisionResolution(ConvertResolution(channel.SensorUnit, channel, unit));
            }
            else if ((unit is EngineeringUnit) || (unit is DerivedUnit))
            {
                // Rate units scale over the device reading interval; other units convert over one
                // second.
                double seconds = unit is RateUnit ? deviceReadingIntervalSeconds : 1;

                int precision = (channel.Resolution * channel.SensorUnit.GetRelativeGain(unit, seconds)).GetPrecision();
                // The precision taken is the larger of the converted resolution's precision and
                // the precision of one sensor unit converted to the target unit.
                precision = Math.Max(precision, channel.SensorUnit.Convert(1, unit, seconds).GetPrecision());
                pResult = new PrecisionResolution(precision);
            }
            else if (channel.HasThermocouple && (channel.SensorUnit.Type == unit.Type) && (channel.SensorUnit.Base != unit.Base))
            {
                // Thermocouple channel shown in the sensor's unit type but a different base: the
                // resolution is one step of the sensor unit's rounding, 10^-RoundDigits (for
                // example 0.01 for 2 digits), scaled by the relative gain.
                pResult = new PrecisionResolution(Math.Pow(10, -channel.SensorUnit.RoundDigits) * channel.SensorUnit.GetRelativeGain(unit));
            }
            else if ((channel.SensorUnit.Type == UnitType.TemperatureDifference) && (unit.Type == UnitType.Temperature))
            {
                int resdigits = channel.Resolution.GetPrecision();
                // The resolution is one decade coarser than the channel's resolution digits; for
                // example 3 digits gives 10^-2 = 0.01, which is then scaled by the Celsius gain to
                // the target unit.
                double resolution = Math.Pow(10, -(resdigits - 1));
                double digits = resolution * TemperatureC.Instance.GetRelativeGain(unit, resolution);
                pResult = new PrecisionResolution(digits);
            }
            else
            {
                // Fallback: the target unit's RoundDigits is the precision, and the struct derives
                // the resolution 10^-RoundDigits from it.
                pResult = new PrecisionResolution(unit.RoundDigits);
            }

            return pResult;
        }

        protected static double ConvertResolution(Unit baseUnit, VelleNix.Channels.Channel channel, Unit unit, double readingIntervalSeconds = 1)
        {
            // No conversion when the target is the base unit, or when it is the display unit of a
            // thermocouple channel.
            if (unit == baseUnit || (channel.HasThermocouple && channel.DisplayUnit == unit))
                return channel.Resolution;

            // Thermocouple channels convert from their display unit and others convert from
            // baseUnit over the reading interval; Abs keeps the result positive if the gain is
            // negative.
            if (channel.HasThermocouple)
                return Math.Abs(channel.Resolution * channel.DisplayUnit.GetRelativeGain(unit));
            else
                return Math.Abs(channel.Resolution * baseUnit.GetRelativeGain(unit, readingIntervalSeconds));
        }

        /// <summary>
        /// Pairs a resolution with a number of decimal digits; each single-argument constructor
        /// derives the missing half, for example precision 2 gives resolution 0.01.
        /// </summary>
        protected struct PrecisionResolution
        {
            readonly double _resolution;
            readonly int _precision;

            internal PrecisionResolution(double resolution, int precision)
            {
                _resolution = resolution;
                _precision = precision;
            }

            internal PrecisionResolution(double resolution)
            {
                _resolution = resolution;
                _precision = resolution.GetPrecision();
            }

            internal PrecisionResolution(int precision)
            {
                _precision = precision;
                _resolution = Math.Pow(10, -precision);
            }
        }
        #endregion
    }
}
