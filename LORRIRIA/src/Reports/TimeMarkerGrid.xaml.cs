/*
 * Shows a read-only summary of a time marker collection, with one row per marker in time order and
 * the gap to the previous marker. The control collapses itself when its data context is not a
 * collection with markers. It rebuilds its rows whenever the data context changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.DataGrid;

namespace LORRIRIA.Reports
{
    /// <summary>
    ///     User control to display time markers associated with a MTReport
    /// </summary>
    public partial class TimeMarkerGrid
    {
        public TimeMarkerGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The date format comes from the report bound to the nearest parent ItemsControl; if no
        /// such parent or report is found, the control stays visible and its rows are left as they
        /// were.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TimeMarkerCollection markerCollection = DataContext as TimeMarkerCollection;
            if (markerCollection != null && markerCollection.Markers.Count > 0)
            {
                Visibility = Visibility.Visible;

                ItemsControl parentControl = Helpers.FindParent<ItemsControl>(this);
                if (parentControl == null)
                    return;

                MTReport report = parentControl.DataContext as MTReport;
                if (report == null)
                    return;

                List<TimeMarkerSummary> items = new List<TimeMarkerSummary>();

                string dateFormat = report.Children.DateFormat;

                TimeMarker previous = null;
                // Rows are sorted by UTC time and each gap is measured from the previous marker,
                // the first being zero; markers at 10:00 and 10:03 give gaps of zero and three
                // minutes.
                foreach (TimeMarker timeMarker in markerCollection.Markers.OrderBy(a => a.Time.ToUniversalTime()))
                {
                    string label = timeMarker.Label;
                    DateTime time = timeMarker.Time.ToUniversalTime();
                    TimeSpan difference = previous == null ? TimeSpan.Zero : time - previous.Time.ToUniversalTime();
                    items.Add(new TimeMarkerSummary(label, time.ToLocalTime(), dateFormat, difference));
                    previous = timeMarker;
                }

                grid.ItemsSource = items;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }
    }
}
