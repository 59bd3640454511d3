/*
 * Defines an attached bool property, IsDragOver, that defaults to false. Its typed accessors read
 * and set it only on TreeViewItem elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public class TreeItemVisual
    {
        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.RegisterAttached("IsDragOver", typeof(bool), typeof(TreeItemVisual),
            new FrameworkPropertyMetadata(false));

        public static bool GetIsDragOver(TreeViewItem obj)
        {
            return (bool)obj.GetValue(IsDragOverProperty);
        }

        public static void SetIsDragOver(TreeViewItem obj, bool value)
        {
            obj.SetValue(IsDragOverProperty, value);
        }
    }
}
