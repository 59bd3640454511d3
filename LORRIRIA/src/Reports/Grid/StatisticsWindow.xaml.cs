/*
 * Code-behind for the statistics grid. Clicking the add column's header opens a statistics
 * management dialog, unless the report is locked or read-only. After a reorder, the add column is
 * put back in the last position. Copied rows leave out the add column and any hidden statistics,
 * and the mouse wheel drives the surrounding scroll viewer directly.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Reports.Grid
{
    public partial class StatisticsWindow
    {
        public StatisticsWindow()
        {
            InitializeComponent();
        }

        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            var report = DataContext as MTReport;
            // When DataContext is not an MTReport, the lock check is skipped and the click goes
            // on.
            if (report != null && (report.IsLocked || report.IsReadOnly))
                return;

            if (!(sender is DataGridColumnHeader columnHeader)) return;
            // Header content is compared by reference with the add column's own header object.
            if (columnHeader.Content != colAdd.Header) return;

            // ShowDialog blocks until the dialog closes, and the dialog is owned by the main
            // window.
            var vm = new StatisticsManagementVM(DataContext as MTStatisticsView) {AddOnLoad = true};
            new ItemManagementDialog{DataContext = vm, Owner = Application.Current.MainWindow}.ShowDialog();
            e.Handled = true;
        }

        private void StatGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            if (colAdd.DisplayIndex != StatGrid.Columns.Count - 1)
            {
                // Example: with five columns, dragging the add column to index 2 moves it back to
                // index 4.
                colAdd.DisplayIndex = StatGrid.Columns.Count - 1;
            }
        }

        private void StatGrid_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            //get rid of the add row entry
            if (e.ClipboardRowContent.Count > 0)
            {
                DataGridClipboardCellContent item = e.ClipboardRowContent.FirstOrDefault(c => c.Column.Equals(colAdd));
                e.ClipboardRowContent.Remove(item);
            }

            //get rid of any hidden statistics
            foreach (DataGridClipboardCellContent item in e.ClipboardRowContent.ToArray())
            {
                // Cells whose item is not a statistics row are always kept.
                if (!(item.Item is StatisticsGridRow row)) continue;

                if (!row.View.ViewState.Visible)
                {
                    e.ClipboardRowContent.Remove(item);
                }
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scv = sender as ScrollViewer;

            if (scv == null)
                return;

            // The raw wheel delta is subtracted from the offset, so one notch (delta 120) moves
            // the view up by 120 offset units. Marking the event handled stops the inner control
            // from also scrolling.
            scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
