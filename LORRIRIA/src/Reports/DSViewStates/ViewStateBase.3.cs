/*
 * Holds the shared state of a report view: its lazily built list of boxed values with their range
 * and resolution, display unit, title, visibility, selection, header mode and annotations. Derived
 * classes supply the data through PrepareValues, which Values, Resolution and Range call whenever
 * _values is still null. They also handle unit switches through ValidateUnit and OnUnitChanged.
 * Most setters raise a property change only when the value really differs, and several also mark
 * the state Modified. Serialization writes and restores these properties, adds annotations only in
 * the File context, and clears Modified in both directions. Static helpers derive a display
 * precision and resolution for a channel shown in a given unit.
 */
using VelleNix;
using VelleNix.Channels;
using VelleNix.Device;
using VelleNix.Units;
using MTCommon;
using LORRIRIA.Cloud;
using LORRIRIA.MT3;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.Channels;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Utilities;
using LORRIRIA.Reports.ViewStates;
using LORRIRIA.Reports.Views;
using LORRIRIA.Reports.Views.Tabular;
using LORRIRIA.Reports.Views.Tabular.PDF;
using LORRIRIA.Reports.Views.Tabular.PDF.Headers;
using SQLite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Derived view states supply the time, status and alarm lists, the header text and the value
    /// preparation; this base keeps the common properties and the serialization of them.
    /// </summary>
    [Serializable]
    public abstract class ViewStateBase : ModificationAndNotifyPropertyBase, IDisposable, System.Runtime.Serialization.ISerializable, VelleNix.IHaveDatabaseKey
    {
        #region Events

        public event EventHandler<ViewPointsChangedEventArgs> ViewPointsChanged;
        /// <summary>
        /// A single added point is wrapped in a one-element array so every overload ends in the
        /// same invoke below.
        /// </summary>
        protected void OnViewPointsChanged(DBox pointAdded) => OnViewPointsChanged(new[] { pointAdded });
        protected void OnViewPointsChanged(IList<DBox> pointsAdded) => OnViewPointsChanged(new ViewPointsChangedEventArgs(pointsAdded));
        protected void OnViewPointsChanged() => OnViewPointsChanged(new ViewPointsChangedEventArgs());
        protected void OnViewPointsChanged(ViewPointsChangedEventArgs args) => ViewPointsChanged?.Invoke(this, args);

        #endregion // Events

        protected Collection<DBox> _values;
        protected ReadOnlyCollection<DBox> _roValues;
        public ReadOnlyCollection<DBox> Values
        {
            get
            {
                // The first read builds the values. The cached read-only wrapper is dropped so it
                // can never wrap an earlier list.
                if (_values == null)
                {
                    PrepareValues();
                    _roValues = null;
                }

                // ReadOnlyCollection is a wrapper over _values, not a copy, so points added to
                // _values later show through the same wrapper.
                if (_roValues == null)
                    _roValues = new ReadOnlyCollection<DBox>(_values);

                return _roValues;
            }
        }

        public abstract IList<DateTime> Time { get; }

        public abstract IList<ReadingStatus> Status { get; }

        public abstract IList<AlarmTypes> Alarms { get; }

        private double _Resolution;
        public double Resolution
        {
            get
            {
                // The resolution is set while values are prepared, so reading it first forces that
                // preparation.
                if (_values == null)
                    PrepareValues();

                return _Resolution;
            }
            protected set => _Resolution = value;
        }

        private int _precision;
        public int Precision
        {
            get => _precision;
            protected set
            {
                // Precision is clamped to the range 0 to 15, and an attached debugger stops on an
                // out-of-range request. For example, 20 is stored as 15 and -1 as 0.
                if (value < 0)
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    _precision = 0;
                }
                else if (value > 15)
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    _precision = 15;
                }
                else
                {
                    _precision = value;
                }

                // The format string is rebuilt on every set, even when the clamped precision did
                // not change.
                UpdateValueStringFormat(_precision);
            }
        }

        protected void UpdateValueStringFormat(int precision) => ValueStringFormat = GetValueStringFormat(precision);

        private Unit viewBaseUnit;
        public Unit ViewBaseUnit
        {
            get => viewBaseUnit;
            protected set
            {
                if (viewBaseUnit != value)
                {
                    viewBaseUnit = value;
                    OnPropertyChanged(nameof(ViewBaseUnit));
                }
            }
        }

        protected Unit _currentUnit;

        public Unit Unit
        {
            get => _currentUnit;
            set
            {
                // A null or identical unit is ignored. ValidateUnit is consulted only when a unit
                // is already present, so the first assignment onto a null unit is taken as is.
                if (value != null &&
                    value != _currentUnit &&
                    (_currentUnit == null || ValidateUnit(value)))
                {
                    _currentUnit = value;

                    // OnUnitChanged runs only once _values exists; before that there are no
                    // prepared values for it to work on.
                    if (_values != null)
                        OnUnitChanged();

                    OnPropertyChanged(nameof(Unit));
                    Modified = true;
                }
            }
        }

        protected abstract bool ValidateUnit(Unit newUnit);

        protected abstract void OnUnitChanged();

        protected MTCommon.Range _range;
        public MTCommon.Range Range
        {
            get
            {
                // Like Resolution, the range is filled during PrepareValues, so it is prepared on
                // first read.
                if (_values == null)
                    PrepareValues();

                return _range;
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                    Modified = true;
                }
            }
        }

        private bool _visible = true;
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged(nameof(Visible));
                    Modified = true;
                }
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                    return;

                // Any change of the selected index also marks the view as selected.
                _selectedIndex = value;
                IsSelected = true;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        private ViewStateHeaderMode _headerMode;
        public ViewStateHeaderMode HeaderMode
        {
            get => _headerMode;
            set
            {
                if (_headerMode == value)
                    return;
                _headerMode = value;
                OnPropertyChanged(nameof(HeaderMode));
                // The header text depends on the mode, so its binding is told to refresh as well.
                OnPropertyChanged(nameof(ChannelHeaderText));
                Modified = true;
            }
        }

        public abstract string ChannelHeaderText { get; }

        public static string GetValueStringFormat(int precision)
            => (precision != 0) ? string.Format("{{0:0.{0}}}", new string('0', precision)) : "{0:0}";

        private string _valueStringFormat;
        public string ValueStringFormat
        {
            get => _valueStringFormat;
            protected set
            {
                if (_valueStringFormat != value)
                {
                    _valueStringFormat = value;

                    OnPropertyChanged(nameof(ValueStringFormat));
                }
            }
        }

        private AnnotationDictionary _annotations;
        public AnnotationDictionary Annotations
        {
            get => _annotations;
            protected set => _annotations = value;
        }

        protected struct PrecisionResolution
        {
            private readonly double _resolution;
            private readonly int _precision;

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
                // Precision gives the resolution as a power of ten, so precision 2 yields 10^-2 =
                // 0.01.
                _resolution = Math.Pow(10, -precision);
            }
        }

        /// <summary>
        /// Each branch below picks one way to size the precision for the target unit. The first
        /// branch that matches wins.
        /// </summary>
        protected static PrecisionResolution GetPrecisionResolution(Unit baseUnit, Channel channel, Unit unit, double deviceReadingIntervalSeconds)
        {
            PrecisionResolution precisionResolution;
            // The target unit has the same type as the unit the channel reads in (the display unit
            // for a thermocouple, the sensor unit otherwise). In that case the channel's
            // resolution is simply converted.
            if ((channel.HasThermocouple && channel.DisplayUnit.Type == unit.Type) ||
                (!channel.HasThermocouple && channel.SensorUnit.Type == unit.Type))
            {

                precisionResolution = new PrecisionResolution(ConvertResolution(channel.SensorUnit, channel, unit));
            }
            else if (unit is EngineeringUnit ||
                     unit is DerivedUnit)
            {
                // Rate units are converted over the device's reading interval; other units use a
                // conversion value of 1.
                double convertValue = (unit is RateUnit) ? deviceReadingIntervalSeconds : 1;
                int precision = (channel.Resolution * channel.SensorUnit.GetRelativeGain(unit, convertValue)).GetPrecision();
                // Whichever needs more digits wins: the scaled resolution, or the value one sensor
                // unit converts to.
                precision = Math.Max(precision, channel.SensorUnit.Convert(1, unit, convertValue).GetPrecision());

                precisionResolution = new PrecisionResolution(precision);
            }
            else if (channel.HasThermocouple &&
                     channel.SensorUnit.Type == unit.Type &&
                     channel.SensorUnit.Base != unit.Base)
            {
                // A thermocouple shown in another base of the same type uses the sensor unit's
                // rounding step scaled by the gain to the target.
                precisionResolution = new PrecisionResolution(Math.Pow(10, -channel.SensorUnit.RoundDigits) * channel.SensorUnit.GetRelativeGain(unit));
            }
            else if (channel.SensorUnit.Type == UnitType.Temperature && unit.Type == UnitType.Humidity)
            {
                // This starts one decimal coarser than the channel resolution. If GetPrecision of
                // the resolution gives 2, start is 10^-1 = 0.1, which is then scaled by the
                // Celsius-to-humidity gain at that point.
                var start = Math.Pow(10, -(channel.Resolution.GetPrecision() - 1));
                var resolution = start * ((Unit)TemperatureC.Instance).GetRelativeGain(unit, start);

                precisionResolution = new PrecisionResolution(resolution);
            }
            else
            {
                precisionResolution = new PrecisionResolution(unit.RoundDigits);
            }

            return precisionResolution;
        }

        protected static double ConvertResolution(Unit baseUnit, Channel channel, Unit unit, double readingIntervalSeconds = 1)
        {
            // With no unit change, or a thermocouple already shown in this unit, the channel
            // resolution is used unchanged.
            if (unit == baseUnit || (channel.HasThermocouple && (channel.DisplayUnit == unit)))
                return channel.Resolution;
            else
            {
                // A thermocouple scales from its display unit; other channels scale from the given
                // base unit over the reading interval. Math.Abs keeps the step positive when a
                // gain is negative.
                if (channel.HasThermocouple)
                    return Math.Abs(channel.Resolution * channel.DisplayUnit.GetRelativeGain(unit));
                else
                    return Math.Abs(channel.Resolution * baseUnit.GetRelativeGain(unit, readingIntervalSeconds));
            }
        }

        public void Dispose()
        {
            // Subclasses release their resources by overriding OnDispose; by default the base does
            // nothing.
            OnDispose();
        }

        public virtual void OnDispose()
        {

        }

        #region VelleNix.IHaveDatabaseKey Members

        private long _Id;
        public long DatabaseKey
        {
            get => _Id;
            set => _Id = value;
        }

        #endregion

        public ViewStateBase()
        {
            HeaderMode = (ViewStateHeaderMode)Properties.Settings.Default.DefaultViewHeaderText;
            // The current unit is set on the field directly, so this never reaches ValidateUnit or
            // OnUnitChanged.
            ViewBaseUnit = _currentUnit = VelleNix.Units.None.Instance;
            // -1 marks that no point is selected.
            _selectedIndex = -1;
            Title = String.Empty;

            Annotations = new AnnotationDictionary();
        }

        /// <summary>
        /// This chains to the default constructor first, so defaults such as the None unit and an
        /// empty annotation set are in place before the saved values overwrite them.
        /// </summary>
        protected ViewStateBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : this()
        {
            // Annotations are read only in the File context. GetObjectData writes them
            // only for the File context.
            if (ctxt.State == System.Runtime.Serialization.StreamingContextStates.File)
            {
                //Restore the annotations into this instance.
                VSAnnotation[] annotationsArray = (VSAnnotation[])info.GetValue("Annotations", typeof(VSAnnotation[]));
                Annotations = new AnnotationDictionary();
                foreach (VSAnnotation a in annotationsArray)
                    Annotations.Add(a.Index, a);
            }
            Title = info.GetString(nameof(Title));
            Visible = info.GetBoolean(nameof(Visible));
            IsSelected = info.GetBoolean(nameof(IsSelected));
            // Restored after IsSelected, and the SelectedIndex setter sets IsSelected to true
            // whenever the index differs from -1.
            SelectedIndex = info.GetInt32(nameof(SelectedIndex));
            HeaderMode = (ViewStateHeaderMode)info.GetValue(nameof(HeaderMode), typeof(ViewStateHeaderMode));
            // Goes through the Unit setter. Since the current unit is already None, ValidateUnit
            // decides whether the saved unit is accepted. OnUnitChanged does not run, because
            // _values is still null.
            Unit = (VelleNix.Units.Unit)info.GetValue(nameof(Unit), typeof(VelleNix.Units.Unit));

            // The setters above mark the state Modified; a freshly loaded state starts unmodified.
            Modified = false;
        }
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            //The file serialization context means we are saving it to a file, which requires more data.
            if (context.State == System.Runtime.Serialization.StreamingContextStates.File)
            {
                //Save the annotations.
                info.AddValue("Annotations", Annotations.Values.ToArray());
            }

            info.AddValue(nameof(Title), Title);
            info.AddValue(nameof(Unit), Unit);
            info.AddValue(nameof(Visible), Visible);
            info.AddValue(nameof(IsSelected), IsSelected);
            info.AddValue(nameof(SelectedIndex), SelectedIndex);
            info.AddValue(nameof(HeaderMode), HeaderMode);

            // A saved state counts as unmodified.
            Modified = false;
        }

        /// <summary>
        /// This widens the range by one new point. For example, a range of [2, 5] with a new value
        /// of 7 becomes [2, 7]. Reading Range prepares the values first if needed.
        /// </summary>
        protected void UpdateRange(DBox newItem) => _range = new MTCommon.Range(Math.Min(newItem.Value, Range.Minimum), Math.Max(newItem.Value, Range.Maximum));

        protected void UpdateRange()
        {
            // An empty list gets the range [0, 0], because Min and Max would throw on no elements.
            if (_values.Count == 0)
                _range = new MTCommon.Range(0, 0);
            else
                _range = new MTCommon.Range(_values.Select(x => x.Value).Min(),
                                            _values.Select(x => x.Value).Max());
        }

        /// <summary>
        /// This must fill _values, along with _range and the resolution. It is called lazily by
        /// Values, Resolution and Range whenever _values is null.
        /// </summary>
        protected abstract void PrepareValues();

        protected abstract void GetAnnotations();
    }
}
