/*
 * Keeps the grid's column layout in Preferences and restores it when the control loads. Each
 * column change on the grid is written straight back to Preferences. On load, a saved layout
 * replaces the grid's columns. With no saved layout and a default view over the items, rows are
 * sorted by Start_Time, newest first.
 */
namespace LORRIRIA {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DatasetGrid.xaml
    /// </summary>
    public partial class DatasetGrid : UserControl {
        public DatasetGrid() {
            this.InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e) {
            this.Loaded += new System.Windows.RoutedEventHandler(this.DatasetGrid_Loaded);
            this.grid.ColumnInfoChanged += new EventHandler(this.grid_ColumnInfoChanged);
            base.OnInitialized(e);
        }

        /// <summary>
        /// Each change overwrites the stored layout, so the next load restores whatever the user
        /// left last.
        /// </summary>
        private void grid_ColumnInfoChanged(object sender, EventArgs e) {
            Preferences.DatasetGridColumnInfo = this.grid.ColumnInfo;
        }

        private void DatasetGrid_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            ObservableCollection<ColumnInfo> datasetGridColumnInfo = Preferences.DatasetGridColumnInfo;
            // A non-empty saved layout wins, and the default sort applies only when nothing has
            // been stored yet.
            if(datasetGridColumnInfo.Count > 0)
                this.grid.ColumnInfo = datasetGridColumnInfo;
            else if(System.Windows.Data.CollectionViewSource.GetDefaultView(this.grid.ItemsSource) != null) {
                // Clearing first keeps the descending start time order as the only sort key.
                this.grid.Items.SortDescriptions.Clear();
                this.grid.Items.SortDescriptions.Add(new SortDescription("Start_Time", ListSortDirection.Descending));
            }
        }

        /// <summary>
        /// Marking the request handled while the left button is held stops the grid scrolling to
        /// the pressed row; with the button up, bring-into-view goes ahead as usual.
        /// </summary>
        private void DataGridRow_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e) {
            if(System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                e.Handled = true;
        }
    }
}
