/*
 * Keeps the dataset grid's column layout in the user preferences and stops mouse clicks from
 * scrolling rows. Handlers are wired in OnInitialized, each column change is written to
 * Preferences, and on Loaded either the saved layout is restored or, when none was saved, a
 * default sort is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
using LORRIRIA.DirectoryClasses;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DatasetGrid.xaml
    /// </summary>
    public partial class DatasetGrid : UserControl
    {
        protected override void OnInitialized(EventArgs e)
        {
            this.Loaded += new RoutedEventHandler(DatasetGrid_Loaded);
            this.grid.ColumnInfoChanged += new EventHandler(grid_ColumnInfoChanged);
            base.OnInitialized(e);
        }

        void grid_ColumnInfoChanged(object sender, EventArgs e)
        {
            // Saves on every change, so the stored layout follows the latest change the user made.
            Preferences.DatasetGridColumnInfo = this.grid.ColumnInfo;
        }

        void DatasetGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var columnInfo = Preferences.DatasetGridColumnInfo;
            // A non-empty saved list takes priority; the default sort is only added when nothing
            // was saved and the items source yields a collection view.
            if (columnInfo.Count > 0)
            {
                this.grid.ColumnInfo = columnInfo;
            }
            else if (CollectionViewSource.GetDefaultView(this.grid.ItemsSource) != null)
            {
                // Sort descending by start time by default (before column info gets set)
                this.grid.Items.SortDescriptions.Clear();
                this.grid.Items.SortDescriptions.Add(new SortDescription("Dataset.Start_Time", ListSortDirection.Descending));

            }
        }

        private void DataGridRow_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled while the left button is down keeps a clicked row from
            // being scrolled into view; requests made with the button up still scroll.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }
    }
}
