/*
 * Draws a vertical marker line and keeps it in step with a TimeMarker. The line's position value
 * is the time as UTC ticks. Values coming back from the chart are turned into local times and
 * rounded to a step of 10 to the power of minus _secondsPrecision seconds. Every set of Time also
 * rounds down to that step and pushes the result to the marker. marker_PropertyChanged copies
 * marker changes into line properties. Label text and placement are rebuilt when Time, DisplayTime
 * or Format changes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelleNix;

namespace LORRIRIA.Reports.Graph
{
    public class TimeMarkerLine : GraphLine
    {
        #region Enums

        /// <summary>
        /// Selects Ceiling, Floor or Round in RoundToSecondsPrecision.
        /// </summary>
        private enum RoundingMethod
        {
            Up,

            Down,

            Midpoint
        }

        #endregion Enums

        #region Fields

        private readonly TimeMarker _marker;

        private bool _displayTime;

        /// <summary>
        /// Count of decimal places of seconds kept; at its initial 0 the rounding step is one whole
        /// second.
        /// </summary>
        private double _secondsPrecision;

        /// <summary>
        /// Starts unrounded and is not written to the marker until Time is first set.
        /// </summary>
        private DateTime _time = DateTime.Now;

        private bool _allowDragging = true;

        private string _format = Helpers.GetDateTimeFormat();
        
        #endregion Fields

        #region Constructor
        
        public TimeMarkerLine(TimeMarker marker)
        {
            _marker = marker;
        }

        #endregion Constructor
        
        #region Properties

        protected override bool CanDrag
        {
            get { return true; }
        }

        protected override string DefaultDisplayLabel
        {
            get { return string.Empty; }
        }

        protected override Orientation Orientation
        {
            get { return Orientation.Vertical; }
        }

        public TimeMarker Marker
        {
            get
            {
                return _marker;
            }
        }

        public override string Name
        {
            get
            {
                return LORRIRIA.Properties.LineManagementRes.TimeMarkerName;
            }
        }

        public override string Description
        {
            get
            {
                return LORRIRIA.Properties.LineManagementRes.TimeMarkerDesc;
            }
        }

        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                DateTime roundedValue = RoundToSecondsPrecision(value, RoundingMethod.Down);

                // Comparing in UTC makes equal instants with different DateTimeKind count as
                // equal. If the marker's Time comes back through marker_PropertyChanged, it
                // already matches and the setter returns, ending the round trip.
                if (_time.ToUniversalTime().Equals(roundedValue.ToUniversalTime()))
                    return;

                _time = roundedValue;
                _marker.Time = _time;
                OnPropertyChanged("Time");

                UpdateLabelText();
                UpdateLinePlacement();
                UpdateLabelPlacement();
            }
        }

        public bool DisplayTime
        {
            get
            {
                return _displayTime;
            }
            set
            {
                if (_displayTime == value)
                    return;

                _displayTime = value;
                OnPropertyChanged("DisplayTime");

                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        public bool AllowDragging
        {
            get
            {
                return _allowDragging;
            }
            set
            {
                if (_allowDragging == value)
                    return;

                _allowDragging = value;

                // Line can be null before the line visual exists; then only the field changes.
                if (Line != null)
                    Line.CanDrag = _allowDragging;

                OnPropertyChanged("AllowDragging");
            }
        }

        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                if (_format.Equals(value))
                    return;

                _format = value;
                OnPropertyChanged("Format");

                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        #endregion Properties

        #region Methods

        protected override string GetFullLabel()
        {
            if (!DisplayTime)
                return DisplayLabel;

            // Trim drops the leading space when DisplayLabel is empty, so an empty label gives
            // just the formatted time.
            return string.Format("{0} {1}", DisplayLabel, Time.ToString(Format)).Trim();
        }

        protected override double GetNormalizedValue()
        {
            // The chart places the line at this value, and ProcessLineValue turns such a value
            // back into a time.
            return _time.ToUniversalTime().Ticks;
        }

        private void RecalculatePrecision()
        {
            if (Report != null && Report.Children.Datasets.Any())
            {
                // The smallest ReadingRate.Seconds among the datasets decides the step. With no
                // report or no datasets, the previous precision stays.
                double secondPrecision = Report.Children.Datasets.Min(a => a.ReadingRate.Seconds);

                _secondsPrecision = MTReport.GetNumberofSigDigits(secondPrecision);
            }
        }

        protected override void ProcessLineValue(double value)
        {
            // The ticks have no kind, which ToLocalTime treats as UTC, matching
            // GetNormalizedValue. The Time setter's Floor then leaves this already-rounded value
            // unchanged.
            DateTime time = new DateTime(Convert.ToInt64(value)).ToLocalTime();
            time = RoundToSecondsPrecision(time, RoundingMethod.Midpoint);
            Time = time;
        }

        private DateTime RoundToSecondsPrecision(DateTime time, RoundingMethod roundingMethod)
        {
            // Step in ticks: with _secondsPrecision 2 it is 0.01 × 10,000,000 = 100,000 ticks (10
            // ms). A time of 1,260,000 ticks gives 12.6, which Floor makes 12 (1,200,000 ticks),
            // Ceiling 13 and Round 13 (1,300,000 ticks).
            decimal precision = (decimal)Math.Pow(10, -_secondsPrecision) * TimeSpan.TicksPerSecond;
            decimal normalized = time.ToUniversalTime().Ticks / precision;

            decimal roundedTime = 0;

            switch (roundingMethod)
            {
                case RoundingMethod.Up:
                    roundedTime = Math.Ceiling(normalized);
                    break;
                case RoundingMethod.Down:
                    roundedTime = Math.Floor(normalized);
                    break;
                case RoundingMethod.Midpoint:
                    // Math.Round on a decimal sends halves to the even neighbour, so 12.5 becomes
                    // 12 and 13.5 becomes 14.
                    roundedTime = Math.Round(normalized);
                    break;
            }

            // Rounding works on UTC ticks, and the result is returned as local time.
            return new DateTime(Convert.ToInt64(roundedTime * precision), DateTimeKind.Utc).ToLocalTime();
        }
        
        public override void Refresh()
        {
            // Needs Report to be set. The format is refreshed before the base refresh runs.
            Format = Report.Children.DateFormat;

            base.Refresh();
        }

        #endregion Methods
        
        #region Event Handlers

        private void Chart_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateLabelPlacement();
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Precision and date format are re-read from the report whenever this collection
            // changes.
            RecalculatePrecision();
            Format = Report.Children.DateFormat;
        }

        private void marker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each named marker property is copied to the matching line property; any other name
            // is ignored.
            switch (e.PropertyName)
            {
                case "Label":
                    DisplayLabel = _marker.Label;
                    break;

                case "LabelPosition":
                    LabelPosition = _marker.LabelPosition;
                    break;

                case "AllowDragging":
                    AllowDragging = _marker.AllowDragging;
                    break;

                case "DisplayLabel":
                    IsLabelUserVisible = _marker.DisplayLabel;
                    break;

                case "DisplayTime":
                    DisplayTime = _marker.DisplayTime;
                    break;
                case "Thickness":
                    Thickness = _marker.Thickness;
                    break;
                case "Brush":
                    LineBrush = _marker.Brush;
                    break;

                case "IsVisible":
                    IsUserVisible = _marker.IsVisible;
                    break;

                case "Time":
                    Time = _marker.Time;
                    break;
            }
        }
        
        #endregion Event Handlers
    }
}
