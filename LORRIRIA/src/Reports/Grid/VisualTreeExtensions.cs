using System.Windows;
using System.Windows.Media;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Visual tree look-ups for the grid's own parts.
    /// </summary>
    internal static class VisualTreeExtensions
    {
        /// <summary>
        /// First descendant of the given type, searched depth first in child order; null when
        /// there is none (for example before the template is applied).
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? child.FindChild<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
