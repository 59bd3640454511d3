/*
 * Returns the largest desired width among the contents of the TabItems in an ItemCollection. It
 * returns null when the bound value is not an ItemCollection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class TabMaxWidthConverter : IValueConverter
    {
        private static readonly TabMaxWidthConverter instance = new TabMaxWidthConverter();
        
        public static TabMaxWidthConverter Instance
        {
            get { return instance; }
        }
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ItemCollection tabs = value as ItemCollection;
            if (tabs == null)
                return null;
            double max = 0;
            foreach (var item in tabs)
            {
                // Each item must be a TabItem or the cast throws. Content that is not a
                // FrameworkElement, such as a plain string, is skipped.
                FrameworkElement element = ((TabItem)item).Content as FrameworkElement;
                if (element != null)
                {
                    // Only content whose measure is invalid is measured, with practically
                    // unlimited width. Already-measured content keeps its current DesiredSize.
                    if (!element.IsMeasureValid)
                        element.Measure(new Size(int.MaxValue, 1));
                    double tabMax = element.DesiredSize.Width;
                    if (max < tabMax)
                        max = tabMax;
                }
            }
            // For content widths 120, 200 and 80 this returns 200. With no measurable content it
            // returns 0.
            return max;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
