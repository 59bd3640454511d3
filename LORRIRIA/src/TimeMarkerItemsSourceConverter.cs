/*
 * Filters a sequence of TimeMarkerCollection objects down to the visible ones for use as an items
 * source. It returns null for any other value, including null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// Converts collection of TimeMarkerCollections to a collection TimeMarkerCollections that are visible.
    /// </summary>
    public sealed class TimeMarkerItemsSourceConverter : IValueConverter
    {
        private static readonly TimeMarkerItemsSourceConverter instance = new TimeMarkerItemsSourceConverter();

        public static TimeMarkerItemsSourceConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var timeMarkerCollections = value as IEnumerable<TimeMarkerCollection>;
            if (timeMarkerCollections != null)
            {
                // Where is deferred, so the result is not a copy: IsVisible is checked each time
                // the target enumerates it. The result raises no collection-change notifications
                // when IsVisible changes.
                return timeMarkerCollections.Where(x => x.IsVisible);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
