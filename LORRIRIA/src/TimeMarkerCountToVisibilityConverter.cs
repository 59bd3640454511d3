/*
 * Checks the report type before reading its time-marker collections, and stops looking at the
 * first visible one. Only one-way bindings are supported.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a graph or grid report to Visibility.Visible if at least one of its TimeMarkerCollections is visible.
    /// Otherwise, Visibility.Collapsed.
    /// </summary>
    public sealed class TimeMarkerCountToVisibilityConverter : IValueConverter
    {
        private static readonly TimeMarkerCountToVisibilityConverter instance = new TimeMarkerCountToVisibilityConverter();

        public static TimeMarkerCountToVisibilityConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not an MTReport, including null, fall through to Collapsed.
            var report = value as MTReport;
            if (report != null)
            {
                // Other report types stay Collapsed whatever their markers, because their
                // collections are never read.
                if (report.Type == ReportType.Graph || report.Type == ReportType.Grid)
                {
                    var timeMarkerCollections = report.TimeMarkerCollections;

                    // Any stops at the first visible collection. An empty set of collections gives
                    // Collapsed.
                    if (timeMarkerCollections.Any(x => x.IsVisible))
                        return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
