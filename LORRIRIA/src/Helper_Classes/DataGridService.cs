/*
 * Mirrors a DataGrid's current selection into a list supplied through the attached SelectedItems
 * property. When the property is set, the list is refilled at once, and a SelectionChanged handler
 * refills it on every later selection change. Copying runs only from grid to list; edits to the
 * list do not change the grid's selection.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Helper_Classes
{
    public static class DataGridService
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached("SelectedItems", typeof(IList), typeof(DataGridService), new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        public static IList GetSelectedItems(DependencyObject d)
        {
            return (IList)d.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject d, IList value)
        {
            d.SetValue(SelectedItemsProperty, value);
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast means the property may only be set on a DataGrid; any other element
            // throws InvalidCastException.
            DataGrid grid = (DataGrid)d;
            ReSetSelectedItems(grid);
            grid.SelectionChanged += (s, a) =>
            {
                ReSetSelectedItems(grid);
            };
        }

        private static void ReSetSelectedItems(DataGrid grid)
        {
            var selectedItemsProperty = GetSelectedItems(grid);
            // With no list attached, the selection is not copied anywhere.
            if (selectedItemsProperty != null)
            {
                // Clears the list and re-adds every selected item in the grid's order, so the
                // target list must allow Clear and Add. A read-only or fixed-size IList throws
                // NotSupportedException.
                selectedItemsProperty.Clear();
                if (grid.SelectedItems != null)
                {
                    foreach (var x in grid.SelectedItems)
                    {
                        selectedItemsProperty.Add(x);
                    }
                }
            }
        }
    }
}
