/*
 * Draws a vertical marker line at a time and keeps it in step with a TimeMarker in both
 * directions. Attaching to a report copies the marker's settings, works out a seconds precision
 * from the datasets' reading rates and subscribes to marker and dataset changes. Detaching
 * unsubscribes. The Time setter rounds down to that precision and writes back to the marker.
 * Dragging reaches ProcessLineValue as UTC ticks and is rounded to the nearest step first.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
    public class TimeMarkerLine : GraphLine
    {
        /// <summary>
        /// Midpoint is handled by the default branch of RoundToSecondsPrecision.
        /// </summary>
        private enum RoundingMethod
        {
            Up,
            Down,
            Midpoint
        }

        private readonly TimeMarker _marker;

        private DateTime _time = DateTime.Now;
        private bool _displayTime;
        private bool _allowDragging = true;
        private string _format = Helpers.GetDateTimeFormat();
        /// <summary>
        /// This is the power of ten used as the rounding step. Until datasets are seen it stays 0,
        /// which gives a step of 10^0 = 1 second.
        /// </summary>
        private double _secondsPrecision;

        public TimeMarkerLine(TimeMarker marker)
        {
            _marker = marker;
        }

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

        public override string Name
        {
            get { return LineManagementRes.TimeMarkerName; }
        }

        public override string Description
        {
            get { return LineManagementRes.TimeMarkerDesc; }
        }

        public DateTime Time
        {
            get
            {
                return _time;
            }

            set
            {
                // The comparison is made in UTC, so Local and UTC values of the same instant count
                // as equal. A value rounding to the current step changes nothing.
                DateTime newTime = RoundToSecondsPrecision(value, RoundingMethod.Down);

                if(_time.ToUniversalTime().Equals(newTime.ToUniversalTime()))
                {
                    return;
                }

                // _time is set before the marker. If the marker echoes "Time" back through
                // marker_PropertyChanged, the repeat assignment then meets the equality check and
                // stops.
                _time = newTime;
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
                if(_displayTime == value)
                {
                    return;
                }

                _displayTime = value;
                this.OnPropertyChanged("DisplayTime");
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
                if(_allowDragging == value)
                {
                    return;
                }

                _allowDragging = value;

                // The line may not exist yet. The flag is still stored, and is presumably applied
                // when the line is created.
                if(Line != null)
                {
                    Line.CanDrag = _allowDragging;
                }

                this.OnPropertyChanged("AllowDragging");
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
                if(_format.Equals(value))
                {
                    return;
                }

                _format = value;
                OnPropertyChanged("Format");
                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        protected override string GetFullLabel()
        {
            if(!DisplayTime)
            {
                return DisplayLabel;
            }

            // Trim removes the leading space when DisplayLabel is empty, so " 12:00" becomes
            // "12:00".
            return String.Format("{0} {1}", DisplayLabel, Time.ToString(Format)).Trim();
        }

        protected override double GetNormalizedValue()
        {
            // The position on the axis is the UTC tick count. ProcessLineValue converts it back.
            return _time.ToUniversalTime().Ticks;
        }

        private void RecalculatePrecision()
        {
            // With no report or no datasets, the previous precision is kept. Otherwise the
            // smallest ReadingRate.Seconds, which is the fastest dataset, decides the digits.
            if(Report != null && Report.Children.Datasets.Any())
            {
                double datasetsSecondsReadingRate = (from x in Report.Children.Datasets
                    let y = x.ReadingRate.Seconds
                    select y).Min();
                _secondsPrecision = MTReport.GetNumberofSigDigits(datasetsSecondsReadingRate);
            }
        }

        protected override void ProcessLineValue(double value)
        {
            // Rounding to the nearest step here means the floor applied later in the Time setter
            // leaves the value unchanged, because it is already on the grid.
            DateTime time = new DateTime(Convert.ToInt64(value)).ToLocalTime();
            time = RoundToSecondsPrecision(time, RoundingMethod.Midpoint);
            Time = time;
        }

        private DateTime RoundToSecondsPrecision(DateTime time, TimeMarkerLine.RoundingMethod roundingMethod)
        {
            // Example: _secondsPrecision 1 gives 0.1 × 10,000,000 = 1,000,000 ticks per step. A
            // time 12.34 s into a minute is 123.4 steps there. Down gives 123 (12.3 s), Up gives
            // 124, and Midpoint gives 123. decimal Math.Round uses banker's rounding, so x.5 goes
            // to the even neighbour.
            decimal precisionInTicks = Convert.ToDecimal(Math.Pow(10.0, -_secondsPrecision))*TimeSpan.TicksPerSecond;
            decimal timeInTicks = Convert.ToDecimal(time.ToUniversalTime().Ticks)/precisionInTicks;
            decimal finalTimeInTicks;

            switch (roundingMethod)
            {
                case RoundingMethod.Up:
                    finalTimeInTicks = Math.Ceiling(timeInTicks);
                    break;

                case RoundingMethod.Down:
                    finalTimeInTicks = Math.Floor(timeInTicks);
                    break;

                default:
                    finalTimeInTicks = Math.Round(timeInTicks);
                    break;
            }

            // The result is rebuilt as UTC and returned as Local, whatever Kind came in.
            DateTime finalTime = new DateTime(Convert.ToInt64(finalTimeInTicks * precisionInTicks), DateTimeKind.Utc);
            finalTime = finalTime.ToLocalTime();

            return finalTime;
        }

        public override void Refresh()
        {
            // Format is taken from the report before base.Refresh runs, so the refreshed label
            // uses the current date format.
            Format = Report.Children.DateFormat;
            base.Refresh();
        }

        /// <summary>
        /// The line takes the marker's time and look and follows the marker and the report's
        /// datasets while it is attached.
        /// </summary>
        protected override void ProcessReportAttached()
        {
            RecalculatePrecision();
            Format = Report.Children.DateFormat;
            DisplayLabel = _marker.Label;
            LabelPosition = _marker.LabelPosition;
            AllowDragging = _marker.AllowDragging;
            IsLabelUserVisible = _marker.DisplayLabel;
            DisplayTime = _marker.DisplayTime;
            Thickness = _marker.Thickness;
            LineBrush = _marker.Brush;
            IsUserVisible = _marker.IsVisible;
            Time = _marker.Time;
            _marker.PropertyChanged += marker_PropertyChanged;
            Report.Children.CollectionChanged += Children_CollectionChanged;
        }

        protected override void ProcessReportDetached()
        {
            _marker.PropertyChanged -= marker_PropertyChanged;
            Report.Children.CollectionChanged -= Children_CollectionChanged;
        }

        private void Chart_GotFocus(object sender, RoutedEventArgs e)
        {
            UpdateLabelPlacement();
        }

        /// <summary>
        /// A dataset being added or removed can change the fastest reading rate or the date format.
        /// The current Time is not rounded again here.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RecalculatePrecision();
            Format = Report.Children.DateFormat;
        }

        private void marker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each known marker property name maps onto the matching line property. Other names
            // are ignored. The line setters' equality checks stop any loop back to the marker.
            switch (e.PropertyName)
            {
                case "Label":
                    this.DisplayLabel = _marker.Label;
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
                    this.DisplayTime = _marker.DisplayTime;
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
    }
}
