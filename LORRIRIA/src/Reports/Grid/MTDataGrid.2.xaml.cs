/*
 * Extends the themed data grid with editing and viewing aids. Ctrl plus the mouse wheel zooms the
 * font. Double-clicking a time-delta cell rebases that column on the selected row's time. Adorners
 * are tracked per DBox key in a dictionary and share one adorner layer, and each is removed when
 * it loses focus. Copies of date and delta cells are formatted as text. Dragging a column header
 * near either edge scrolls the grid sideways, and a collection-view filter keeps only visible
 * rows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.Localization;
using System.Collections.Generic;
using LORRIRIA.Reports.Columns;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Windows.Data;
namespace LORRIRIA.Reports.Grid
{
    public partial class MTDataGrid : ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid
    {
        #region Mouse Wheel Zoom
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Only Ctrl+wheel zooms; any other wheel movement falls through to the base scrolling
            // behaviour.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Each notch changes the size by one point, e.g. 12 becomes 13 or 11; a decrease
                // is skipped unless the result stays above zero.
                if (e.Delta > 0)
                    this.FontSize++;
                else
                if ((this.FontSize - 1.0)> 0.0)
                    this.FontSize--;
                // Marking the event handled stops the grid from also scrolling on the same wheel
                // movement.
                e.Handled = true;
            }
            else
                base.OnPreviewMouseWheel(e);

        }
            
        #endregion
        #region Time Delta
        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // The epoch comes from the grid's selected item, not from the item bound to the
            // clicked cell.
            var row = this.SelectedItem as MTDataGridRow;
            (cell.Column as TimeDeltaColumn).TimeSync.Epoch = row.Time;
            (cell.Column as TimeDeltaColumn).Refresh();
        }
        #endregion

        protected override DependencyObject GetContainerForItemOverride()
        {
            return base.GetContainerForItemOverride();
        }

        #region AdornerHelper

        AdornerLayer ALayer;
        public void SetAdorner(UIElement UIsender, object context, DBox tag)
        {
            // Duplicate tags are ignored, so each DBox has at most one live adorner.
            if (!AdornerCollection.ContainsKey(tag))
            {
                var Adrn = new BasicAdorner(UIsender, context);
                Adrn.Key = tag;
                // When the adorner loses focus, a_LostFocus removes it again through
                // RemoveAdorner.
                Adrn.LostFocus += new RoutedEventHandler(a_LostFocus);
                if (ALayer == null)
                {
                    // The layer is looked up once from the first element and reused for every
                    // later adorner, and RemoveAdorner uses it too.
                    ALayer = AdornerLayer.GetAdornerLayer(UIsender);
                }
                ALayer.Add(Adrn);
                AdornerCollection.Add(tag, Adrn);
            }
        }

        void a_LostFocus(object sender, RoutedEventArgs e)
        {
            this.RemoveAdorner((sender as BasicAdorner).Key);
        }

        Dictionary<DBox, BasicAdorner> AdornerCollection = new Dictionary<DBox, BasicAdorner>();

        public void RemoveAdorner(DBox  value)
        {
            // Null or unknown keys do nothing.
            if (value!=null&&AdornerCollection.ContainsKey(value))
            {
                var Sel=AdornerCollection[value];
                // The handler is detached before the adorner leaves the layer, so it cannot fire
                // again for a removed key.
                Sel.LostFocus -= new RoutedEventHandler(a_LostFocus);
                ALayer.Remove(Sel);
                AdornerCollection.Remove(value);
                Console.WriteLine(@"Remove Adorner" + Sel.Child.DataContext?.ToString());
            }
        }

        #endregion //AdornerHelper

        #region Copy Paste Handling




        private void DateTextColumn_CopyingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {
            var col = e.Column as DataGridTextColumn;
            var value = (DateTime)e.Content;
            // The content is unboxed as a DateTime and formatted with the column binding's
            // StringFormat, so the pasted text matches the displayed date.
            e.Content = value.ToString(col.Binding.StringFormat);
        }

        private void deltaColumn_CopyingCellClipboardContent(object sender, DataGridCellClipboardEventArgs e)
        {
            if (e.Item is MTDataGridRow)
                e.Content=this.deltaColumn.TimeSync.GetTimeSpanString((e.Item as MTDataGridRow).Time);
        }

        #endregion

        #region DragScroll by dragColumn

        protected override void OnColumnHeaderDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

            var mousePosition = Mouse.GetPosition(this);
            var scroll = this.FindChild<ScrollViewer>();
            // Each drag update within 50 pixels of the right or left edge shifts the view 5 pixels
            // that way.
            if (mousePosition.X > this.RenderSize.Width - 50)
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset+5);
            if (mousePosition.X < 50)
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset-5);
            base.OnColumnHeaderDragDelta(e);
        }
  
        #endregion
        #region filtering
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            var file = e.Item as MTGridRow;
            // Items that are not MTGridRow instances, and rows whose Visibility is anything but
            // Visible, are filtered out.
            e.Accepted = file!=null && file.Visibility == Visibility.Visible;
        }
        #endregion
    }
}
