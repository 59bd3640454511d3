/*
 * A user control that saves the layout of its grid to Preferences.DatasetGridColumnInfo and
 * restores it. Every ColumnInfoChanged event writes the layout back. On load, a saved layout is
 * applied, or otherwise the rows are sorted descending on one property. A row's bring-into-view
 * request is cancelled while the left mouse button is held.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.ComponentModel;
using System.Collections.ObjectModel; 

namespace LORRIRIA
{
    public partial class DatasetGrid : UserControl
    {
        public DatasetGrid()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // The handlers are attached before base.OnInitialized, so both are in place before
            // Loaded can fire.
            Loaded += new RoutedEventHandler(DatasetGrid_Loaded);
            grid.ColumnInfoChanged += new EventHandler(grid_ColumnInfoChanged);
            base.OnInitialized(e);
        }

        void grid_ColumnInfoChanged(object sender, EventArgs e)
        {
            Preferences.DatasetGridColumnInfo = grid.ColumnInfo;
        }

        void DatasetGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ColumnInfo> info = Preferences.DatasetGridColumnInfo;
            // An empty saved list counts as no layout; the default sort runs only when the grid
            // has a source, since GetDefaultView returns null for a null ItemsSource.
            if (info.Count > 0) grid.ColumnInfo = info;
            else if ((CollectionViewSource.GetDefaultView(grid.ItemsSource) != null))
            {
                grid.Items.SortDescriptions.Clear();
                grid.Items.SortDescriptions.Add(new SortDescription(gb.A(1023692752), ListSortDirection.Descending));
            }
        }

        private void DataGridRow_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the row from scrolling into view during a
            // left-button press.
            if (Mouse.LeftButton == MouseButtonState.Pressed) e.Handled = true;
        }
    }
}
