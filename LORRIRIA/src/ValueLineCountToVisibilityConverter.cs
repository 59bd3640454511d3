/*
 * WPF binding converter that shows an element only for a graph report with at least one visible
 * value line. Anything else, including null or non-report values, collapses it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;


namespace LORRIRIA
{
    public sealed class ValueLineCountToVisibilityConverter : IValueConverter
    {
        private static readonly ValueLineCountToVisibilityConverter instance = new ValueLineCountToVisibilityConverter();

        #region private contructor
        private ValueLineCountToVisibilityConverter()
        {
        }
        #endregion
        /// <summary>
        /// The constructor is private, so bindings must use this shared instance.
        /// </summary>
        public static ValueLineCountToVisibilityConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            MTReport report = value as MTReport;
            if (report != null)
            {
                if (report.Type == ReportType.Graph)
                {
                    // The Graph report type selects the MTGraph cast. A graph with no value lines,
                    // or with every line hidden, falls through to Collapsed.
                    var valueLines = (report as MTGraph).ValueLines;
                    if (valueLines.Any(a => a.IsVisible))
                        return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings work, since converting back always throws.
            throw new NotImplementedException();
        }
    }
}
