/*
 * Draws a draggable vertical line at a point in time on a report graph and keeps it in step with a
 * TimeMarker. Marker property changes are copied onto the line by name, and the Time setter writes
 * the result back to the marker. Every time is snapped to a grid of 10^-n seconds, with n derived
 * from the datasets' reading rates. Times set directly are floored, while dragged positions arrive
 * as UTC ticks and are rounded to the nearest step. The label can add the time in the report's
 * date format.
 */
using VelleNix;
using ObdaLio.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
    public class TimeMarkerLine : GraphLine
    {
        #region Fields

        private readonly TimeMarker _marker;
        private bool _displayTime = false;
        /// <summary>
        /// Number of decimal places of a second used as the rounding step. It stays 0, a one-second
        /// step, until RecalculatePrecision sets it from datasets.
        /// </summary>
        private double _secondsPrecision;
        private DateTime _time = DateTime.Now;
        private bool _allowDragging = true;
        private string _format = Helpers.GetDateTimeFormat();

        private enum RoundingMethod
        {
            Up, Down, Midpoint
        }

        #endregion

        #region Constructors

        public TimeMarkerLine(TimeMarker marker)
        {
            _marker = marker;
        }

        #endregion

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
            get { return _marker; }
        }
        /// <summary>
        /// Gets Name of the type.
        /// </summary>
        public override string Name
        {
            get { return LORRIRIA.Properties.LineManagementRes.TimeMarkerName; }
        }

        /// <summary>
        /// Gets Description of the type.
        /// </summary>
        public override string Description
        {
            get { return LORRIRIA.Properties.LineManagementRes.TimeMarkerDesc; }
        }

        public DateTime Time
        {
            get { return _time; }
            set
            {
                // The incoming value is floored to the precision step and compared in UTC, so
                // values that differ only below the step or only in DateTimeKind cause no update.
                // If the marker raises Time again when written, this check ends the exchange.
                var newtime = RoundToSecondsPrecision(value, RoundingMethod.Down);
                if (_time.ToUniversalTime().Equals(newtime.ToUniversalTime())) return;
                _time = newtime;
                _marker.Time = _time;
                OnPropertyChanged("Time");
                UpdateLabelText();
                UpdateLinePlacement();
                UpdateLabelPlacement();
            }
        }

        public bool DisplayTime
        {
            get { return _displayTime; }
            set
            {
                if (_displayTime == value) return;
                _displayTime = value;
                OnPropertyChanged("DisplayTime");
                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        public bool AllowDragging
        {
            get { return _allowDragging; }
            set
            {
                if (_allowDragging == value) return;
                _allowDragging = value;
                // Line may not exist yet; the value is still stored and the property is still
                // raised.
                if (Line != null)
                    Line.CanDrag = _allowDragging;
                OnPropertyChanged("AllowDragging");
            }
        }

        public string Format
        {
            get { return _format; }
            set
            {
                if (_format.Equals(value)) return;
                _format = value;
                OnPropertyChanged("Format");
                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }
        #endregion

        #region Overrides of GraphLine

        protected override string GetFullLabel()
        {
            // The time goes on a second line. Trim drops the leading line break when DisplayLabel
            // is empty, so "" with 12:00 gives "12:00".
            return DisplayTime ? string.Format("{0}\r\n{1}", DisplayLabel, Time.ToString(Format)).Trim() : DisplayLabel;
        }

        // time in ticks representing the time/value
        protected override double GetNormalizedValue()
        {
            // The line is placed by UTC ticks; ProcessLineValue reads values back on the same
            // scale.
            return _time.ToUniversalTime().Ticks;
        }

        private void RecalculatePrecision()
        {
            if (Report != null && Report.Children.Datasets.Any())
            {
                // The smallest ReadingRate.Seconds among all datasets decides the step. With no
                // report or no datasets, the previous precision is kept.
                double smallestReadingRateInSeconds = Report.Children.Datasets.Min(a => a.ReadingRate.Seconds);
                _secondsPrecision = MTReport.GetNumberofSigDigits(smallestReadingRateInSeconds);
            }
        }

        protected override void ProcessLineValue(double value)
        {
            // The dragged value is UTC ticks and is turned into local time. It is then rounded to
            // the nearest step, so the floor in the Time setter has nothing more to remove.
            var newtime = new DateTime(Convert.ToInt64(value)).ToLocalTime();
            newtime = RoundToSecondsPrecision(newtime, RoundingMethod.Midpoint);
            Time = newtime;
        }

        private DateTime RoundToSecondsPrecision(DateTime time, RoundingMethod roundingMethod)
        {
            // With _secondsPrecision 1, the step is 0.1 × 10,000,000 = 1,000,000 ticks. Ticks of
            // 12,345,678 give 12.345678 steps: Down gives 12,000,000, Up gives 13,000,000 and
            // Midpoint gives 12,000,000.
            decimal precision = (decimal)Math.Pow(10, -_secondsPrecision) * TimeSpan.TicksPerSecond; //convert second decimal precision to ticks
            decimal ticksToPrecision = time.ToUniversalTime().Ticks / precision; //what is the tick to the current precision
            decimal roundCount; //this is what ticksToPrecision will be rounded to

            switch (roundingMethod)
            {
                case RoundingMethod.Up:
                    roundCount = Math.Ceiling(ticksToPrecision);
                    break;

                case RoundingMethod.Down:
                    roundCount = Math.Floor(ticksToPrecision);
                    break;

                default:
                    roundCount = Math.Round(ticksToPrecision);
                    break;
            }
            // The result is rebuilt as UTC from the rounded step count and returned as local time,
            // the form the Time property holds.
            return new DateTime(Convert.ToInt64(roundCount * precision), DateTimeKind.Utc).ToLocalTime();
        }

        public override void Refresh()
        {
            // Format is taken from the report before the base refresh, so the refreshed label
            // shows the report's current date format.
            Format = Report.Children.DateFormat;
            base.Refresh();
        }

        #endregion

        #region Event Handlers

        private void Chart_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateLabelPlacement();
        }

        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A change to the report's children can change the slowest or fastest reading rate.
            // Both the precision and the date format are refreshed here.
            RecalculatePrecision();
            Format = Report.Children.DateFormat;
        }

        private void marker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the property names listed here are copied from the marker; any other name is
            // ignored.
            switch (e.PropertyName)
            {
                //data
                case "Time":
                    Time = _marker.Time;
                    break;

                //style
                case "Thickness":
                    Thickness = _marker.Thickness;
                    break;

                case "Brush":
                    LineBrush = _marker.Brush;
                    break;
                case "AllowDragging":
                    AllowDragging = _marker.AllowDragging;
                    break;

                //label
                case "DisplayLabel":
                    IsLabelUserVisible = _marker.DisplayLabel;
                    break;

                case "DisplayTime":
                    DisplayTime = _marker.DisplayTime;
                    break;

                case "Label":
                    DisplayLabel = _marker.Label;
                    break;

                case "LabelPosition":
                    LabelPosition = _marker.LabelPosition;
                    break;

                //visible
                case "IsVisible":
                    IsUserVisible = _marker.IsVisible;
                    break;
            }
        }
        #endregion
    }
}
