/*
 * An attached property that mirrors a Selector's selection into a list the view model can bind,
 * for a ListBox or a MultiSelector. Setting the property copies the current selection into the
 * list and subscribes to SelectionChanged; from then on each change clears the list and refills
 * it. The copy runs only from the control to the list, so editing the list selects nothing.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    public class ListMultiSelectHelper {
        /// <summary>
        /// Defaults to null; OnSelectedItemsChanged runs whenever a different list is assigned.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached("SelectedItems", typeof(System.Collections.IList),
            typeof(ListMultiSelectHelper), new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        /// <summary>
        /// Helper for getting SelectedItems attached property from <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="d"><see cref="DependencyObject"/> to get the property from.</param>
        /// <returns>SelectedItems property.</returns>
        public static System.Collections.IList GetSelectedItems(DependencyObject d) {
            return (System.Collections.IList)d.GetValue(SelectedItemsProperty);
        }

        /// <summary>
        /// Helper for setting SelectedItems attached property on <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="d"><see cref="DependencyObject"/> to set SelectedItems property on.</param>
        /// <param name="value">SelectedItems property value.</param>
        public static void SetSelectedItems(DependencyObject d, System.Collections.IList value) {
            d.SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// The cast throws if the property is attached to something other than a Selector. The
        /// handler captures the selector, not the list, so each refresh writes to whatever list is
        /// set at that moment.
        /// </summary>
        static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            ReSetSelectedItems(selector);

            selector.SelectionChanged += new SelectionChangedEventHandler(
                (s, arg) =>
                    {
                        ReSetSelectedItems(selector);
                    });
        }

        static void ReSetSelectedItems(Selector selector)
        {
            var collection = GetSelectedItems(selector);
            if (collection == null)
                return;
            System.Collections.IList selectedList = null;
            // The list is cleared before the control type is checked, so a Selector that is
            // neither a MultiSelector nor a ListBox, such as a ComboBox, leaves it empty.
            collection.Clear();
            if (selector is MultiSelector)
            {
                selectedList = (selector as MultiSelector).SelectedItems;
            }
            else if (selector is ListBox)
            {
                selectedList = (selector as ListBox).SelectedItems;
            }

            if (selectedList != null)
            {
                // Items are added in the order of the control's SelectedItems.
                foreach (var item in selectedList)
                {
                    collection.Add(item);
                }
            }
        }
    }
}
