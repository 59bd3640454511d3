/*
 * Shows a read-only summary grid for a time marker collection, and hides the control when the data
 * context is not a collection with markers. On each data context change it takes the date format
 * from the report bound to the enclosing items control. It then sorts the markers by UTC time and
 * builds one row per marker with the time since the previous one.
 */
using ActiproSoftware.Windows.Controls.DataGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for TimeMarkerCollectionView.xaml
    /// </summary>
    public partial class TimeMarkerGrid : UserControl
    {
        public TimeMarkerGrid()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is TimeMarkerCollection collection && collection.Markers.Count > 0)
            {
                Visibility = Visibility.Visible;
                var parent = Helpers.FindParent<ItemsControl>(this);
                // Without an enclosing report the control stays visible but the grid keeps its
                // earlier rows.
                if (parent == null) return;
                if (!(parent.DataContext is MTReport report)) return;
                var list = new List<TimeMarkerSummary>();
                string timeFormat = report.Children.DateFormat;
                TimeMarker lastMarker = null;
                foreach(var marker in collection.Markers.OrderBy(a=>a.Time.ToUniversalTime()))
                {
                    var label = marker.Label;
                    var time = marker.Time.ToUniversalTime();
                    // Markers at 10:00, 10:05 and 10:12 give elapsed times of zero, five minutes
                    // and seven minutes.
                    TimeSpan elapsed;
                    if(lastMarker != null)
                    {
                        elapsed = time - lastMarker.Time.ToUniversalTime();
                    }
                    else
                    {
                        elapsed = TimeSpan.Zero;
                    }
                    list.Add(new TimeMarkerSummary(label, time.ToLocalTime(), timeFormat, elapsed));
                    lastMarker = marker;
                }
                grid.ItemsSource = list;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// An immutable grid row that holds a marker's label, local time, date format and elapsed time.
    /// </summary>
    public sealed class TimeMarkerSummary
    {
        private readonly string _label;
        private readonly DateTime _time;
        private readonly string _timeFormat;
        private readonly TimeSpan _elapsed;
        public TimeMarkerSummary(string label, DateTime time, string timeFormat, TimeSpan elapsed)
        {
            _label = label;
            _time = time;
            _timeFormat = timeFormat;
            _elapsed = elapsed;
        }

        public string Label => _label;
        /// <summary>
        /// The time is formatted with the report's date format on each read.
        /// </summary>
        public string Time => _time.ToString(_timeFormat);
        public string TimeFormat => _timeFormat;
        public TimeSpan Elapsed => _elapsed;
    }
}
