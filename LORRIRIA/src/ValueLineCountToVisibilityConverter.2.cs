/*
 * Returns Visible for a graph report that has at least one visible value line, and Collapsed for
 * anything else, including null, non-report values and reports of other types. It works one way
 * only, because converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Graph;
using System.Linq;

namespace LORRIRIA
{
    public sealed class ValueLineCountToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so this one shared instance can serve every binding.
        /// </summary>
        private static readonly ValueLineCountToVisibilityConverter instance = new ValueLineCountToVisibilityConverter();

        public static ValueLineCountToVisibilityConverter Instance => instance;

        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is MTReport mtReport && mtReport.Type == ReportType.Graph)
            {
                if ((mtReport as MTGraph).ValueLines.Any(c => c.IsVisible))
                {
                    return Visibility.Visible;
                }
            }
            return (Visibility.Collapsed);
        }

        public object ConvertBack(Object value, Type targetType, object parameter,  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
