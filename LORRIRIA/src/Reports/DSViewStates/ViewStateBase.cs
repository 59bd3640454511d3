using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using VelleNix.Channels;
using static VelleNix.Device;
using static VelleNix.Extensions;
using VelleNix.Units;
using MTCommon;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.Charts;
using MtSettings = LORRIRIA.Properties.Settings;
namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public abstract class ViewStateBase : ModificationAndNotifyPropertyBase, IDisposable, ISerializable, IHaveDatabaseKey
    {
        /// <summary>
        /// Notification for when the point(s) in the view state has been changed.
        /// </summary>
        public event EventHandler<ViewPointsChangedEventArgs> ViewPointsChanged;

        protected void OnViewPointsChanged(DBox pointAdded)
        {
            OnViewPointsChanged(new[] {pointAdded});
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
            // The handler is read once, so unsubscribing on another thread cannot null it between
            // the check and the call.
            var handler = ViewPointsChanged;
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// Gets the collection of DBoxes that are in this view state.
        /// </summary>
        public ReadOnlyCollection<DBox> Values
        {
            get
            {
                if (_values == null)
                {
                    PrepareValues();
                    _roValues = null; // Force new ReadOnlyCollection<DBox> to be created if PrepareValues changed _values collection.
                }
                // The read-only wrapper is cached over _values. Code that replaces _values must
                // also clear _roValues, or this returns the old list.
                if (_roValues == null)
                {
                    _roValues = new ReadOnlyCollection<DBox>(_values);
                }

                return _roValues;
            }
        }

        protected abstract void PrepareValues();
        public abstract IList<DateTime> Time { get; }
        public abstract IList<ReadingStatus> Status { get; }
        public abstract IList<AlarmTypes> Alarms { get; }
        protected Collection<DBox> _values;
        protected ReadOnlyCollection<DBox> _roValues;

        double _Resolution;
        /// <summary>
        /// Gets the value that should be shown to the user that describes how precise the values of this view state are.
        /// </summary>
        public double Resolution
        {
            get
            {
                // Runs PrepareValues first, so a resolution it sets is the one returned.
                if (_values == null)
                {
                    PrepareValues();
                }
                return _Resolution;
            }
            protected set { _Resolution = value; }
        }

        int _precision;
        /// <summary>
        /// Gets the number of digits to use after the decimal point when converting this view state to a string.
        /// </summary>
        public int Precision
        {
            get => _precision;
            // Out-of-range values are clamped to 0..15, breaking into the debugger when one is
            // attached. The format string is rebuilt even when the value is unchanged.
            protected set
            {
                if (value < 0)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    _precision = 0;
                }
                else if (value > 15)
                {
                    if(Debugger.IsAttached) Debugger.Break();
                    _precision = 15;
                }
                else
                {
                    _precision = value;
                }

                UpdateValueStringFormat(_precision);
            }
        }

        Unit viewBaseUnit;
        public Unit ViewBaseUnit
        {
            get { return viewBaseUnit; }
            protected set
            {
                if (viewBaseUnit != value)
                {
                    viewBaseUnit = value;
                    OnPropertyChanged(SerializationKeys.ViewBaseUnit);
                }
            }
        }

        protected Unit _currentUnit;
        /// <summary>
        /// Get or sets the Unit which the values should be displayed in.
        /// </summary>
        public Unit Unit
        {
            get { return _currentUnit; }
            set
            {
                // Null and the current unit are ignored. Validation is skipped only when no unit
                // is set yet.
                if (value == null || value == _currentUnit || (_currentUnit != null && !ValidateUnit(value)))
                {
                    return;
                }

                _currentUnit = value;

                // Values are converted only after they have been loaded. Before that,
                // PrepareValues is left to use the new unit.
                if (_values != null)
                {
                    OnUnitChanged();
                }

                OnPropertyChanged(SerializationKeys.Unit);
                Modified = true;
            }
        }

        protected abstract bool ValidateUnit(Unit newUnit);

        protected void UpdateRange(DBox newItem)
        {
            // This reads Range, not _range, so it runs PrepareValues if _values is null. It only
            // widens: a range of 2..5 with a new value of 7 becomes 2..7.
            _range = new Range(Math.Min(newItem.Value, Range.Minimum), Math.Max(newItem.Value, Range.Maximum));
        }

        protected abstract void OnUnitChanged();

        protected void UpdateRange()
        {
            // An empty series reports 0..0 instead of throwing from Min and Max on an empty
            // sequence. _values must not be null here.
            if (_values.Count == 0)
            {
                _range = new Range(0, 0);
            }
            else
            {
                _range = new Range(_values.Select(a => a.Value).Min(), _values.Select(a => a.Value).Max());
            }
        }

        protected Range _range;
        public Range Range
        {
            get
            {
                if (_values == null)
                {
                    PrepareValues();
                }

                return _range;
            }
        }
        string _title;
        /// <summary>
        /// Gets or sets the title of the view state.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(SerializationKeys.Title);
                    Modified = true;
                }
            }
        }

        bool _visible = true;
        /// <summary>
        /// Gets or sets whether to show this view state in the Viewer window or not.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged(SerializationKeys.Visible);
                    Modified = true;
                }
            }
        }

        bool _isSelected;
        /// <summary>
        /// Gets or sets whether to highlight this view state in the Viewer window or whether it's available to have its data changed. It will remain selected until toggled off.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(SerializationKeys.IsSelected);
                }
            }
        }
        
        int _selectedIndex;
        /// <summary>
        /// Gets or sets the index (within the list of views) which this view state should be shown in the Viewer window.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                // Any index change also selects the view. Neither selection property sets
                // Modified, unlike Title, Visible, Unit and HeaderMode.
                IsSelected = true;
                OnPropertyChanged(SerializationKeys.SelectedIndex);
            }
        }

        ViewStateHeaderMode _headerMode;
        /// <summary>
        /// Gets or sets the preferred way to display this view state's name/title when in the Viewer window.
        /// </summary>
        public ViewStateHeaderMode HeaderMode
        {
            get { return _headerMode; }
            set
            {
                if (_headerMode == value) return;
                _headerMode = value;
                OnPropertyChanged(SerializationKeys.HeaderMode);
                // ChannelHeaderText depends on HeaderMode, so bindings to it (a grid's column
                // headers) are refreshed too.
                OnPropertyChanged(nameof(ChannelHeaderText));

                Modified = true;
            }
        }

        string _valueStringFormat;

        /// <summary>
        /// Doubled braces escape the placeholder. Precision 0 gives "{0:0}", and precision 3 gives
        /// "{0:0.000}".
        /// </summary>
        public static string GetValueStringFormat(int precision)
        {
            return precision == 0
                ? "{0:0}"
                : string.Format("{{0:0.{0}}}", new string('0', precision));
        }

        protected void UpdateValueStringFormat(int precision)
        {
            ValueStringFormat = GetValueStringFormat(precision);
        }

        /// <summary>
        /// Gets the format string that should be used to represent a value from this view state as text to the user.
        /// </summary>
        public string ValueStringFormat
        {
            get => _valueStringFormat;
            protected set
            {
                if (_valueStringFormat != value)
                {
                    _valueStringFormat = value;
                    OnPropertyChanged(SerializationKeys.ValueStringFormat);
                }
            }
        }

        AnnotationDictionary _annotations;
        /// <summary>
        /// Gets or sets the annotations in this view state.
        /// </summary>
        public AnnotationDictionary Annotations
        {
            get => _annotations;
            protected set => _annotations = value;
        }

        /// <summary>
        /// Gets the text to use at the top of a chart for this view state.
        /// </summary>
        public abstract string ChannelHeaderText { get; }

        protected abstract void GetAnnotations();

        /// <inheritdoc />
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Called when this view state is being disposed.
        /// </summary>
        public virtual void OnDispose()
        {
        }

        long _databaseKey;
        /// <inheritdoc />
        public long DatabaseKey
        {
            get => _databaseKey;
            set => _databaseKey = value;
        }

        public ViewStateBase()
        {
            HeaderMode = (ViewStateHeaderMode) MtSettings.Default.DefaultViewHeaderText;
            // Set through the field so the Unit setter's validation, notification and Modified are
            // bypassed.
            ViewBaseUnit = _currentUnit = None.Instance;
            // -1 means no slot. It is set through the field so IsSelected is not forced to true.
            _selectedIndex = -1;
            Title = string.Empty;
            Annotations = new AnnotationDictionary();
        }

        protected ViewStateBase(SerializationInfo info, StreamingContext ctxt) : this()
        {
            // Annotations are written only for File contexts. On read they are likewise read only
            // for File contexts, and each one is keyed by its own Index.
            if (ctxt.State == StreamingContextStates.File)
            {
#pragma warning disable 618
                var annotations = (VSAnnotation[]) info.GetValue(SerializationKeys.Annotations, typeof(VSAnnotation[]));
                Annotations = new AnnotationDictionary();
#pragma warning restore 618
                foreach (var annotation in annotations)
                {
                    Annotations.Add(annotation.Index, annotation);
                }
            }
            Title = info.GetString(SerializationKeys.Title);
            Visible = info.GetBoolean(SerializationKeys.Visible);
            IsSelected = info.GetBoolean(SerializationKeys.IsSelected);
            // SelectedIndex is restored after IsSelected, and its setter forces IsSelected to true
            // whenever the stored index differs from -1. So the restored IsSelected flag holds
            // only when the index is -1.
            SelectedIndex = info.GetInt32(SerializationKeys.SelectedIndex);
            HeaderMode = (ViewStateHeaderMode) info.GetValue(SerializationKeys.HeaderMode, typeof(ViewStateHeaderMode));
            // Unit is restored last through its setter. A null unit is ignored, and since
            // _currentUnit already holds None.Instance, ValidateUnit runs and a rejected unit
            // leaves None in place.
            Unit = (Unit) info.GetValue(SerializationKeys.Unit, typeof(Unit));
            // This must stay last, because the setters above can set Modified to true.
            Modified = false;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (context.State == StreamingContextStates.File)
            {
                info.AddValue(SerializationKeys.Annotations, Annotations.Values.ToArray());
            }
            info.AddValue(SerializationKeys.Title, Title);
            info.AddValue(SerializationKeys.Unit, Unit);
            info.AddValue(SerializationKeys.Visible, Visible);
            info.AddValue(SerializationKeys.IsSelected, IsSelected);
            info.AddValue(SerializationKeys.SelectedIndex, SelectedIndex);
            info.AddValue(SerializationKeys.HeaderMode, HeaderMode);
            // Saving counts as clean, so Modified is cleared after writing.
            Modified = false;
        }

        protected struct PrecisionResolution
        {
            readonly double _r;
            readonly int _p;

            internal PrecisionResolution(double resolution, int precision)
            {
                _r = resolution;
                _p = precision;
            }

            internal PrecisionResolution(double resolution)
            {
                _r = resolution;
                _p = resolution.GetPrecision();
            }

            internal PrecisionResolution(int precision)
            {
                _p = precision;
                // Example: precision 3 gives a resolution of 0.001.
                _r = Math.Pow(10, -precision);
            }

            internal double Resolution => _r;

            internal int Precision => _p;

            /// <summary>
            /// The resolution, the step readings are rounded to.
            /// </summary>
            internal double AsDouble() => _r;
        }

        protected static PrecisionResolution GetPrecisionResolution(Unit baseUnit, Channel channel, Unit unit, double deviceReadingIntervalSeconds)
        {
            PrecisionResolution resolution;

            // && binds tighter than ||. With a thermocouple the display unit's type must match;
            // without one, the sensor unit's type must match. A match converts the channel
            // resolution directly.
            if (channel.HasThermocouple && channel.DisplayUnit.Type == unit.Type || !channel.HasThermocouple && channel.SensorUnit.Type == unit.Type)
            {
                resolution = new PrecisionResolution(ConvertResolution(channel.SensorUnit, channel, unit));
            }
            else if (unit is EngineeringUnit || unit is DerivedUnit)
            {
                // Only rate units depend on the device reading interval. Other units are converted
                // as if over one second.
                var readingIntervalSeconds = unit is RateUnit ? deviceReadingIntervalSeconds : 1;

                // Takes whichever needs more digits: the converted channel resolution, or one
                // sensor unit converted into the target unit.
                var precision = (channel.Resolution * channel.SensorUnit.GetRelativeGain(unit, readingIntervalSeconds)).GetPrecision();
                precision = Math.Max(
                          precision,
                          channel.SensorUnit.Convert(1, unit, readingIntervalSeconds).GetPrecision());

                resolution = new PrecisionResolution(precision);
            }
            else if (channel.HasThermocouple && channel.SensorUnit.Type == unit.Type && channel.SensorUnit.Base != unit.Base)
            {
                // Example: RoundDigits 2 gives 0.01, scaled by the gain between the two
                // temperature bases.
                resolution = new PrecisionResolution(Math.Pow(10, -channel.SensorUnit.RoundDigits) * channel.SensorUnit.GetRelativeGain(unit));
            }
            else if (channel.SensorUnit.Type == UnitType.Temperature && unit.Type == UnitType.RelativeHumidity)
            {
                // The humidity resolution starts one digit coarser than the channel's. If
                // GetPrecision gives 2, tempRes is 10^-1 = 0.1.
                var tempRes = Math.Pow(10, -(channel.Resolution.GetPrecision() - 1));
                var humRes = tempRes * TemperatureC.Instance.GetRelativeGain(unit, tempRes);

                resolution = new PrecisionResolution(humRes);
            }
            else
            {
                // Fallback uses the target unit's own rounding. Example: RoundDigits 2 gives 0.01.
                resolution = new PrecisionResolution(unit.RoundDigits);
            }

            return resolution;
        }

        protected static double ConvertResolution(Unit baseUnit, Channel channel, Unit unit, double readingIntervalSeconds = 1.0)
        {
            if (unit == baseUnit || channel.HasThermocouple && channel.DisplayUnit == unit)
                return channel.Resolution;

            // With a thermocouple the channel resolution is in display units, so the gain is taken
            // from DisplayUnit rather than baseUnit. Abs keeps a negative gain from producing a
            // negative resolution.
            return channel.HasThermocouple ? 
                Math.Abs(channel.Resolution * channel.DisplayUnit.GetRelativeGain(unit)) : 
                Math.Abs(channel.Resolution * baseUnit.GetRelativeGain(unit, readingIntervalSeconds));
        }
    }
}
